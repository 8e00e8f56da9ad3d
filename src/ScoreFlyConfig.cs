/*
 * Holds an array of meshes for score fly-up effects.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ScoreFlyConfig", menuName = "Config/ScoreFlyConfig", order = 0)]
public class ScoreFlyConfig : ScriptableObject
{
    public Mesh[] Meshes;
}
