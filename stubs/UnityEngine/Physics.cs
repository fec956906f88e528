// Stand-in for the Unity engine: 3D ray casts against box colliders, 3D bodies that the world's fixed
// step moves by their velocity unless kinematic, and 2D bodies with overlap contacts (no gravity and
// no collision response: bodies move by their velocity only, kinematic 2D ones too, and forces change
// only the velocity of dynamic ones).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        /// <summary>
        /// The force here is neither divided by mass nor skipped for a kinematic body; Unity's
        /// default force mode divides by mass, and a kinematic body ignores forces.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            var hits = RaycastAll(ray);
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray)
        {
            var hits = new List<RaycastHit>();
            // Only box colliders can be hit here; Unity's ray casts test every 3D collider shape.
            foreach (var box in World.FindAll<BoxCollider>())
                if (box.enabled && box.gameObject.layer != 2 && Hit(box, ray, out float d))
                    hits.Add(new RaycastHit { collider = box, distance = d, point = ray.origin + ray.direction * d });
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Hit(BoxCollider box, Ray ray, out float distance)
        {
            Transform t = box.transform;
            Vector3 o = t.InverseTransformPoint(ray.origin), e = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = box.center - box.size / 2, max = box.center + box.size / 2;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, ei = i == 0 ? e.x : i == 1 ? e.y : e.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(ei) < 1e-9f) { if (oi < lo || oi > hi) return false; continue; }
                float a = (lo - oi) / ei, b = (hi - oi) / ei;
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (far < Math.Max(near, 0)) return false;
            Vector3 local = o + e * Math.Max(near, 0);
            distance = Vector3.Distance(ray.origin, t.TransformPoint(local));
            return true;
        }
    }

    public enum RigidbodySleepMode2D { NeverSleep, StartAwake, StartAsleep }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public float angularDrag = 0.05f;
        public float mass = 1;
        public RigidbodyConstraints2D constraints;
        public RigidbodySleepMode2D sleepMode = RigidbodySleepMode2D.StartAwake;

        public void AddForce(Vector2 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
        /// <summary>
        /// Torque is divided by mass here; Unity divides it by the body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime * Mathf.Rad2Deg; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.attachedRigidbody ? collider.attachedRigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual (Vector2 min, Vector2 max) Bounds() => (Vector2.zero, Vector2.zero);
        internal virtual bool Overlaps(Vector2 min, Vector2 max) { var b = Bounds(); return b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y; }
        internal virtual bool Overlaps(Collider2D other) { var b = other.Bounds(); return Overlaps(b.min, b.max); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The bounds are the axis-aligned box around the four transformed corners, and
        /// box-versus-box tests compare only these bounds, so a rotated box touches more than its
        /// own shape; Unity tests the exact rotated shape.
        /// </summary>
        internal override (Vector2, Vector2) Bounds()
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = -min;
            foreach (var c in new[] { new Vector2(-1, -1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(1, 1) })
            {
                Vector2 p = transform.TransformPoint(offset + new Vector2(c.x * size.x / 2, c.y * size.y / 2));
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            return (min, max);
        }
        internal override bool Overlaps(Collider2D other) => other is CircleCollider2D ? other.Overlaps(this) : base.Overlaps(other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        Vector2 Center => transform.TransformPoint(offset);
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override (Vector2, Vector2) Bounds() => (Center - Vector2.one * WorldRadius, Center + Vector2.one * WorldRadius);
        internal override bool Overlaps(Vector2 min, Vector2 max)
        {
            Vector2 c = Center;
            var nearest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            return Vector2.Distance(nearest, c) <= WorldRadius;
        }
        internal override bool Overlaps(Collider2D other) => other is CircleCollider2D o
            ? Vector2.Distance(Center, o.Center) <= WorldRadius + o.WorldRadius
            : Overlaps(other.Bounds().min, other.Bounds().max);
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { ignored.Clear(); contacts.Clear(); }

        public static void IgnoreLayerCollision(int a, int b) { ignored.Add((a, b)); ignored.Add((b, a)); }

        public static Collider2D OverlapArea(Vector2 a, Vector2 b, int layerMask)
        {
            Vector2 min = new Vector2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)), max = new Vector2(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
            return Live().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Overlaps(min, max));
        }

        static List<Collider2D> Live() => World.FindAll<Collider2D>().Where(c => c.enabled).ToList();

        internal static void Step(float dt)
        {
            foreach (var r in World.FindAll<Rigidbody2D>().ToList())
            {
                Vector3 p = r.transform.position;
                r.transform.position = new Vector3(
                    (r.constraints & RigidbodyConstraints2D.FreezePositionX) != 0 ? p.x : p.x + r.velocity.x * dt,
                    (r.constraints & RigidbodyConstraints2D.FreezePositionY) != 0 ? p.y : p.y + r.velocity.y * dt, p.z);
                if ((r.constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && r.angularVelocity != 0)
                    r.transform.Rotate(new Vector3(0, 0, r.angularVelocity * dt));
            }

            var all = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (ignored.Contains((a.gameObject.layer, b.gameObject.layer))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((ra && !ra.isKinematic) || (rb && !rb.isKinematic))) continue;
                    if (a.Overlaps(b)) now.Add((a, b));
                }

            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
                Send(pair, "Exit");
            foreach (var pair in now)
                Send(pair, contacts.Contains(pair) ? "Stay" : "Enter");
            contacts = now;
        }

        static void Send((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self.destroyed || other.destroyed) return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object arg = trigger ? other : new Collision2D { collider = other };
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var mb in g.GetComponents<MonoBehaviour>())
                    if (mb.awoken && !mb.destroyed && g.activeInHierarchy) World.Call(mb, message, arg, true);
        }
    }
}
