// Stand-in for Unity's UnityEngine.Collision (no Unity here): what OnCollisionEnter receives about the other side.
namespace UnityEngine
{
    public class Collision
    {
        /// <summary>The other side's body object (its Rigidbody's, else its collider's).</summary>
        public GameObject gameObject { get; internal set; }
    }
}
