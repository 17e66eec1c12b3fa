// Stand-in for the Unity engine's physics, written from the game scripts' calls. Plain, not a
// physics engine: colliders are boxes along the world axes, rays find the nearest one, bodies
// fall, are slowed by drag and pushed out of solid boxes, and overlapping triggers send messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public override string ToString() { return value.ToString(); }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string name)
        {
            // An unknown name is appended and gets a new index here, unlike Unity, which returns
            // -1 for a layer name that is not defined.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box ignores the transform's rotation and scale, unlike Unity's box collider, which
        /// turns and scales with its transform.
        /// </summary>
        internal Vector3 min { get { return transform.position + center - size / 2; } }
        internal Vector3 max { get { return transform.position + center + size / 2; } }
        internal bool Live { get { return Alive && enabled && gameObject.inScene && gameObject.activeInHierarchy; } }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }

        internal bool Holds(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x > a.x && p.x < b.x && p.y > a.y && p.y < b.y && p.z > a.z && p.z < b.z;
        }

        internal bool Overlaps(Collider o)
        {
            Vector3 a = min, b = max, c = o.min, d = o.max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }

        // The entry distance of a ray into this box, with the face normal, or false.
        internal bool Cast(Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            float near = 0, far = float.MaxValue;
            normal = Vector3.zero;
            Vector3 a = min, b = max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(origin, axis), d = Get(dir, axis), lo = Get(a, axis), hi = Get(b, axis);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) { distance = 0; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > near)
                {
                    near = t1;
                    normal = Vector3.zero;
                    if (axis == 0) normal.x = -Math.Sign(d); else if (axis == 1) normal.y = -Math.Sign(d); else normal.z = -Math.Sign(d);
                }
                far = Math.Min(far, t2);
                if (near > far) { distance = 0; return false; }
            }
            distance = near;
            return true;
        }

        internal static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform
        {
            get { Rigidbody body = collider.attachedRigidbody; return body != null ? body.transform : collider.transform; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static List<Collider> all = new List<Collider>();
        static int version = -1;

        static List<Collider> Colliders(int layerMask = ~0)
        {
            if (version != Engine.version)
            {
                all = Engine.objects.SelectMany(g => g.components.OfType<Collider>()).ToList();
                version = Engine.version;
            }
            return all.Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Live).ToList();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders(layerMask))
            {
                if (c.Holds(origin)) continue;
                if (c.Cast(origin, dir, out float d, out Vector3 n) && d <= best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = origin + dir * d, normal = n };
                }
            }
            return hit.collider is object;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask)
        {
            return Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => Distance(c, position) <= radius).ToArray();
        }

        static float Distance(Collider c, Vector3 p)
        {
            Vector3 a = c.min, b = c.max;
            var nearest = new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
            return Vector3.Distance(nearest, p);
        }

        internal static void Clear() { touching.Clear(); }

        // One physics step: bodies move, particles hit, then trigger messages go out.
        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
                body.Step(dt, colliders);
            foreach (ParticleSystem system in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<ParticleSystem>()).ToList())
                system.Step();
            colliders = Colliders();
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
                        && a.attachedRigidbody != b.attachedRigidbody && a.Overlaps(b))
                        now.Add(Tuple.Create(a, b));
                }
            foreach (var pair in now) Touch(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Touch(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Touch(Tuple<Collider, Collider> pair, string message)
        {
            Send(pair.Item1, pair.Item2, message);
            Send(pair.Item2, pair.Item1, message);
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (to.Live && other.Live) Engine.Notify(to.gameObject, message, other);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public float drag, maxAngularVelocity = 7;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // There is no mass, so Force acts as Acceleration and Impulse as VelocityChange; Unity
            // divides both of them by the body's mass.
            velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The mode is ignored and the torque is always scaled by fixedDeltaTime, with no
            // inertia, unlike Unity, where Impulse and VelocityChange apply at once.
            angularVelocity += rotation * torque * Time.fixedDeltaTime;
        }

        internal void Step(float dt, List<Collider> all)
        {
            if (isKinematic) return;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
            transform.position += velocity * dt;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            // Solid overlaps only push the body out; no OnCollisionEnter, OnCollisionStay or
            // OnCollisionExit is sent, unlike Unity.
            foreach (Collider own in gameObject.GetComponents<Collider>().Where(c => c.Live && !c.isTrigger))
                foreach (Collider other in all.Where(c => !c.isTrigger && c.attachedRigidbody != this && c.Live))
                    if (own.Overlaps(other)) PushOut(own, other);
        }

        // Moves the body out of a solid box along the shortest axis and stops it along that axis.
        void PushOut(Collider own, Collider other)
        {
            float best = float.MaxValue;
            int axis = 0;
            float shift = 0;
            for (int i = 0; i < 3; i++)
            {
                float up = Collider.Get(other.max, i) - Collider.Get(own.min, i);
                float down = Collider.Get(own.max, i) - Collider.Get(other.min, i);
                if (up < best) { best = up; axis = i; shift = up; }
                if (down < best) { best = down; axis = i; shift = -down; }
            }
            Vector3 move = Vector3.zero, v = velocity;
            if (axis == 0) { move.x = shift; v.x = 0; } else if (axis == 1) { move.y = shift; v.y = 0; } else { move.z = shift; v.z = 0; }
            transform.position += move;
            velocity = v;
        }
    }
}
