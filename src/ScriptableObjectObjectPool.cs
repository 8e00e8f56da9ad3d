using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An asset listing pools by name; Init creates them and the indexer returns one by name.
/// </summary>
[CreateAssetMenu(menuName = "Advance Object Pool/Object Pool")]
public class ScriptableObjectObjectPool : ScriptableObject
{
    [SerializeField]
    [Tooltip("The pools, each with its lookup name and target.")]
    private List<ObjectPoolLookupName> _pools = new List<ObjectPoolLookupName>();

    private Dictionary<string, ObjectPool> _lookup = new Dictionary<string, ObjectPool>();

    public ObjectPool this[string name]
    {
        get { return _lookup[name]; }
    }

    public void Init()
    {
        _lookup = CreatePools(_pools, null);
    }

    /// <summary>
    /// One pool per entry, under the entry's name or, when that is empty, the target asset's name.
    /// </summary>
    public static Dictionary<string, ObjectPool> CreatePools(List<ObjectPoolLookupName> lookupNames, Transform parent)
    {
        var pools = new Dictionary<string, ObjectPool>();
        foreach (var lookupName in lookupNames)
        {
            ObjectPoolTarget target = lookupName.SerilizableObject;
            string name = string.IsNullOrEmpty(lookupName.Name) ? target.name : lookupName.Name;
            pools[name] = new ObjectPool(target.Prefab, target.PreallocateAmount, parent);
        }
        return pools;
    }
}
