using UnityEngine;

/// <summary>
/// Components on a pooled object that want to know when it is spawned, and by which pool.
/// </summary>
public interface ISpawnEvent
{
    void OnSpawned(GameObject targetGameObject, ObjectPool sender);
}
