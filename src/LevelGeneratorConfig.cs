/*
 * Holds the list of environments available to the level generator.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GeneratorConfig", menuName = "Config/GeneratorConfig", order = 4)]
public class LevelGeneratorConfig : ScriptableObject
{
    public List<EnvironmentConfig> envs;
}
