/*
 * Holds the ordered list of level configs that MainConfig indexes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Config/LevelsQueue", order = 2)]
public class LevelsQueue : ScriptableObject
{
    public List<LevelConfig> levels;
}
