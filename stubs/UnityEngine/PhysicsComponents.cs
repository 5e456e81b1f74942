// Stand-in for Unity's physics API (UnityEngine.Rigidbody, Collider, SphereCollider, BoxCollider, MeshCollider),
// written from what the game's scripts call, not from Unity's sources. Shapes are plain world-space spheres and
// axis-aligned boxes (a rotated box becomes the axis-aligned box around it); Physics.Step does the simulation.

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private bool m_DetectCollisions = true;
        private Vector3 m_Velocity;
        internal Vector3 pendingAcceleration; // applied times dt on the next physics step
        internal Vector3 pendingVelocity;     // applied as is on the next physics step

        public float mass { get { return m_Mass; } set { m_Mass = value > 1e-7f ? value : 1e-7f; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; if (value) ClearForces(); } }
        // Off: the body's colliders take part in no collision or trigger (raycasts still see them).
        public bool detectCollisions { get { return m_DetectCollisions; } set { m_DetectCollisions = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        // Forces are collected and applied by the next physics step: ForceMode.Force adds force / mass * dt.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m_Mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocity += force / m_Mass; break;
                default: pendingVelocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        internal void ClearForces() { pendingAcceleration = Vector3.zero; pendingVelocity = Vector3.zero; }
    }

    // World-space shape of a collider: a sphere (c, r) or an axis-aligned box (c, half extents h).
    internal struct PhysicsShape
    {
        public bool sphere;
        public Vector3 c, h;
        public float r;
        public Vector3 min { get { return c - h; } }
        public Vector3 max { get { return c + h; } }
        // Half extents of the axis-aligned box around the shape.
        public Vector3 extents { get { return sphere ? new Vector3(r, r, r) : h; } }
    }

    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        // The Rigidbody on this object or the nearest parent that has one.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract PhysicsShape Shape();

        // A point inside the shape is returned as is; otherwise the nearest point on its surface.
        public Vector3 ClosestPoint(Vector3 position)
        {
            PhysicsShape s = Shape();
            if (s.sphere)
            {
                Vector3 d = position - s.c;
                float m = d.magnitude;
                return m <= s.r ? position : s.c + d * (s.r / m);
            }
            return PhysicsGeometry.Clamp(position, s.min, s.max);
        }

        // Box of the given local size and centre, scaled and rotated by the transform, as an axis-aligned box.
        internal PhysicsShape BoxShape(Vector3 localCenter, Vector3 localSize)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion q = t.rotation;
            Vector3 ax = PhysicsGeometry.Abs(q * Vector3.right) * System.Math.Abs(localSize.x * s.x * 0.5f);
            Vector3 ay = PhysicsGeometry.Abs(q * Vector3.up) * System.Math.Abs(localSize.y * s.y * 0.5f);
            Vector3 az = PhysicsGeometry.Abs(q * Vector3.forward) * System.Math.Abs(localSize.z * s.z * 0.5f);
            return new PhysicsShape { sphere = false, c = t.TransformPoint(localCenter), h = ax + ay + az };
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private Vector3 m_Center;
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        internal override PhysicsShape Shape()
        {
            Vector3 s = PhysicsGeometry.Abs(transform.lossyScale);
            float k = System.Math.Max(s.x, System.Math.Max(s.y, s.z));
            return new PhysicsShape { sphere = true, c = transform.TransformPoint(m_Center), r = System.Math.Abs(m_Radius) * k };
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Size = new Vector3(1f, 1f, 1f);
        [SerializeField] private Vector3 m_Center;
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }

        internal override PhysicsShape Shape() { return BoxShape(m_Center, m_Size); }
    }

    // No mesh here: a mesh collider is the unit box of its object (scaled and rotated like the object).
    public class MeshCollider : Collider
    {
        [SerializeField] private bool m_Convex;
        public bool convex { get { return m_Convex; } set { m_Convex = value; } }

        internal override PhysicsShape Shape() { return BoxShape(Vector3.zero, new Vector3(1f, 1f, 1f)); }
    }

    internal static class PhysicsGeometry
    {
        public static Vector3 Abs(Vector3 v) { return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z)); }

        public static Vector3 Clamp(Vector3 p, Vector3 lo, Vector3 hi)
        {
            return new Vector3(System.Math.Clamp(p.x, lo.x, hi.x), System.Math.Clamp(p.y, lo.y, hi.y), System.Math.Clamp(p.z, lo.z, hi.z));
        }

        // Signed penetration depth of a into b (negative: the gap between them); n is the direction to push a out of b.
        public static float Depth(PhysicsShape a, PhysicsShape b, out Vector3 n)
        {
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.c - b.c;
                float m = d.magnitude;
                n = m > 1e-6f ? d / m : Vector3.up;
                return a.r + b.r - m;
            }
            if (a.sphere) return SphereBox(a.c, a.r, b, out n);
            if (b.sphere)
            {
                float depth = SphereBox(b.c, b.r, a, out n);
                n = -n;
                return depth;
            }
            float ox = a.h.x + b.h.x - System.Math.Abs(a.c.x - b.c.x);
            float oy = a.h.y + b.h.y - System.Math.Abs(a.c.y - b.c.y);
            float oz = a.h.z + b.h.z - System.Math.Abs(a.c.z - b.c.z);
            if (oy <= ox && oy <= oz) { n = new Vector3(0, a.c.y >= b.c.y ? 1 : -1, 0); return oy; }
            if (ox <= oz) { n = new Vector3(a.c.x >= b.c.x ? 1 : -1, 0, 0); return ox; }
            n = new Vector3(0, 0, a.c.z >= b.c.z ? 1 : -1);
            return oz;
        }

        // Sphere (c, r) against a box; n points from the box towards the sphere.
        static float SphereBox(Vector3 c, float r, PhysicsShape box, out Vector3 n)
        {
            Vector3 lo = box.min, hi = box.max;
            Vector3 d = c - Clamp(c, lo, hi);
            float m = d.magnitude;
            if (m > 1e-6f) { n = d / m; return r - m; }
            // Centre inside the box: out through the nearest face.
            float best = hi.y - c.y; n = Vector3.up;
            Check(c.y - lo.y, new Vector3(0, -1, 0), ref best, ref n);
            Check(hi.x - c.x, new Vector3(1, 0, 0), ref best, ref n);
            Check(c.x - lo.x, new Vector3(-1, 0, 0), ref best, ref n);
            Check(hi.z - c.z, new Vector3(0, 0, 1), ref best, ref n);
            Check(c.z - lo.z, new Vector3(0, 0, -1), ref best, ref n);
            return r + best;
        }

        static void Check(float dist, Vector3 normal, ref float best, ref Vector3 n)
        {
            if (dist < best) { best = dist; n = normal; }
        }

        // Distance along a unit direction to where the ray enters the shape; false when it misses or starts inside.
        public static bool Ray(Vector3 o, Vector3 dir, PhysicsShape s, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            if (s.sphere)
            {
                Vector3 oc = o - s.c;
                float b = Vector3.Dot(oc, dir), cc = Vector3.Dot(oc, oc) - s.r * s.r;
                float disc = b * b - cc;
                if (cc <= 0 || disc < 0) return false;
                t = -b - (float)System.Math.Sqrt(disc);
                if (t < 0) return false;
                normal = (o + dir * t - s.c) / s.r;
                return true;
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 lo = s.min, hi = s.max;
            if (!Slab(o.x, dir.x, lo.x, hi.x, new Vector3(1, 0, 0), ref tmin, ref tmax, ref normal)) return false;
            if (!Slab(o.y, dir.y, lo.y, hi.y, new Vector3(0, 1, 0), ref tmin, ref tmax, ref normal)) return false;
            if (!Slab(o.z, dir.z, lo.z, hi.z, new Vector3(0, 0, 1), ref tmin, ref tmax, ref normal)) return false;
            if (tmin > tmax || tmin < 0) return false;
            t = tmin;
            return true;
        }

        static bool Slab(float o, float d, float lo, float hi, Vector3 axis, ref float tmin, ref float tmax, ref Vector3 normal)
        {
            if (System.Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
            if (t1 > tmin) { tmin = t1; normal = d > 0 ? -axis : axis; }
            if (t2 < tmax) tmax = t2;
            return true;
        }
    }
}
