// Stand-in for the engine's physics (not the engine): box colliders from transforms, ray and
// sphere casts, trigger and collision messages, bodies that take forces, motor-driven hinges
// and navigation agents. Nothing is solved: no gravity, no contact response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Collider : Component
    {
        public bool isTrigger;

        // A world box from the object's transform, sized by its mesh bounds if it has one.
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Bounds local = mf != null && mf.mesh != null ? mf.mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = transform.TransformPoint(c);
                    min = Vector3.Min(min, w);
                    max = Vector3.Max(max, w);
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody b = t.GetComponent<Rigidbody>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            return Physics.Cast(new[] { this }, ray.origin, ray.direction, 0, maxDistance, out hit);
        }
    }

    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct ContactPoint
    {
        public Collider thisCollider, otherCollider;
        public Vector3 point, normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
        public Collider collider;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1;
        public float maxAngularVelocity = 7;
        public RigidbodyInterpolation interpolation;
        internal Vector3 force, torque;

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>
        /// Empty, since bodies here never sleep.
        /// </summary>
        public void WakeUp() { }
        public void AddForceAtPosition(Vector3 f, Vector3 position) { AddForceAtPosition(f, position, ForceMode.Force); }
        /// <summary>
        /// mode is ignored here, so every call acts as ForceMode.Force and only builds up force and
        /// torque for Integrate, unlike Unity, where Impulse and VelocityChange change the velocity
        /// at once.
        /// </summary>
        public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode)
        {
            force += f;
            torque += Vector3.Cross(position - worldCenterOfMass, f);
        }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = worldCenterOfMass - explosionPosition;
            if (d.magnitude <= explosionRadius) force += d.normalized * explosionForce * (1 - d.magnitude / explosionRadius);
        }
        public Vector3 GetPointVelocity(Vector3 p) { return velocity + Vector3.Cross(angularVelocity, p - worldCenterOfMass); }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += force / mass * dt;
                // Torque is divided by mass here, while Unity divides it by the body's inertia
                // tensor.
                angularVelocity += torque / mass * dt;
                if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
                transform.position += velocity * dt;
                float a = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (a > 0) transform.rotation = Quaternion.AngleAxis(a, angularVelocity) * transform.rotation;
            }
            force = torque = Vector3.zero;
        }
    }

    public struct JointMotor
    {
        public float targetVelocity, force;
    }

    public struct JointLimits
    {
        public float min, max;
    }

    // Not simulated: the joint's body keeps its place on the connected body and, with a motor,
    // turns about its axis at the motor's target velocity.
    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, axis = Vector3.right;
        public JointMotor motor;
        public JointLimits limits;
        public bool useLimits, useMotor;
        float angle;
        bool placed;
        Vector3 rel_pos;
        Quaternion rel_rot;

        internal void Drive(float dt)
        {
            if (connectedBody == null) return;
            Transform c = connectedBody.transform;
            if (!placed)
            {
                placed = true;
                rel_pos = c.InverseTransformPoint(transform.position);
                rel_rot = Quaternion.Inverse(c.rotation) * transform.rotation;
            }
            if (useMotor) angle += motor.targetVelocity * dt;
            if (useLimits) angle = Mathf.Clamp(angle, limits.min, limits.max);
            transform.position = c.TransformPoint(rel_pos);
            transform.rotation = c.rotation * rel_rot * Quaternion.AngleAxis(angle, axis);
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity;
        public Vector3 destination;
        public bool hasPath;
        bool stopped;

        /// <summary>
        /// Always true here; the agent then walks in a straight line along the horizontal offset at
        /// full speed, with no path search or acceleration as Unity's agent has.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; hasPath = true; return true; }
        public void Resume() { stopped = false; }
        public void Stop() { stopped = true; }
        public void ResetPath() { hasPath = false; }

        internal void Move(float dt)
        {
            velocity = Vector3.zero;
            if (!hasPath || stopped || !enabled) return;
            Vector3 d = destination - transform.position;
            d.y = 0;
            float dist = d.magnitude;
            if (dist < 0.01f) return;
            velocity = d.normalized * speed;
            transform.position += d.normalized * Math.Min(dist, speed * dt);
            transform.rotation = Quaternion.LookRotation(d);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return Host.objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>());
        }
        static Collider[] Colliders() { return Live<Collider>().ToArray(); }

        /// <summary>
        /// Only OnTriggerEnter, OnTriggerStay and OnCollisionEnter are sent here; Unity also sends
        /// OnTriggerExit, OnCollisionStay and OnCollisionExit.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody b in Live<Rigidbody>()) b.Integrate(dt);
            foreach (HingeJoint j in Live<HingeJoint>()) j.Drive(dt);
            foreach (NavMeshAgent a in Live<NavMeshAgent>()) a.Move(dt);

            Collider[] cols = Colliders();
            Bounds[] bs = cols.Select(c => c.bounds).ToArray();
            var now = new HashSet<Tuple<Collider, Collider>>();
            var messages = new List<Action>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra == rb || !Overlap(bs[i], bs[j])) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    var key = Tuple.Create(a, b);
                    now.Add(key);
                    bool enter = !touching.Contains(key);
                    if (trigger)
                    {
                        string m = enter ? "OnTriggerEnter" : "OnTriggerStay";
                        messages.Add(() => Send(a, ra, m, b));
                        messages.Add(() => Send(b, rb, m, a));
                    }
                    else if (enter)
                    {
                        Vector3 va = ra == null ? Vector3.zero : ra.velocity, vb = rb == null ? Vector3.zero : rb.velocity;
                        Vector3 p = bs[i].ClosestPoint(bs[j].center);
                        messages.Add(() => Send(a, ra, "OnCollisionEnter", Contact(a, b, p, vb - va)));
                        messages.Add(() => Send(b, rb, "OnCollisionEnter", Contact(b, a, p, va - vb)));
                    }
                }
            touching = now;
            foreach (Action m in messages) m();
        }

        /// <summary>
        /// The contact's normal is left at zero here, while Unity fills it in.
        /// </summary>
        static Collision Contact(Collider self, Collider other, Vector3 p, Vector3 rel)
        {
            return new Collision
            {
                contacts = new[] { new ContactPoint { thisCollider = self, otherCollider = other, point = p } },
                relativeVelocity = rel,
                collider = other
            };
        }

        // To the collider's object and to its body's object.
        static void Send(Collider c, Rigidbody body, string method, object arg)
        {
            if (c.destroyed) return;
            var targets = new List<GameObject> { c.gameObject };
            if (body != null && body.gameObject != c.gameObject) targets.Add(body.gameObject);
            Host.Deliver(targets.ToArray(), method, arg);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            const float e = 1e-3f;
            return a.min.x < b.max.x - e && b.min.x < a.max.x - e && a.min.y < b.max.y - e && b.min.y < a.max.y - e
                && a.min.z < b.max.z - e && b.min.z < a.max.z - e;
        }

        // Nearest box (grown by radius) entered along the ray; boxes that already hold the origin
        // are not hit.
        internal static bool Cast(Collider[] cols, Vector3 origin, Vector3 dir, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            dir = dir.normalized;
            float best = maxDistance;
            foreach (Collider c in cols)
            {
                Bounds b = c.bounds;
                b.size += Vector3.one * radius * 2;
                if (b.Contains(origin)) continue;
                float tmin = 0, tmax = float.MaxValue;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (Math.Abs(dir[k]) < 1e-8f) { miss = origin[k] < b.min[k] || origin[k] > b.max[k]; continue; }
                    float t1 = (b.min[k] - origin[k]) / dir[k], t2 = (b.max[k] - origin[k]) / dir[k];
                    if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) { tmin = t1; axis = k; }
                    tmax = Math.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || axis < 0 || tmin > best) continue;
                best = tmin;
                Vector3 n = Vector3.zero;
                n[axis] = dir[axis] > 0 ? -1 : 1;
                hit = new RaycastHit { collider = c, distance = tmin, point = origin + dir * tmin - n * radius, normal = n };
            }
            return hit.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.MaxValue); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Cast(Colliders(), ray.origin, ray.direction, 0, maxDistance, out hit); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Cast(Colliders(), origin, direction, 0, maxDistance, out hit);
        }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Cast(Colliders(), origin, direction, radius, maxDistance, out hit);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c => Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
        }
    }
}
