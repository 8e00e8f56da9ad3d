// Stand-in for Unity's UnityEngine.RaycastHit (no Unity here): the result of Physics.SphereCast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        /// <summary>Contact point on the surface of the collider hit.</summary>
        public Vector3 point { get; internal set; }
        /// <summary>How far the cast travelled to the contact.</summary>
        public float distance { get; internal set; }
    }
}
