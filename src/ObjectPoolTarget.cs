using UnityEngine;

/// <summary>
/// The Scriptableobject used by the Object pool to store all the pool targets
/// </summary>
[CreateAssetMenu(menuName = "Advance Object Pool/Object Pool Targets")]
public class ObjectPoolTarget : ScriptableObject
{
    /// <summary>
    /// The prefab which should be cloned/spawned in the pool
    /// </summary>
    [SerializeField]
    [Tooltip("The prefab which should be cloned/spawned in the pool")]
    private GameObject prefab;

    /// <summary>
    /// the amount of objects which should be spawned at the start of the pool
    /// </summary>
    [SerializeField]
    [Tooltip("The amount of objects to be spawned from the start")]
    private int preallocateAmount;

    /// <summary>
    /// (Getter) the prefab which should be cloned/spawned in the pool
    /// (Setter) the prefab which should be cloned/spawned in the pool
    /// </summary>
    public GameObject Prefab { get => prefab; private set => prefab = value; }

    /// <summary>
    /// (Getter) the amount of objects which should be spawned at the start of the pool
    /// (Setter) the amount of objects which should be spawned at the start of the pool
    /// </summary>
    public int PreallocateAmount { get => preallocateAmount; private set => preallocateAmount = value; }
}
