// Stand-in for Unity's UnityEngine.Bounds (no Unity here): an axis-aligned box given by center and size.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        Vector3 _extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; _extents = size * 0.5f; }

        public Vector3 min { get => center - _extents; }
        public Vector3 max { get => center + _extents; }

        /// <summary>True when the boxes overlap or touch (faces in contact count).</summary>
        public bool Intersects(Bounds other)
        {
            Vector3 a0 = min, a1 = max, b0 = other.min, b1 = other.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }

        /// <summary>The point of the box nearest to point (point itself when inside).</summary>
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 a0 = min, a1 = max;
            return new Vector3(Math.Clamp(point.x, a0.x, a1.x), Math.Clamp(point.y, a0.y, a1.y), Math.Clamp(point.z, a0.z, a1.z));
        }
    }
}
