// Stand-in for Unity's UnityEngine.Collider (no Unity here): the base of the colliders Physics tests against each other.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        /// <summary>World-space axis-aligned box; the base collider is a point at the transform.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>The Rigidbody on this object or its nearest parent that has one, else null.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }
}
