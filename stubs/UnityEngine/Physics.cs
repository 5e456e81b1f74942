// Stand-in for Unity's physics API (UnityEngine.Physics, RaycastHit, Collision, QueryTriggerInteraction), written from
// what the game's scripts call, not from Unity's sources. No rigid-body engine: spheres and axis-aligned boxes, gravity,
// velocity, push-out with friction, and the collision / trigger messages. Host.Step calls Physics.Step once per frame.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        private Collider m_Collider;

        internal RaycastHit(Collider c, Vector3 p, Vector3 n, float d) { m_Collider = c; point = p; normal = n; distance = d; }

        // All null on a miss.
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    // What a receiver is told about the other side of a contact.
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            rigidbody = other.attachedRigidbody;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        // The other side's Rigidbody object if it has one, else its collider's object.
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;
        public const int IgnoreRaycastLayer = 1 << 2;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers = true;
        // Coulomb friction for every contact (tangential impulse <= Friction * normal impulse): a hop's landing
        // takes off about as much sideways speed as it had downward speed, so hops land and stop.
        const float Friction = 1f;
        const float Skin = 0.001f;   // colliders this close count as touching
        const int Iterations = 4;

        static readonly HashSet<Pair> s_Contacts = new HashSet<Pair>();
        static readonly HashSet<Pair> s_Triggers = new HashSet<Pair>();

        // ---- queries ----

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            RaycastHit hit;
            return Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            float len = direction.magnitude;
            if (len < 1e-9f) return false;
            Vector3 dir = direction / len;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Queryable(c, layerMask, queryTriggerInteraction)) continue;
                float t; Vector3 n;
                if (PhysicsGeometry.Ray(origin, dir, c.Shape(), out t, out n) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    hitInfo = new RaycastHit(c, origin + dir * t, n, t);
                    found = true;
                }
            }
            return found;
        }

        // Colliders whose shape is within radius of position, at most results.Length of them; returns the count.
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            int count = 0;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (count >= results.Length) break;
                if (!Queryable(c, layerMask, queryTriggerInteraction)) continue;
                if ((c.ClosestPoint(position) - position).magnitude <= radius) results[count++] = c;
            }
            return count;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Collider[] all = new Collider[Object.FindObjectsOfType<Collider>().Length];
            int n = OverlapSphereNonAlloc(position, radius, all, layerMask, queryTriggerInteraction);
            System.Array.Resize(ref all, n);
            return all;
        }

        static bool Queryable(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) return false;
            if (!c.isTrigger) return true;
            return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
        }

        // ---- simulation, called by Host.Step once per frame before Update ----

        class Entry
        {
            public Collider col;
            public Rigidbody body;      // attached Rigidbody or null
            public bool dynamic;        // body is non-kinematic
            public bool trigger;
            public PhysicsShape shape;  // world shape, refreshed when the body moves
            public Vector3 lo, hi;      // the box around it

            public void Refresh()
            {
                shape = col.Shape();
                Vector3 e = shape.extents;
                lo = shape.c - e; hi = shape.c + e;
            }

            // Whether the boxes around two colliders overlap or are less than margin apart.
            public bool Near(Entry o, float m)
            {
                return lo.x <= o.hi.x + m && o.lo.x <= hi.x + m && lo.y <= o.hi.y + m && o.lo.y <= hi.y + m
                    && lo.z <= o.hi.z + m && o.lo.z <= hi.z + m;
            }
        }

        internal static void Step(float dt)
        {
            // 1. Integrate the non-kinematic bodies: collected forces, gravity, then position.
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) { rb.ClearForces(); continue; }
                Vector3 v = rb.velocity + rb.pendingAcceleration * dt + rb.pendingVelocity;
                if (rb.useGravity) v += gravity * dt;
                rb.ClearForces();
                rb.velocity = v;
                rb.transform.position = rb.transform.position + v * dt;
            }

            List<Entry> all = new List<Entry>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                Rigidbody rb = c.attachedRigidbody;
                if (rb != null && !rb.detectCollisions) continue;
                all.Add(new Entry { col = c, body = rb, dynamic = rb != null && !rb.isKinematic, trigger = c.isTrigger });
                all[all.Count - 1].Refresh();
            }

            // 2. Push dynamic bodies out of solid colliders of other bodies / static objects.
            for (int it = 0; it < Iterations; it++)
            {
                if (it > 0) foreach (Entry e in all) if (e.dynamic) e.Refresh();
                ForEachSolidPair(all, (a, b, depth, n) => { if (depth > 0) Resolve(a, b, depth, n); });
            }
            foreach (Entry e in all) if (e.dynamic) e.Refresh();

            // 3. Contacts: OnCollisionEnter on the first step two solid colliders touch.
            HashSet<Pair> contacts = new HashSet<Pair>();
            List<System.Action> messages = new List<System.Action>();
            ForEachSolidPair(all, (a, b, depth, n) =>
            {
                if (depth < -Skin) return;
                Pair p = new Pair(a.col, b.col);
                contacts.Add(p);
                if (!s_Contacts.Contains(p))
                {
                    Vector3 va = a.body != null ? a.body.velocity : Vector3.zero, vb = b.body != null ? b.body.velocity : Vector3.zero;
                    Collision toA = new Collision(b.col, va - vb), toB = new Collision(a.col, vb - va);
                    messages.Add(() => Send(a.col, "OnCollisionEnter", toA));
                    messages.Add(() => Send(b.col, "OnCollisionEnter", toB));
                }
            });
            s_Contacts.Clear();
            s_Contacts.UnionWith(contacts);

            // 4. Triggers: a trigger on one side, a Rigidbody (kinematic counts) on at least one side.
            //    Enter on the first overlapping step, Stay on every overlapping step (the first too, after Enter),
            //    Exit when the overlap ends or a side is disabled, inactive or destroyed.
            HashSet<Pair> triggers = new HashSet<Pair>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Entry a = all[i], b = all[j];
                    if (!a.trigger && !b.trigger) continue;
                    if (ReferenceEquals(a.body, b.body) || !a.Near(b, 0f)) continue;
                    Vector3 n;
                    if (PhysicsGeometry.Depth(a.shape, b.shape, out n) < 0) continue;
                    Pair p = new Pair(a.col, b.col);
                    triggers.Add(p);
                    Collider ca = a.col, cb = b.col;
                    if (!s_Triggers.Contains(p))
                        messages.Add(() => { Send(ca, "OnTriggerEnter", cb); Send(cb, "OnTriggerEnter", ca); });
                    messages.Add(() => { Send(ca, "OnTriggerStay", cb); Send(cb, "OnTriggerStay", ca); });
                }
            foreach (Pair p in s_Triggers)
            {
                if (triggers.Contains(p)) continue;
                Pair q = p;
                messages.Add(() => { Send(q.a, "OnTriggerExit", q.b); Send(q.b, "OnTriggerExit", q.a); });
            }
            s_Triggers.Clear();
            s_Triggers.UnionWith(triggers);

            foreach (System.Action m in messages) m();
        }

        // Forgets remembered contacts and overlaps (no Exit messages); for a host reset.
        internal static void Reset()
        {
            s_Contacts.Clear();
            s_Triggers.Clear();
        }

        delegate void PairVisitor(Entry a, Entry b, float depth, Vector3 n);

        // Every pair of solid colliders with a dynamic body on side a and a different body (or none) on side b;
        // n points from b towards a. Each dynamic-dynamic pair is visited once.
        static void ForEachSolidPair(List<Entry> all, PairVisitor visit)
        {
            for (int i = 0; i < all.Count; i++)
            {
                if (!all[i].dynamic || all[i].trigger) continue;
                for (int j = 0; j < all.Count; j++)
                {
                    Entry a = all[i], b = all[j];
                    if (i == j || b.trigger || ReferenceEquals(a.body, b.body) || (b.dynamic && j < i)) continue;
                    if (!a.Near(b, 2 * Skin)) continue;
                    Vector3 n;
                    visit(a, b, PhysicsGeometry.Depth(a.shape, b.shape, out n), n);
                }
            }
        }

        // Moves the bodies apart (by inverse mass), removes the approach speed along n, and applies friction.
        static void Resolve(Entry a, Entry b, float depth, Vector3 n)
        {
            float ia = 1f / a.body.mass, ib = b.dynamic ? 1f / b.body.mass : 0f, sum = ia + ib;
            a.body.transform.position = a.body.transform.position + n * (depth * ia / sum);
            if (b.dynamic) b.body.transform.position = b.body.transform.position - n * (depth * ib / sum);
            a.Refresh();
            if (b.dynamic) b.Refresh();

            Vector3 va = a.body.velocity, vb = b.dynamic ? b.body.velocity : Vector3.zero;
            Vector3 rel = va - vb;
            float vn = Vector3.Dot(rel, n);
            if (vn >= 0) return;
            float j = -vn / sum;                         // normal impulse
            Vector3 tangent = rel - n * vn;
            float vt = tangent.magnitude;
            float jt = vt > 1e-6f ? System.Math.Min(vt / sum, Friction * j) : 0f;
            Vector3 impulse = n * j - (vt > 1e-6f ? tangent / vt * jt : Vector3.zero);
            a.body.velocity = va + impulse * ia;
            if (b.dynamic) b.body.velocity = vb - impulse * ib;
        }

        // To the collider's object and, if its Rigidbody sits on another (parent) object, to that one too.
        static void Send(Collider to, string method, object arg)
        {
            if (to == null || to.gameObject == null || !to.gameObject.activeInHierarchy) return;
            to.gameObject.SendMessageToBehaviours(method, arg);
            Rigidbody rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessageToBehaviours(method, arg);
        }

        // Unordered pair of colliders, compared by reference.
        struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }
    }
}
