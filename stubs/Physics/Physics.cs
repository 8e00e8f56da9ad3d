// Stand-in for Unity's UnityEngine.Physics (no Unity here): the per-frame step (gravity, velocities, box contacts, triggers) and the overlap / sphere-cast queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Boxes closer than this count as touching, so resting pairs stay in contact.</summary>
        const float Epsilon = 0.001f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Pairs (by instance id) touching at the end of the last step.
        static HashSet<long> _contacts = new HashSet<long>();
        static HashSet<long> _triggers = new HashSet<long>();

        static Physics()
        {
            Engine.PhysicsStep += Step;
            Engine.OnReset += () => { _contacts.Clear(); _triggers.Clear(); };
        }

        struct Contact
        {
            public Collider a, b;
            public bool trigger, isNew;
        }

        static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;

            // 1. Integrate: gravity, then move by velocity.
            foreach (Rigidbody rb in new List<Rigidbody>(Engine.Live<Rigidbody>()))
            {
                if (rb == null || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }

            // 2. Contacts. Candidate pairs come from a sweep along x; they are then handled lower boxes
            //    first, so stacks settle from the bottom.
            List<Collider> cols = LiveColliders();
            int n = cols.Count;
            var boxes = new Bounds[n];
            var bodies = new Rigidbody[n];
            var minX = new float[n];
            var maxX = new float[n];
            var order = new int[n];
            for (int i = 0; i < n; i++)
            {
                boxes[i] = cols[i].bounds;
                bodies[i] = cols[i].attachedRigidbody;
                minX[i] = boxes[i].min.x;
                maxX[i] = boxes[i].max.x;
                order[i] = i;
            }
            Array.Sort((float[])minX.Clone(), order);

            var pairs = new List<(int, int, float)>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                for (int oj = oi + 1; oj < n && minX[order[oj]] <= maxX[i] + Epsilon; oj++)
                {
                    int j = order[oj];
                    if (bodies[i] is null && bodies[j] is null) continue;
                    if (!Touching(boxes[i], boxes[j], Epsilon, false)) continue;
                    if (boxes[i].min.y <= boxes[j].min.y) pairs.Add((i, j, boxes[i].min.y));
                    else pairs.Add((j, i, boxes[j].min.y));
                }
            }
            pairs.Sort((p, q) => p.Item3.CompareTo(q.Item3));

            var contacts = new HashSet<long>();
            var triggers = new HashSet<long>();
            var events = new List<Contact>();
            foreach ((int i, int j, float _) in pairs)
            {
                Collider a = cols[i], b = cols[j];
                Rigidbody ra = bodies[i], rb = bodies[j];
                if (ra != null && ReferenceEquals(ra, rb)) continue;
                Bounds ba = boxes[i], bb = boxes[j];

                if (a.isTrigger || b.isTrigger)
                {
                    if (!Touching(ba, bb, 0f, true)) continue;
                    long tkey = Key(a, b);
                    triggers.Add(tkey);
                    events.Add(new Contact { a = a, b = b, trigger = true, isNew = !_triggers.Contains(tkey) });
                    continue;
                }

                bool dynA = ra != null && !ra.isKinematic, dynB = rb != null && !rb.isKinematic;
                if (!dynA && !dynB) continue;
                if (!Touching(ba, bb, Epsilon, false)) continue;
                long key = Key(a, b);
                bool known = _contacts.Contains(key);
                // A new contact needs real overlap: boxes whose faces only meet (a shot passing its neighbour lane) don't touch.
                if (!known && !Touching(ba, bb, 0f, true)) continue;
                contacts.Add(key);
                if (!known)
                    events.Add(new Contact { a = a, b = b, isNew = true });
                Rigidbody moved = Resolve(ba, bb, dynA ? ra : null, dynB ? rb : null, out Vector3 push);
                if (moved != null) // keep the cached boxes of the moved body's colliders in step
                    for (int k = 0; k < n; k++)
                        if (ReferenceEquals(bodies[k], moved)) boxes[k].center += push;
            }
            _contacts = contacts;
            _triggers = triggers;

            // 3. Messages, skipping anything destroyed or deactivated by an earlier handler.
            foreach (Contact c in events)
            {
                if (c.trigger)
                {
                    string message = c.isNew ? "OnTriggerEnter" : "OnTriggerStay";
                    SendTo(c.a, c.b, message, c.b);
                    SendTo(c.b, c.a, message, c.a);
                }
                else
                {
                    SendTo(c.a, c.b, "OnCollisionEnter", MakeCollision(c.b));
                    SendTo(c.b, c.a, "OnCollisionEnter", MakeCollision(c.a));
                }
            }
        }

        /// <summary>
        /// Pushes the moving body out of the other along the axis of least overlap and stops its motion
        /// into it. A body pushed up with gravity on rests: friction slows its sideways speed and it loses
        /// its angular speed (a body without gravity presses on nothing, so it slides on).
        /// </summary>
        static Rigidbody Resolve(Bounds ba, Bounds bb, Rigidbody ra, Rigidbody rb, out Vector3 push)
        {
            push = Vector3.zero;
            Vector3 aMin = ba.min, aMax = ba.max, bMin = bb.min, bMax = bb.max;
            int axis = -1;
            float overlap = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float o = Math.Min(aMax[k], bMax[k]) - Math.Max(aMin[k], bMin[k]);
                if (o <= 0f) return null; // only touching
                if (o < overlap) { overlap = o; axis = k; }
            }
            float dirA = ba.center[axis] >= bb.center[axis] ? 1f : -1f; // way out for a

            bool moveA;
            if (ra != null && rb != null)
            {
                if (axis == 1) moveA = dirA > 0f; // the upper one rests on the lower
                else moveA = -ra.velocity[axis] * dirA >= rb.velocity[axis] * dirA; // the faster one into the other
            }
            else moveA = ra != null;

            Rigidbody mover = moveA ? ra : rb;
            float sign = moveA ? dirA : -dirA;
            push[axis] = overlap * sign;
            mover.transform.position += push;

            Vector3 v = mover.velocity;
            if (v[axis] * sign < 0f) v[axis] = 0f;
            if (axis == 1 && sign > 0f && mover.useGravity)
            {
                // Friction: a body resting on something slides slower by 0.6 g (Unity's default dynamic friction).
                float h = Mathf.Sqrt(v.x * v.x + v.z * v.z), slow = 0.6f * -gravity.y * Time.deltaTime;
                float k = h > slow ? (h - slow) / h : 0f;
                v.x *= k;
                v.z *= k;
                mover.angularVelocity = Vector3.zero;
            }
            mover.velocity = v;
            return mover;
        }

        static void SendTo(Collider self, Collider other, string message, object arg)
        {
            if (!Alive(self) || !Alive(other)) return;
            GameObject go = self.gameObject;
            Engine.Send(go, message, arg);
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != go && Alive(self) && Alive(other))
                Engine.Send(body.gameObject, message, arg);
        }

        /// <summary>The other side's body object: its Rigidbody's, else its collider's.</summary>
        static Collision MakeCollision(Collider other) =>
            new Collision { gameObject = other.attachedRigidbody != null ? other.attachedRigidbody.gameObject : other.gameObject };

        static bool Alive(Collider c) => c != null && c.gameObject != null && c.gameObject.activeInHierarchy;

        static long Key(Collider a, Collider b)
        {
            int x = a.instanceId, y = b.instanceId;
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        /// <summary>Overlap on every axis; with strict, faces merely in contact do not count.</summary>
        static bool Touching(Bounds a, Bounds b, float epsilon, bool strict)
        {
            Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
            for (int k = 0; k < 3; k++)
            {
                float o = Math.Min(aMax[k], bMax[k]) - Math.Max(aMin[k], bMin[k]);
                if (strict ? o <= 0f : o < -epsilon) return false;
            }
            return true;
        }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Engine.Live<Collider>())
                if (c != null) list.Add(c);
            return list;
        }

        static float SqrDistance(Bounds b, Vector3 p) => (b.ClosestPoint(p) - p).sqrMagnitude;

        // ---- Queries: active scene colliders, triggers included; orientation is ignored (boxes are axis-aligned).

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            var box = new Bounds(center, halfExtents * 2f);
            var hits = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if (Touching(c.bounds, box, Epsilon, false)) hits.Add(c);
            return hits.ToArray();
        }

        /// <summary>Fills results with up to results.Length colliders and returns how many.</summary>
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation)
        {
            Collider[] hits = OverlapBox(center, halfExtents, orientation);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var hits = new List<Collider>();
            foreach (Collider c in LiveColliders())
                if (SqrDistance(c.bounds, position) <= radius * radius) hits.Add(c);
            return hits.ToArray();
        }

        /// <summary>
        /// Sweeps a sphere from origin along direction; the nearest non-trigger box it reaches within
        /// maxDistance is the hit (point on the box's surface). Boxes the sphere starts inside are not hit, as in Unity.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return false;
            bool found = false;
            foreach (Collider c in LiveColliders())
            {
                if (c.isTrigger) continue;
                Bounds b = c.bounds;
                if (SqrDistance(b, origin) <= radius * radius) continue;
                // Conservative advancement: step by the gap, which never passes the first contact.
                float t = 0f;
                for (int it = 0; it < 64 && t <= maxDistance; it++)
                {
                    Vector3 p = origin + dir * t;
                    float gap = (float)Math.Sqrt(SqrDistance(b, p)) - radius;
                    if (gap <= 1e-4f)
                    {
                        if (!found || t < hitInfo.distance)
                        {
                            Vector3 point = b.ClosestPoint(p);
                            hitInfo = new RaycastHit { point = point, distance = t };
                            found = true;
                        }
                        break;
                    }
                    t += gap;
                }
            }
            return found;
        }
    }
}
