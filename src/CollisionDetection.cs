using UnityEngine;

public static class CollisionDetection
{
    /// <summary>
    /// True when the bounds of the two objects' colliders intersect.
    /// </summary>
    public static bool IsTouching(GameObject a, GameObject b)
    {
        Collider colliderA = a.GetComponent<Collider>();
        Collider colliderB = b.GetComponent<Collider>();
        return colliderA.bounds.Intersects(colliderB.bounds);
    }
}
