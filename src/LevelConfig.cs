/*
 * Describes one level: its prefab, environment, cube set, board and the starting cubes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelConfig", menuName = "Config/Level", order = 1)]
public class LevelConfig : ScriptableObject
{
    public GameObject level;
    public EnvironmentConfig env;
    public bool isTutor;

    public CubeSetConfig cubeSet;
    
    public float fireForceRotation;
    public LevelPrefab board;

    public CubeConfig[] cubesOnLevel;
    
    /// <summary>
    /// Runs when the asset is edited. It rebuilds cubesOnLevel from every CubePrefab under the
    /// level prefab, keeping each one's local position, rotation and number. If level is null, the
    /// existing array is kept.
    /// </summary>
    private void OnValidate()
    {
        if (level == null)
            return;

        var prefabs = level.GetComponentsInChildren<CubePrefab>();
        cubesOnLevel = new CubeConfig[prefabs.Length];
        for (int i = 0; i < cubesOnLevel.Length; i++)
        {
            CubeConfig newCube = new CubeConfig();
            newCube.Position = prefabs[i].transform.localPosition;
            newCube.Rotation = prefabs[i].transform.localRotation;
            newCube.Number = prefabs[i].number;    
            
            cubesOnLevel[i] = newCube;
        }
    }
    
}
