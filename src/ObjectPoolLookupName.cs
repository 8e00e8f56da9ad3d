using UnityEngine;

/// <summary>
/// Pairs a lookup name with the target asset to pool; each name should identify only one pool.
/// </summary>
[System.Serializable]
public class ObjectPoolLookupName
{
    /// <summary>
    /// The name accessor used for the pool, this should be a unique identifier per pool
    /// </summary>
    [SerializeField]
    [Tooltip("The name accessor used for the pool, if null or empty the name of the ObjectPoolTarget Scriptableobject asset is used.")]
    private string _name;

    /// <summary>
    /// The object which should be spawned
    /// </summary>
    [SerializeField]
    [Tooltip("The object which should be spawned.")]
    private ObjectPoolTarget _serilizableObject;

    /// <summary>
    /// (Getter) The name accessor used for the pool, this should be a unique identifier per pool
    /// (Setter) The name accessor used for the pool, this should be a unique identifier per pool
    /// <para>Default Value: null</para>
    /// </summary>
    public string Name { get => _name; private set => _name = value; }

    /// <summary>
    /// (Getter) The object which should be spawned
    /// (Setter) The object which should be spawned
    /// <para>Default Value: null</para>
    /// </summary>
    public ObjectPoolTarget SerilizableObject { get => _serilizableObject; private set => _serilizableObject = value; }
}
