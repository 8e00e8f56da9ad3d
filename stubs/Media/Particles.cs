// Stand-in for Unity's UnityEngine.ParticleSystem, ParticleCollisionEvent and ParticlePhysicsExtensions (no Unity here): no simulation, only what scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds the particles a script sets. Collisions come from the host through <see cref="Collide"/>,
    /// which records the event and sends OnParticleCollision as Unity's collision module would.
    /// </summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 rotation3D;
            public Color startColor;
            public float startSize;
        }

        private Particle[] particles = new Particle[0];
        private readonly Dictionary<GameObject, List<ParticleCollisionEvent>> collisions = new Dictionary<GameObject, List<ParticleCollisionEvent>>();

        /// <summary>Replaces the live particles with the first <paramref name="size"/> of <paramref name="particles"/>.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            if (size < 0) size = particles.Length;
            size = Math.Min(size, particles.Length);
            this.particles = new Particle[size];
            Array.Copy(particles, this.particles, size);
        }

        /// <summary>Copies the live particles into <paramref name="particles"/>; returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, this.particles.Length);
            Array.Copy(this.particles, particles, n);
            return n;
        }

        /// <summary>Stand-in hook: a particle of this system hits <paramref name="other"/>.</summary>
        public void Collide(GameObject other, Vector3 intersection, Vector3 normal)
        {
            var list = new List<ParticleCollisionEvent> { new ParticleCollisionEvent(intersection, normal) };
            collisions[other] = list;
            try
            {
                Engine.Send(gameObject, "OnParticleCollision", other);
            }
            finally
            {
                collisions.Remove(other);
            }
        }

        internal List<ParticleCollisionEvent> CollisionsWith(GameObject other)
        {
            return other != null && collisions.TryGetValue(other, out var list) ? list : null;
        }
    }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; }
        public Vector3 normal { get; }

        internal ParticleCollisionEvent(Vector3 intersection, Vector3 normal)
        {
            this.intersection = intersection;
            this.normal = normal;
        }
    }

    public static class ParticlePhysicsExtensions
    {
        /// <summary>Fills <paramref name="collisionEvents"/> with this frame's hits on <paramref name="go"/>; returns how many.</summary>
        public static int GetCollisionEvents(this ParticleSystem ps, GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            var found = ps.CollisionsWith(go);
            if (found != null) collisionEvents.AddRange(found);
            return collisionEvents.Count;
        }
    }
}
