// Stand-in for Unity's 2D physics: Rigidbody2D under gravity, circle and box colliders pushed apart,
// trigger messages and the two queries that the game makes. Plain and without rotation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Rigidbody2D, this one has no mass, rotation or body type, and every body
    /// found is moved by gravity and contacts.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public abstract class Collider2D : Behaviour
    {
        static int count;
        internal readonly int id = ++count;
        public bool isTrigger;

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal abstract Physics2D.Shape Shape();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            return new Physics2D.Shape { centre = transform.position, radius = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)) };
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Physics2D.Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            return new Physics2D.Shape { box = true, centre = transform.position, half = new Vector2(size.x * Math.Abs(s.x) / 2f, size.y * Math.Abs(s.y) / 2f) };
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        /// <summary>The hit collider's body's transform where it has a body, else its own.</summary>
        public Transform transform { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float gravity = 9.81f;
        const int iterations = 10;
        const float pushPart = 0.2f;
        const float slop = 0.01f;
        const float margin = 0.02f;
        const float friction = 0.4f;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<(int, int), (float press, float slide)> impulses = new Dictionary<(int, int), (float, float)>();

        internal struct Shape
        {
            public bool box;
            public Vector2 centre, half;
            public float radius;
        }

        /// <summary>Hits the collider containing the point (queries don't hit triggers).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            CircleCastAll(origin, 0f, direction).FirstOrDefault();

        /// <summary>Hits every collider overlapping the circle.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction)
        {
            // The direction is ignored and nothing is swept, so only colliders overlapping the
            // circle at the origin are hit, and triggers never are. Unity casts along the
            // direction and by default hits triggers too. Raycast here therefore only finds a
            // collider that contains the origin.
            var probe = new Shape { centre = origin, radius = radius };
            return Colliders().Where(c => !c.isTrigger && Overlap(probe, c.Shape(), out _, out _))
                .Select(c => new RaycastHit2D { collider = c, transform = c.attachedRigidbody ? c.attachedRigidbody.transform : c.transform })
                .ToArray();
        }

        static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

        internal static void Reset()
        {
            touching.Clear();
            impulses.Clear();
        }

        /// <summary>One frame: gravity; contacts (and those about to touch) take the speed into them
        /// and, within friction, the sliding away; bodies move; overlaps are pushed apart by part of
        /// their depth; then trigger messages. Nothing moves while timeScale is 0.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0f) return;
            var colliders = Colliders().Select(c => (c, rb: c.attachedRigidbody)).ToList();
            var solid = colliders.Where(x => !x.c.isTrigger).ToList();
            var contacts = new List<(Rigidbody2D a, Rigidbody2D b, Vector2 normal, float depth, (int, int) key)>();
            ForEachOverlap(solid, Shapes(solid), (i, j, normal, depth) => contacts.Add((solid[i].rb, solid[j].rb, normal, depth, (solid[i].c.id, solid[j].c.id))), margin);

            Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D>();
            foreach (Rigidbody2D rb in bodies)
                rb.velocity.y -= gravity * rb.gravityScale * dt;
            // Impulses summed per contact: never pulling, the sliding one within friction of it.
            // Each contact starts from its impulses of the frame before (warm start).
            var pressing = new float[contacts.Count];
            var sliding = new float[contacts.Count];
            for (int k = 0; k < contacts.Count; k++)
                if (impulses.TryGetValue(contacts[k].key, out var last))
                {
                    (pressing[k], sliding[k]) = last;
                    Vector2 n = contacts[k].normal;
                    Apply(contacts[k].a, contacts[k].b, n * last.press + new Vector2(-n.y, n.x) * last.slide);
                }
            for (int it = 0; it < iterations; it++)
                for (int k = 0; k < contacts.Count; k++)
                {
                    var (a, b, normal, depth, _) = contacts[k];
                    float share = a != null && b != null ? 0.5f : 1f;
                    var tangent = new Vector2(-normal.y, normal.x);
                    float press = Math.Max(pressing[k] + (Math.Min(depth, 0f) / dt - Vector2.Dot(Relative(a, b), normal)) * share, 0f);
                    Apply(a, b, normal * (press - pressing[k]));
                    pressing[k] = press;
                    float limit = press * friction;
                    float slide = Mathf.Clamp(sliding[k] - Vector2.Dot(Relative(a, b), tangent) * share, -limit, limit);
                    Apply(a, b, tangent * (slide - sliding[k]));
                    sliding[k] = slide;
                }
            impulses.Clear();
            for (int k = 0; k < contacts.Count; k++) impulses[contacts[k].key] = (pressing[k], sliding[k]);
            foreach (Rigidbody2D rb in bodies)
                rb.transform.position += (Vector3)(rb.velocity * dt);

            Shape[] shapes = Shapes(solid);
            ILookup<Rigidbody2D, int> byBody = Enumerable.Range(0, solid.Count).Where(k => solid[k].rb != null).ToLookup(k => solid[k].rb);
            ForEachOverlap(solid, shapes, (i, j, normal, depth) =>
            {
                float part = Math.Max(depth - slop, 0f) * pushPart * (solid[i].rb != null && solid[j].rb != null ? 0.5f : 1f);
                Move(i, normal * part, solid, shapes, byBody);
                Move(j, normal * -part, solid, shapes, byBody);
            });

            var now = new HashSet<(Collider2D, Collider2D)>();
            ForEachOverlap(colliders, Shapes(colliders), (i, j, normal, depth) =>
            {
                Collider2D a = colliders[i].c, b = colliders[j].c;
                if (a.isTrigger || b.isTrigger) now.Add(a.id < b.id ? (a, b) : (b, a));
            });
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                touching.Remove(pair);
                if (pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Message("OnTriggerExit2D", pair);
            }
            foreach (var pair in now.Where(p => touching.Add(p)).ToList()) Message("OnTriggerEnter2D", pair);
        }

        static Vector2 Relative(Rigidbody2D a, Rigidbody2D b) =>
            (a != null ? a.velocity : Vector2.zero) - (b != null ? b.velocity : Vector2.zero);

        static void Apply(Rigidbody2D a, Rigidbody2D b, Vector2 impulse)
        {
            if (a != null) a.velocity += impulse;
            if (b != null) b.velocity -= impulse;
        }

        static Shape[] Shapes(List<(Collider2D c, Rigidbody2D rb)> colliders) => colliders.Select(x => x.c.Shape()).ToArray();

        static void Message(string message, (Collider2D a, Collider2D b) pair)
        {
            foreach (MonoBehaviour mb in pair.a.gameObject.GetComponents<MonoBehaviour>()) mb.Send(message, pair.b);
            foreach (MonoBehaviour mb in pair.b.gameObject.GetComponents<MonoBehaviour>()) mb.Send(message, pair.a);
        }

        /// <summary>Calls back for each overlapping pair of shapes of different bodies, one of them
        /// dynamic; the pairs are swept along x.</summary>
        static void ForEachOverlap(List<(Collider2D c, Rigidbody2D rb)> colliders, Shape[] shapes, Action<int, int, Vector2, float> overlap, float margin = 0f)
        {
            int[] order = Enumerable.Range(0, shapes.Length).OrderBy(i => Left(shapes[i])).ToArray();
            for (int a = 0; a < order.Length; a++)
            {
                int i = order[a];
                float right = shapes[i].centre.x + Reach(shapes[i]);
                for (int b = a + 1; b < order.Length && Left(shapes[order[b]]) <= right + margin; b++)
                {
                    int j = order[b];
                    if (colliders[i].rb != colliders[j].rb && Overlap(shapes[i], shapes[j], out Vector2 normal, out float depth, margin))
                        overlap(i, j, normal, depth);
                }
            }
        }

        static float Reach(Shape s) => s.box ? s.half.x : s.radius;
        static float Left(Shape s) => s.centre.x - Reach(s);

        static void Move(int index, Vector2 move, List<(Collider2D c, Rigidbody2D rb)> solid, Shape[] shapes, ILookup<Rigidbody2D, int> byBody)
        {
            if (solid[index].rb == null) return;
            solid[index].rb.transform.position += (Vector3)move;
            foreach (int k in byBody[solid[index].rb]) shapes[k].centre += move;
        }

        /// <summary>Whether two shapes overlap; the normal points from b to a.</summary>
        static bool Overlap(Shape a, Shape b, out Vector2 normal, out float depth, float margin = 0f)
        {
            if (a.box && !b.box)
            {
                bool hit = Overlap(b, a, out normal, out depth, margin);
                normal = normal * -1f;
                return hit;
            }
            if (!a.box && !b.box)
            {
                Vector2 d = a.centre - b.centre;
                float dist = d.magnitude;
                depth = a.radius + b.radius - dist;
                normal = dist > 0f ? d * (1f / dist) : new Vector2(0f, 1f);
                return depth > -margin;
            }
            if (a.box && b.box)
            {
                Vector2 d = a.centre - b.centre;
                float ox = a.half.x + b.half.x - Math.Abs(d.x), oy = a.half.y + b.half.y - Math.Abs(d.y);
                bool alongY = oy < ox;
                depth = alongY ? oy : ox;
                normal = alongY ? new Vector2(0f, d.y < 0f ? -1f : 1f) : new Vector2(d.x < 0f ? -1f : 1f, 0f);
                return ox > -margin && oy > -margin;
            }
            // a circle, b box
            Vector2 min = b.centre - b.half, max = b.centre + b.half, c = a.centre;
            var closest = new Vector2(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y));
            Vector2 gap = c - closest;
            float gapLength = gap.magnitude;
            if (gapLength > 0f)
            {
                depth = a.radius - gapLength;
                normal = gap * (1f / gapLength);
                return depth > -margin;
            }
            // the centre is inside the box: out through the nearest face
            float left = c.x - min.x, right = max.x - c.x, down = c.y - min.y, up = max.y - c.y;
            float least = Math.Min(Math.Min(left, right), Math.Min(down, up));
            normal = least == up ? new Vector2(0f, 1f) : least == down ? new Vector2(0f, -1f) : least == left ? new Vector2(-1f, 0f) : new Vector2(1f, 0f);
            depth = least + a.radius;
            return true;
        }
    }
}
