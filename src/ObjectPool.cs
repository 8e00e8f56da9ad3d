using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clones of one prefab, reused: Despawn hides an object and Spawn shows it again before cloning
/// a new one.
/// </summary>
public class ObjectPool
{
    private GameObject prefab;
    private Transform parent;
    private Stack<GameObject> idle = new Stack<GameObject>();
    private int count = 0;

    /// <summary>
    /// Objects out of the pool: spawned and not yet despawned.
    /// </summary>
    public int Count
    {
        get { return count; }
    }

    public ObjectPool(GameObject prefab, int preallocateAmount, Transform parent = null)
    {
        this.prefab = prefab;
        this.parent = parent;

        for (int i = 0; i < preallocateAmount; i++)
        {
            GameObject go = Create();
            go.SetActive(false);
            idle.Push(go);
        }
    }

    public GameObject Spawn(Vector3 position = default)
    {
        GameObject go = idle.Count > 0 ? idle.Pop() : Create();

        go.transform.position = position;
        go.SetActive(true);
        count++;

        foreach (var spawnEvent in go.GetComponentsInChildren<ISpawnEvent>())
        {
            spawnEvent.OnSpawned(go, this);
        }

        return go;
    }

    public void Despawn(GameObject go)
    {
        go.SetActive(false);
        idle.Push(go);
        count--;
    }

    private GameObject Create()
    {
        return Object.Instantiate(prefab, parent);
    }
}
