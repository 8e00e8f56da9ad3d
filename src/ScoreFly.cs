using DG.Tweening;
using UnityEngine;

/// <summary>
/// A pooled score label: a mesh of the score's digits that rises and goes back to its pool.
/// </summary>
public class ScoreFly : MonoBehaviour, ISpawnEvent
{
    public MeshFilter meshFilter;

    public float jumpHeight = 1.5f;
    public float jumpDuration = 0.8f;

    private ObjectPool pool;

    public void OnSpawned(GameObject targetGameObject, ObjectPool sender)
    {
        pool = sender;
    }

    public void SetText(Mesh mesh)
    {
        meshFilter.mesh = mesh;
    }

    public void Jump()
    {
        transform.DOMoveY(transform.position.y + jumpHeight, jumpDuration).OnComplete(OnJumpComplete);
    }

    void OnJumpComplete()
    {
        pool.Despawn(gameObject);
    }
}
