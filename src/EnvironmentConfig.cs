/*
 * Holds the skybox material and sky gradient for a level's environment.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "EnvConfig", menuName = "Config/Environment", order = 1)]
public class EnvironmentConfig : ScriptableObject
{
    public Material skybox;
    public Gradient skyGradient;
}
