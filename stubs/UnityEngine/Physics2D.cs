// Stands in for Unity's 2D physics: Rigidbody2D, the box and circle colliders, triggers and the two queries.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        static Rigidbody2D() { Physics2D.Init(); }
        Vector2 v;
        public Vector2 velocity { get => v; set => v = value; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public bool isKinematic { get; set; }
        public void AddForce(Vector2 force) { v += force * Time.fixedDeltaTime; }

        /// <summary>
        /// Unlike Unity, which resolves contacts in every direction and sends collision messages,
        /// this stub only lifts a falling body onto the top of a solid collider that has no
        /// Rigidbody2D, and then zeroes its whole velocity. Walls, ceilings and other bodies never
        /// stop it.
        /// </summary>
        internal void Step(float dt, List<Collider2D> cols)
        {
            if (!isKinematic) v.y -= 9.81f * gravityScale * dt;
            Transform t = transform;
            if (angularVelocity != 0) t.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * t.rotation;
            var mine = cols.Where(c => !c.isTrigger && c.attachedRigidbody == this).ToList();
            var before = mine.Select(c => c.bounds).ToList();
            t.position += (Vector3)(v * dt);
            if (isKinematic || v.y > 0) return;
            float lift = 0;
            for (int i = 0; i < mine.Count; i++)
            {
                Bounds a = mine[i].bounds;
                foreach (var g in cols)
                {
                    if (g.isTrigger || g.attachedRigidbody != null || Physics2D.Ignored(mine[i], g)) continue;
                    Bounds b = g.bounds;
                    float top = b.max.y;
                    if (a.max.x > b.min.x && a.min.x < b.max.x && before[i].min.y >= top - 1e-3f && a.min.y < top)
                        lift = Math.Max(lift, top - a.min.y);
                }
            }
            if (lift > 0) { t.position += new Vector3(0, lift, 0); v = Vector2.zero; }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        static Collider2D() { Physics2D.Init(); }
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public abstract Bounds bounds { get; }

        internal Vector3 Center(out Vector2 scale)
        {
            Vector3 s = transform.Lossy();
            scale = new Vector2(Math.Abs(s.x), Math.Abs(s.y));
            return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
        }

        internal bool Overlaps(Collider2D o)
        {
            if (this is CircleCollider2D) return Physics2D.CircleHits(bounds.center, bounds.extents.x, o);
            return o is CircleCollider2D c ? c.Overlaps(this) : bounds.Intersects(o.bounds);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// This box ignores rotation, while Unity's bounds enclose the rotated box.
        /// </summary>
        public override Bounds bounds
        {
            get { Vector3 c = Center(out Vector2 s); return new Bounds(c, new Vector3(size.x * s.x, size.y * s.y, 0)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get { Vector3 c = Center(out Vector2 s); float d = 2 * radius * Math.Max(s.x, s.y); return new Bounds(c, new Vector3(d, d, 0)); }
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public float distance;
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        // The project settings' layer collision matrix: the layer pairs that never touch.
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        static Physics2D()
        {
            Engine.FixedTicked += Step;
            Engine.Resetting += () => { touching.Clear(); ignored.Clear(); };
        }

        internal static void Init() { }

        static (int, int) Pair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));
        /// <summary>
        /// Unlike Unity, this takes no third argument, so a layer pair that has been ignored cannot
        /// be turned back on.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) => ignored.Add(Pair(layer1, layer2));
        internal static bool Ignored(Collider2D a, Collider2D b) => ignored.Contains(Pair(a.gameObject.layer, b.gameObject.layer));

        static List<Collider2D> Colliders() => Engine.ActiveComponents<Collider2D>().Where(c => c.enabled).ToList();

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        // A circle against a collider: the other circle's radius, or the box's nearest point.
        internal static bool CircleHits(Vector3 c, float r, Collider2D o)
        {
            Bounds b = o.bounds;
            if (o is CircleCollider2D) return (b.center - c).magnitude <= r + b.extents.x;
            float dx = c.x - Math.Clamp(c.x, b.min.x, b.max.x), dy = c.y - Math.Clamp(c.y, b.min.y, b.max.y);
            return dx * dx + dy * dy <= r * r;
        }

        static void Step(float dt)
        {
            var cols = Colliders();
            foreach (var body in Engine.ActiveComponents<Rigidbody2D>().ToList()) body.Step(dt, cols);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enters = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ReferenceEquals(ra, rb) || Ignored(a, b) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) enters.Add((a, b));
                }
            touching = now;
            // Only OnTriggerEnter2D is ever sent, while Unity also sends OnTriggerStay2D and
            // OnTriggerExit2D.
            foreach (var (a, b) in enters) { Enter(a, b); Enter(b, a); }
        }

        static void Enter(Collider2D c, Collider2D other)
        {
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return;
            Engine.SendToAll(c.gameObject, "OnTriggerEnter2D", other);
            Rigidbody2D r = c.attachedRigidbody;
            if (r != null && r.gameObject != c.gameObject) Engine.SendToAll(r.gameObject, "OnTriggerEnter2D", other);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Colliders().FirstOrDefault(c => InMask(c, layerMask) && CircleHits(point, radius, c));

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hit = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                // Every collider is hit as its axis-aligned bounds box, circles included, while
                // Unity traces a circle as a circle.
                Bounds b = c.bounds;
                float lo = 0, hi = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref lo, ref hi) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref lo, ref hi)) continue;
                if (lo < hit.distance) hit = new RaycastHit2D { collider = c, distance = lo, point = origin + d * lo };
            }
            return hit.collider != null ? hit : default;
        }

        static bool Slab(float o, float d, float min, float max, ref float lo, ref float hi)
        {
            if (Math.Abs(d) < 1e-7f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            lo = Math.Max(lo, Math.Min(t1, t2));
            hi = Math.Min(hi, Math.Max(t1, t2));
            return lo <= hi;
        }
    }
}
