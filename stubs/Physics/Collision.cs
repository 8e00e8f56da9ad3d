// Stand-in for Unity's UnityEngine.Collision (no Unity here): what OnCollisionEnter receives about the other side.
namespace UnityEngine
{
    public class Collision
    {
        /// <summary>The other side's collider.</summary>
        public Collider collider { get; internal set; }
        /// <summary>The other side's Rigidbody, null for a static collider.</summary>
        public Rigidbody rigidbody { get; internal set; }
        /// <summary>This body's velocity minus the other's, at the moment of contact.</summary>
        public Vector3 relativeVelocity { get; internal set; }
        /// <summary>The other side's body object (its Rigidbody's, else its collider's).</summary>
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public Transform transform => gameObject != null ? gameObject.transform : null;
    }
}
