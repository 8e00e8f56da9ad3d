/*
 * Picks cube prefabs to spawn from lists chosen by how many shots have been fired, or looks them
 * up by number. GetRandomCube draws from one list and tries to avoid repeating the previous
 * number. Every returned prefab passes through ProcessOverride, which returns it as given.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CubeSetConfig", menuName = "Config/CubeSet", order = 3)]
public class CubeSetConfig : ScriptableObject
{
    public List<CubePrefab> cubesForSpawn = new List<CubePrefab>();
    public List<CubePrefab> cubesForSpawnMedium = new List<CubePrefab>();
    public List<CubePrefab> cubesForSpawnHard = new List<CubePrefab>();
    public List<CubePrefab> cubesAll = new List<CubePrefab>();
    
    /// <summary>
    /// Tier by fireNumber: 19 → cubesForSpawn, 20 to 49 → medium, 50 and above → hard.
    /// </summary>
    public CubePrefab GetCubePrefab(int fireNumber, int cubeLastNumber = 0)
    {
        if (fireNumber < 20)
            return GetRandomCube(cubesForSpawn, cubeLastNumber);
        if (fireNumber < 50)
            return GetRandomCube(cubesForSpawnMedium, cubeLastNumber);
        return GetRandomCube(cubesForSpawnHard, cubeLastNumber);
    }

    private CubePrefab GetRandomCube(List<CubePrefab> list, int cubeLastNumber = 0)
    {
        CubePrefab newCube = null;
        // The list must not be empty. After 10 draws that all match cubeLastNumber, the last draw
        // is returned anyway, so a list holding one number always yields it.
        for (int i = 0; i < 10; i++)
        {
            newCube = list[Random.Range(0, list.Count)];
            if (newCube.number != cubeLastNumber)
                return ProcessOverride(newCube);
        }
        return ProcessOverride(newCube);
    }

    public CubePrefab GetCubeByNumber(int number)
    {
        // Searches cubesAll rather than the spawn lists, and returns the first match.
        foreach (CubePrefab c in cubesAll)
            if (c.number == number)
            {
                return ProcessOverride(c);
            }
            
        Debug.Log("Cant find cube with number " + number);
        return null;
    }

    private bool HasCubeWithNumber(List<CubePrefab> list, int number)
    {
        foreach (CubePrefab c in list)
            if (c.number == number)
                return true;
        return false;
    }

    public CubePrefab GetCubeFromNumberList(int fireNumber, List<int> numbers)
    {
        CubePrefab cube = null;
        // Returns the first number that also appears in cubesForSpawn. If none does, it falls back
        // to a random easy-to-hard pick with no repeat check (cubeLastNumber 0).
        for (int i = 0; i < numbers.Count; i++)
        {
            var n = numbers[i];
            if (cube == null)
            {
                if (HasCubeWithNumber(cubesForSpawn, n))
                    return GetCubeByNumber(n);
            }
        }

        if (cube == null)
            cube = GetCubePrefab(fireNumber, 0);

        return ProcessOverride(cube);
    }

    private CubePrefab ProcessOverride(CubePrefab c)
    {
        return c;
    }
}
