using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's pools (score fly, cube effects), reachable by name from anywhere. Pooled objects
/// live under this object.
/// </summary>
public class PoolController : MonoBehaviour
{
    public static Dictionary<string, ObjectPool> ObjectPool = new Dictionary<string, ObjectPool>();

    /// <summary>
    /// Cube number to its index among the powers of two: 2 is 0, 4 is 1, 2048 is 10.
    /// </summary>
    public static Dictionary<int, int> PovToIndex = CreatePovToIndex();

    [SerializeField]
    private List<ObjectPoolLookupName> _pools = new List<ObjectPoolLookupName>();

    private void Awake()
    {
        ObjectPool = ScriptableObjectObjectPool.CreatePools(_pools, transform);
    }

    private static Dictionary<int, int> CreatePovToIndex()
    {
        var result = new Dictionary<int, int>();
        int number = 2;
        for (int i = 0; i < 30; i++)
        {
            result.Add(number, i);
            number *= 2;
        }
        return result;
    }
}
