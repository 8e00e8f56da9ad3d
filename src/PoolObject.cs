/*
 * Returns its own GameObject to the pool that spawned it once it falls below a height of -20.
 */
using UnityEngine;

public class PoolObject : MonoBehaviour, ISpawnEvent
{
    private ObjectPool pool;

    private void Update()
    {
        if (this.transform.position.y < -20)
        {
            pool.Despawn(this.gameObject);
        }
    }

    public void OnSpawned(GameObject targetGameObject, ObjectPool sender)
    {
        pool = sender;
    }
}
