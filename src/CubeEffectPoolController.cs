using UnityEngine;

/// <summary>
/// A pooled cube effect: it follows its target and goes back to its pool after lifeTime seconds.
/// </summary>
public class CubeEffectPoolController : MonoBehaviour, ISpawnEvent
{
    [HideInInspector]
    public Transform target;

    public float lifeTime = 2f;

    private ObjectPool pool;
    private float timeLeft;

    public void OnSpawned(GameObject targetGameObject, ObjectPool sender)
    {
        pool = sender;
        timeLeft = lifeTime;
        target = null;
    }

    private void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position;
        }

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            pool.Despawn(gameObject);
        }
    }
}
