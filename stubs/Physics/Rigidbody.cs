// Stand-in for Unity's UnityEngine.Rigidbody (no Unity here): a body moved by Physics' step (gravity, velocity, forces).
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>Unity's fixed step, which its default force mode multiplies the force by.</summary>
        internal const float ForceStep = 0.02f;
        /// <summary>Unity's default Rigidbody.maxAngularVelocity.</summary>
        internal const float MaxAngularVelocity = 7f;

        float _mass = 1f;
        bool _isKinematic;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;

        public float mass { get => _mass; set => _mass = Math.Max(value, 1e-7f); }

        /// <summary>A kinematic body is not moved by the step and loses its velocity when it becomes kinematic.</summary>
        public bool isKinematic
        {
            get => _isKinematic;
            set
            {
                if (value && !_isKinematic) { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
                _isKinematic = value;
            }
        }

        /// <summary>Unity's ForceMode.Force over one 0.02 s step: velocity changes by force / mass * 0.02.</summary>
        public void AddForce(Vector3 force)
        {
            if (_isKinematic) return;
            velocity += force * (ForceStep / _mass);
        }

        /// <summary>Angular velocity changes by torque / mass * 0.02, capped at Unity's 7 rad/s; rotation is not simulated.</summary>
        public void AddTorque(Vector3 torque)
        {
            if (_isKinematic) return;
            angularVelocity += torque * (ForceStep / _mass);
            float m = angularVelocity.magnitude;
            if (m > MaxAngularVelocity) angularVelocity = angularVelocity * (MaxAngularVelocity / m);
        }
    }
}
