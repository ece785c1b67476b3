// Stand-in for the Unity engine (not rebuilt): 2D physics. Rigidbodies move by their velocity, colliders
// (box, circle; rotation ignored) are overlap-tested each fixed step and get the trigger and collision
// messages by name; box casts sample their path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        internal Vector2 force;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        /// <summary>
        /// Divides the torque by mass, whereas Unity divides it by the body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque / mass * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);

        internal void Step(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
            force = Vector2.zero;
            // Moves by velocity with no collision response, so bodies pass through solid colliders
            // and only get messages. Unity pushes non-trigger bodies apart.
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.Rotate(0, 0, angularVelocity * dt, Space.World);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal Vector2 Center => transform.TransformPoint(offset);
        internal abstract Vector2 HalfExtents { get; }
        internal virtual float Radius => -1f;

        internal Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 c = Center;
            if (Radius >= 0)
            {
                Vector2 d = p - c;
                return d.magnitude <= Radius ? p : c + d.normalized * Radius;
            }
            Vector2 h = HalfExtents;
            return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
        }

        // Overlap with a box (center, half extents) or, with radius >= 0, a circle.
        internal bool Overlaps(Vector2 center, Vector2 half, float radius)
        {
            if (Radius >= 0 && radius >= 0) return (Center - center).magnitude <= Radius + radius;
            if (Radius >= 0) return Overlaps(center, half, -1f, Center, Radius);
            if (radius >= 0) return Overlaps(Center, HalfExtents, -1f, center, radius);
            Vector2 c = Center, h = HalfExtents;
            return Mathf.Abs(c.x - center.x) <= h.x + half.x && Mathf.Abs(c.y - center.y) <= h.y + half.y;
        }

        static bool Overlaps(Vector2 boxCenter, Vector2 half, float unused, Vector2 circleCenter, float r)
        {
            Vector2 p = new Vector2(Mathf.Clamp(circleCenter.x, boxCenter.x - half.x, boxCenter.x + half.x),
                Mathf.Clamp(circleCenter.y, boxCenter.y - half.y, boxCenter.y + half.y));
            return (p - circleCenter).magnitude <= r;
        }

        internal bool Overlaps(Collider2D other) => Overlaps(other.Center, other.HalfExtents, other.Radius);

        // How far along a ray (unit direction) it enters this collider: 0 when it starts inside, -1 when it misses.
        internal float RayEntry(Vector2 origin, Vector2 dir)
        {
            Vector2 c = Center;
            if (Radius >= 0)
            {
                Vector2 m = origin - c;
                float b = Vector2.Dot(m, dir), k = m.sqrMagnitude - Radius * Radius;
                if (k <= 0) return 0;
                if (b > 0 || b * b < k) return -1;
                return -b - Mathf.Sqrt(b * b - k);
            }
            Vector2 h = HalfExtents;
            float near = 0, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? c.x - h.x : c.y - h.y, hi = axis == 0 ? c.x + h.x : c.y + h.y;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far) return -1;
            }
            return near;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 HalfExtents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); }
        }
        internal override Vector2 HalfExtents => new Vector2(Radius, Radius);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => contacts.Clear();

        static IEnumerable<Collider2D> ActiveColliders() =>
            EngineHost.FindObjects(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled);

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in EngineHost.FindObjects(typeof(Rigidbody2D), false).Cast<Rigidbody2D>().ToList()) rb.Step(dt);
            List<Collider2D> cols = ActiveColliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Pairs are tested whatever their layers or body types, and the layer
                    // collision matrix is not consulted. So two kinematic bodies, or a kinematic
                    // and a static one, get collision messages here, which Unity by default does
                    // not send.
                    if ((ra == null && rb == null) || ra == rb || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                }
            foreach (var pair in now) Report(pair, contacts.Contains(pair) ? "Stay2D" : "Enter2D");
            foreach (var pair in contacts.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null).ToList()) Report(pair, "Exit2D");
            contacts = now;
        }

        static void Report((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self == null || other == null) return;
            object arg = trigger ? (object)other : new Collision2D { collider = other, otherCollider = self };
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    EngineHost.Send(mb, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }

        /// <summary>The nearest collider a ray from origin along direction meets within distance (one it starts in, at 0).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var nearest = new RaycastHit2D();
            if (dir == Vector2.zero) return nearest;
            foreach (Collider2D c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d = c.RayEntry(origin, dir);
                if (d < 0 || d > distance || (nearest.collider != null && d >= nearest.distance)) continue;
                nearest = new RaycastHit2D { collider = c, point = origin + dir * d, distance = d };
            }
            return nearest;
        }

        /// <summary>The colliders a box meets moving from origin along direction, nearest first (angle ignored).</summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction,
            float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized, half = size / 2;
            // An infinite distance is cut to 1000 units. The box is tested only at evenly spaced
            // stops about half its smaller side apart (at least 0.01), with at most 10000 steps,
            // whereas Unity sweeps continuously. For size (1, 2) and distance 10, the stride is
            // 0.5 and there are 20 steps. A collider is reported at the first multiple of 0.5
            // where the box overlaps it, so the distance can exceed the true contact distance by
            // up to one stride.
            float reach = float.IsInfinity(distance) ? 1000f : distance;
            float stride = Mathf.Max(Mathf.Min(size.x, size.y) / 2, 0.01f);
            int steps = Mathf.Min(Mathf.CeilToInt(reach / stride), 10000);
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                for (int i = 0; i <= steps; i++)
                {
                    float d = steps == 0 ? 0 : reach * i / steps;
                    Vector2 at = origin + dir * d;
                    if (!c.Overlaps(at, half, -1f)) continue;
                    hits.Add(new RaycastHit2D { collider = c, point = c.ClosestPoint(at), distance = d });
                    break;
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }
}
