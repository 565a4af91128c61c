// Stands in for Unity's 3D physics (Physics, Rigidbody, colliders, Collision, RaycastHit): axis-aligned
// boxes and spheres (rotation ignored), velocity integration at the fixed step, push-out from solid
// colliders, OnCollision*/OnTrigger* messages every step while touching, the layer collision matrix
// (IgnoreLayerCollision), and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        /// <summary>
        /// Moves non-kinematic bodies by velocity only and settles contacts by shifting positions
        /// and cancelling inward velocity; unlike Unity's physics, no mass, drag, friction or
        /// rotation enters the result.
        /// </summary>
        public const int DefaultRaycastLayers = -5;
        const float Skin = 0.01f;    // contacts within this gap still count as touching
        const int MaxSubSteps = 200;

        static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();   // the project's layer collision matrix
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static Dictionary<long, Pair> lastPairs = new Dictionary<long, Pair>();
        static int nextId;

        public static bool autoSimulation { get; set; } = true;

        static Physics()
        {
            StandIn.OnReset += () => { colliders.Clear(); bodies.Clear(); lastPairs.Clear(); ignoredLayerPairs.Clear(); };
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
            if (ignore) ignoredLayerPairs.Add(key);
            else ignoredLayerPairs.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayerPairs.Contains(Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2));
        }

        static bool Ignored(Shape a, Shape b) { return GetIgnoreLayerCollision(a.c.gameObject.layer, b.c.gameObject.layer); }

        // Components register when they join a scene object (prefab components never do).
        internal static int Register(Collider c) { colliders.Add(c); return ++nextId; }
        internal static void Register(Rigidbody rb) { bodies.Add(rb); }

        /// <summary>A collider in the running scene: not destroyed, enabled, on an active object.</summary>
        internal static bool Live(Component c)
        {
            return c != null && c.gameObject != null && c.gameObject.activeInHierarchy && (!(c is Collider col) || col.enabled);
        }

        // World shape of one collider for this step.
        sealed class Shape
        {
            public Collider c;
            public Rigidbody rb;
            public bool dynamic, sphere;
            public Vector3 center, half;
            public float radius;
            public Vector3 Min { get { return sphere ? center - new Vector3(radius, radius, radius) : center - half; } }
            public Vector3 Max { get { return sphere ? center + new Vector3(radius, radius, radius) : center + half; } }
            public float SmallestExtent { get { return sphere ? radius : Mathf.Min(half.x, Mathf.Min(half.y, half.z)); } }
        }

        sealed class Pair
        {
            public Shape a, b;
            public bool trigger;
            public Vector3 normal;   // from b towards a
        }

        static List<Shape> LiveShapes()
        {
            colliders.RemoveAll(c => c == null);
            bodies.RemoveAll(b => b == null);
            var shapes = new List<Shape>();
            foreach (var c in colliders)
            {
                if (!Live(c)) continue;
                var s = new Shape { c = c, rb = c.attachedRigidbody };
                if (s.rb != null && !Live(s.rb)) s.rb = null;
                s.dynamic = s.rb != null && !s.rb.isKinematic;
                s.sphere = c.WorldShape(out s.center, out s.half, out s.radius);
                shapes.Add(s);
            }
            return shapes;
        }

        public static void Simulate(float step)
        {
            var shapes = LiveShapes();
            var dynamicBodies = new List<Rigidbody>();
            foreach (var rb in bodies)
                if (!rb.isKinematic && Live(rb)) dynamicBodies.Add(rb);

            // Sub-step so that no body moves more than half the smallest solid extent at a time.
            float maxMove = 0f, minExtent = float.MaxValue;
            foreach (var rb in dynamicBodies) maxMove = Mathf.Max(maxMove, rb.velocity.magnitude * step);
            foreach (var s in shapes)
                if (!s.c.isTrigger && s.SmallestExtent > 1e-4f) minExtent = Mathf.Min(minExtent, s.SmallestExtent);
            int n = minExtent == float.MaxValue ? 1 : Mathf.Clamp(Mathf.CeilToInt(maxMove / (0.5f * minExtent)), 1, MaxSubSteps);
            float h = step / n;

            var solidDynamic = shapes.FindAll(s => s.dynamic && !s.c.isTrigger);
            var solid = shapes.FindAll(s => !s.c.isTrigger);
            var pairs = new Dictionary<long, Pair>();
            for (int i = 0; i < n; i++)
            {
                foreach (var rb in dynamicBodies)
                    Move(rb, rb.velocity * h, shapes);
                foreach (var a in solidDynamic)
                    foreach (var b in solid)
                    {
                        if (a.rb == b.rb || (b.dynamic && b.c.id < a.c.id) || Ignored(a, b)) continue;
                        Vector3 normal;
                        float sep = Separation(a, b, out normal);
                        if (sep > Skin) continue;
                        if (sep < 0f)
                        {
                            // Two moving bodies always split the push evenly whatever they weigh,
                            // where Unity shares the response by mass.
                            float share = b.dynamic ? 0.5f : 1f;
                            Move(a.rb, normal * (-sep * share), shapes);
                            StopInto(a.rb, normal);
                            if (b.dynamic)
                            {
                                Move(b.rb, normal * (sep * share), shapes);
                                StopInto(b.rb, -normal);
                            }
                        }
                        pairs[Key(a, b)] = new Pair { a = a, b = b, normal = normal };
                    }
            }

            // Triggers: one side a trigger, one side with a rigidbody (kinematic counts), overlapping.
            var sorted = new List<Shape>(shapes);
            sorted.Sort((x, y) => x.Min.z.CompareTo(y.Min.z));
            for (int i = 0; i < sorted.Count; i++)
            {
                var a = sorted[i];
                float maxZ = a.Max.z;
                for (int j = i + 1; j < sorted.Count && sorted[j].Min.z <= maxZ; j++)
                {
                    var b = sorted[j];
                    if (!a.c.isTrigger && !b.c.isTrigger) continue;
                    if ((a.rb == null && b.rb == null) || a.rb == b.rb || Ignored(a, b)) continue;
                    Vector3 normal;
                    if (Separation(a, b, out normal) >= 0f) continue;
                    pairs[Key(a, b)] = new Pair { a = a, b = b, trigger = true, normal = normal };
                }
            }

            var previous = lastPairs;
            lastPairs = pairs;
            foreach (var kv in previous)
            {
                Pair now;
                if (pairs.TryGetValue(kv.Key, out now) && now.trigger == kv.Value.trigger) continue;
                var p = kv.Value;
                if (Live(p.a.c) && Live(p.b.c)) Dispatch(p, "Exit");
            }
            foreach (var kv in pairs)
            {
                Pair old;
                bool stay = previous.TryGetValue(kv.Key, out old) && old.trigger == kv.Value.trigger;
                Dispatch(kv.Value, stay ? "Stay" : "Enter");
            }
        }

        static long Key(Shape a, Shape b)
        {
            int x = Math.Min(a.c.id, b.c.id), y = Math.Max(a.c.id, b.c.id);
            return ((long)x << 32) | (uint)y;
        }

        static void Move(Rigidbody rb, Vector3 delta, List<Shape> shapes)
        {
            if (delta == Vector3.zero) return;
            rb.transform.position += delta;
            foreach (var s in shapes)
                if (s.rb == rb) s.center += delta;
        }

        // Removes the velocity component that points into the obstacle (normal points away from it).
        static void StopInto(Rigidbody rb, Vector3 normal)
        {
            // Velocity into the contact is simply removed, so nothing bounces even with a bouncy
            // physics material, which Unity would honour.
            float vn = Vector3.Dot(rb.velocity, normal);
            if (vn < 0f) rb.velocity -= normal * vn;
        }

        static void Dispatch(Pair p, string phase)
        {
            if (p.trigger)
            {
                Send(p.a, "OnTrigger" + phase, p.b.c);
                Send(p.b, "OnTrigger" + phase, p.a.c);
            }
            else
            {
                Send(p.a, "OnCollision" + phase, new Collision(p.b.c, p.normal));
                Send(p.b, "OnCollision" + phase, new Collision(p.a.c, -p.normal));
            }
        }

        static void Send(Shape to, string message, object arg)
        {
            if (!Live(to.c)) return;
            to.c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (to.rb != null && to.rb.gameObject != to.c.gameObject && Live(to.rb))
                to.rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static float Sign(float v) { return v < 0f ? -1f : 1f; }

        /// <summary>Signed gap from b to a (negative = overlap) and the normal from b towards a.</summary>
        static float Separation(Shape a, Shape b, out Vector3 normal)
        {
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.center - b.center;
                float dist = d.magnitude;
                normal = dist > 1e-6f ? d / dist : Vector3.forward;
                return dist - a.radius - b.radius;
            }
            if (a.sphere)
                return SphereBox(a.center, a.radius, b.center, b.half, out normal);
            if (b.sphere)
            {
                float sep = SphereBox(b.center, b.radius, a.center, a.half, out normal);
                normal = -normal;
                return sep;
            }
            Vector3 delta = a.center - b.center, gap = Vector3.zero;
            int axis = 0;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float overlap = a.half[i] + b.half[i] - Mathf.Abs(delta[i]);
                if (overlap < 0f) gap[i] = -overlap * Sign(delta[i]);
                else if (overlap < least) { least = overlap; axis = i; }
            }
            if (gap != Vector3.zero)
            {
                normal = gap.normalized;
                return gap.magnitude;
            }
            normal = Vector3.zero;
            normal[axis] = Sign(delta[axis]);
            return -least;
        }

        static float SphereBox(Vector3 c, float r, Vector3 boxCenter, Vector3 half, out Vector3 normal)
        {
            Vector3 local = c - boxCenter;
            Vector3 d = local - Clamp(local, -half, half);
            float dist = d.magnitude;
            if (dist > 1e-6f)
            {
                normal = d / dist;
                return dist - r;
            }
            // Centre inside the box: leave through the nearest face.
            int axis = 0;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float toFace = half[i] - Mathf.Abs(local[i]);
                if (toFace < least) { least = toFace; axis = i; }
            }
            normal = Vector3.zero;
            normal[axis] = Sign(local[axis]);
            return -least - r;
        }

        static Vector3 Clamp(Vector3 v, Vector3 min, Vector3 max)
        {
            return new Vector3(Mathf.Clamp(v.x, min.x, max.x), Mathf.Clamp(v.y, min.y, max.y), Mathf.Clamp(v.z, min.z, max.z));
        }

        /// <summary>Nearest collider on the mask along the ray (triggers included); colliders the ray starts inside are skipped.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude < 1e-12f) return false;
            Vector3 dir = direction.normalized;
            bool found = false;
            float best = maxDistance;
            foreach (var s in LiveShapes())
            {
                if ((layerMask & (1 << s.c.gameObject.layer)) == 0) continue;
                float t;
                if (!(s.sphere ? RaySphere(origin, dir, s, out t) : RayBox(origin, dir, s, out t)) || t > best) continue;
                found = true;
                best = t;
                hitInfo = new RaycastHit { collider = s.c, rigidbody = s.rb };
            }
            return found;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Shape s, out float t)
        {
            t = 0f;
            Vector3 m = o - s.center;
            float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - s.radius * s.radius;
            float disc = b * b - c;
            if (c <= 0f || b > 0f || disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return true;
        }

        static bool RayBox(Vector3 o, Vector3 d, Shape s, out float t)
        {
            t = 0f;
            Vector3 min = s.Min, max = s.Max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Mathf.Min(tmax, t2);
            }
            if (axis < 0 || tmin > tmax || tmin < 0f) return false;
            t = tmin;
            return true;
        }
    }

    public partial class Rigidbody : Component
    {
        /// <summary>
        /// Simulate adds no gravity to this velocity, unlike Unity's Rigidbody, which falls under
        /// gravity by default; a body moves only as fast as it is set to.
        /// </summary>
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }

        internal override void StandInAttached() { Physics.Register(this); }
    }

    public partial class Collider : Component
    {
        [NonSerialized] internal int id;   // physics key, given on attach (never copied)
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal override void StandInAttached() { id = Physics.Register(this); }

        /// <summary>World centre and half size (box) or radius (sphere); true for a sphere.</summary>
        internal virtual bool WorldShape(out Vector3 center, out Vector3 half, out float radius)
        {
            center = transform.position;
            half = Vector3.zero;
            radius = 0f;
            // A collider type without its own WorldShape, such as CapsuleCollider here, counts as
            // a sphere of zero radius at the object's position, where Unity would give a capsule
            // its height and radius.
            return true;
        }

        internal Vector3 AbsScale
        {
            get { Vector3 s = transform.lossyScale; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool WorldShape(out Vector3 center, out Vector3 half, out float radius)
        {
            Vector3 s = AbsScale;
            center = transform.TransformPoint(this.center);
            half = new Vector3(size.x * s.x, size.y * s.y, size.z * s.z) * 0.5f;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            radius = 0f;
            return false;
        }
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool WorldShape(out Vector3 center, out Vector3 half, out float radius)
        {
            Vector3 s = AbsScale;
            center = transform.TransformPoint(this.center);
            radius = Mathf.Abs(this.radius) * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
            half = new Vector3(radius, radius, radius);
            return true;
        }
    }

    /// <summary>Only named by the game (Bar's unset field); no capsule is ever made.</summary>
    public partial class CapsuleCollider : Collider
    {
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    /// <summary>A contact as its receiver sees it: collider is the other one, the normal points towards the receiver.</summary>
    public partial class Collision
    {
        internal Collision(Collider other, Vector3 normal)
        {
            collider = other;
            // One contact holding only the normal; Unity's ContactPoint also gives the point and
            // separation, and its Collision gives impulse and relative velocity.
            contacts = new[] { new ContactPoint { normal = normal } };
        }

        public Collider collider { get; private set; }
        public ContactPoint[] contacts { get; private set; }
    }

    /// <summary>
    /// Only collider, rigidbody and transform are offered; Unity's RaycastHit also reports the hit
    /// point, normal and distance, which Raycast here never works out.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; }
        }
    }
}
