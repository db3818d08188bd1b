// Plain stand-in for Unity's engine: 2D physics, plain but real. Bodies move by gravity, forces and
// velocity; boxes (turned by their transform) are queried by rays and circles, collide, push out and
// send their contact messages; a distance joint keeps its body within reach of its anchor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }

        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        public void AddRelativeForce(Vector2 f) { AddForce(transform.rotation * f); }

        public void AddTorque(float t) { torque += t; }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                // Torque is divided by mass here, where Unity divides it by the body's rotational
                // inertia, which also depends on the shapes of its colliders.
                angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
                // Only linear drag is applied and angular velocity is never damped, where Unity's
                // angularDrag defaults to 0.05.
                velocity *= 1f / (1f + drag * dt);
            }
            force = Vector2.zero;
            torque = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0f;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) angularVelocity = 0f;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal virtual Vector2 Center => transform.position;
        internal virtual Vector2 Half => Vector2.zero;
        internal Vector2 AxisX => ((Vector2)transform.right).normalized;
        internal Vector2 AxisY => ((Vector2)transform.up).normalized;

        internal Vector2 ToLocal(Vector2 p)
        {
            var d = p - Center;
            return new Vector2(Vector2.Dot(d, AxisX), Vector2.Dot(d, AxisY));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal override Vector2 Center => transform.TransformPoint(offset);

        internal override Vector2 Half
        {
            get
            {
                var s = transform.lossyScale;
                return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) / 2f;
            }
        }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class DistanceJoint2D : Joint2D
    {
        public Vector2 connectedAnchor;
        public float distance = 1f;
        public bool autoConfigureDistance = true;

        internal Vector2 Anchor => connectedBody ? (Vector2)connectedBody.transform.TransformPoint(connectedAnchor) : connectedAnchor;

        internal override void Toggled()
        {
            if (enabled && autoConfigureDistance) distance = ((Vector2)transform.position - Anchor).magnitude;
        }

        internal void Keep()
        {
            var rb = GetComponent<Rigidbody2D>();
            var d = (Vector2)transform.position - Anchor;
            var m = d.magnitude;
            // Only a maximum distance is kept, as Unity does with maxDistanceOnly set; Unity's
            // default holds the body at exactly that distance, pushing it back out when it comes
            // closer too.
            if (!rb || m <= distance || m == 0f) return;
            var n = d / m;
            transform.position = Anchor + n * distance;
            var outward = Vector2.Dot(rb.velocity, n);
            if (outward > 0f) rb.velocity -= n * outward;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public Transform transform => collider ? collider.transform : null;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Vector2 relativeVelocity;

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        const float skin = 0.01f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            touching.Clear();
            overlapping.Clear();
            gravity = new Vector2(0f, -9.81f);
        }

        static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (var go in Host.Scene)
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.GetComponents<Collider2D>()) if (c.enabled) list.Add(c);
            }
            return list;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            var n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Colliders(layerMask))
            {
                var o = c.ToLocal(origin);
                var d = new Vector2(Vector2.Dot(dir, c.AxisX), Vector2.Dot(dir, c.AxisY));
                var h = c.Half;
                float enter = 0f, exit = float.PositiveInfinity;
                var face = Vector2.zero;
                var miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, ha = axis == 0 ? h.x : h.y;
                    if (Mathf.Abs(da) < 1e-8f)
                    {
                        miss = Mathf.Abs(oa) > ha;
                        continue;
                    }
                    var t1 = (-ha - oa) / da;
                    var t2 = (ha - oa) / da;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter)
                    {
                        enter = t1;
                        var side = -Mathf.Sign(da);
                        face = axis == 0 ? c.AxisX * side : c.AxisY * side;
                    }
                    exit = Math.Min(exit, t2);
                }
                if (miss || enter > exit || enter > distance) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = c,
                    distance = enter,
                    point = origin + dir * enter,
                    normal = enter == 0f ? -dir : face
                });
            }
            return hits.OrderBy(x => x.distance).ToList();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var c in Colliders(layerMask))
            {
                var p = c.ToLocal(point);
                var h = c.Half;
                var nearest = new Vector2(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y));
                if ((p - nearest).sqrMagnitude <= radius * radius) return c;
            }
            return null;
        }

        /// <summary>Depth of overlap of two boxes and the way to push a out of b (negative: apart by about that much).</summary>
        static float Overlap(Collider2D a, Collider2D b, out Vector2 normal)
        {
            normal = Vector2.zero;
            var depth = float.PositiveInfinity;
            foreach (var axis in new[] { a.AxisX, a.AxisY, b.AxisX, b.AxisY })
            {
                float ra = Reach(a, axis), rb = Reach(b, axis);
                var gap = Vector2.Dot(a.Center - b.Center, axis);
                var o = ra + rb - Mathf.Abs(gap);
                if (o < depth)
                {
                    depth = o;
                    normal = axis * Mathf.Sign(gap);
                }
            }
            return depth;
        }

        static float Reach(Collider2D c, Vector2 axis)
        {
            var h = c.Half;
            return h.x * Mathf.Abs(Vector2.Dot(c.AxisX, axis)) + h.y * Mathf.Abs(Vector2.Dot(c.AxisY, axis));
        }

        internal static void Step()
        {
            var dt = Time.fixedDeltaTime;
            var scene = Host.Scene.ToList();
            foreach (var go in scene)
            {
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb) rb.Integrate(dt);
            }
            foreach (var go in scene)
            {
                foreach (var j in go.GetComponents<DistanceJoint2D>()) if (j.enabled) j.Keep();
            }

            var colliders = Colliders(~0);
            var bodies = colliders.ConvertAll(c => c.attachedRigidbody);
            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            var nowOverlapping = new HashSet<(Collider2D, Collider2D)>();
            var messages = new List<(Collider2D to, string name, object arg)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int k = i + 1; k < colliders.Count; k++)
                {
                    Collider2D a = colliders[i], b = colliders[k];
                    Rigidbody2D ra = bodies[i], rb = bodies[k];
                    if ((!ra && !rb) || ra == rb) continue;
                    var depth = Overlap(a, b, out var n);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (depth <= 0f) continue;
                        nowOverlapping.Add((a, b));
                        if (overlapping.Contains((a, b))) continue;
                        // Triggers only get enter messages here; OnTriggerStay2D and
                        // OnTriggerExit2D, which Unity sends, are never raised.
                        messages.Add((a, "OnTriggerEnter2D", b));
                        messages.Add((b, "OnTriggerEnter2D", a));
                        continue;
                    }
                    bool da = Movable(ra), db = Movable(rb);
                    if (depth <= -skin || (!da && !db)) continue;
                    var va = ra ? ra.velocity : Vector2.zero;
                    var vb = rb ? rb.velocity : Vector2.zero;
                    var share = da && db ? 0.5f : 1f;
                    // Separation only removes the velocity into the contact, with no friction or
                    // bounce, where Unity's default physics material has a friction of 0.4.
                    if (da) Separate(ra, n, Math.Max(depth, 0f) * share);
                    if (db) Separate(rb, -n, Math.Max(depth, 0f) * share);
                    nowTouching.Add((a, b));
                    var name = touching.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    messages.Add((a, name, new Collision2D { collider = b, relativeVelocity = vb - va }));
                    messages.Add((b, name, new Collision2D { collider = a, relativeVelocity = va - vb }));
                }
            }
            foreach (var (a, b) in touching)
            {
                if (nowTouching.Contains((a, b)) || !a.gameObject || !b.gameObject) continue;
                messages.Add((a, "OnCollisionExit2D", new Collision2D { collider = b }));
                messages.Add((b, "OnCollisionExit2D", new Collision2D { collider = a }));
            }
            touching = nowTouching;
            overlapping = nowOverlapping;
            foreach (var (to, name, arg) in messages) Send(to, name, arg);
        }

        static bool Movable(Rigidbody2D rb)
        {
            return rb && !rb.isKinematic && (rb.constraints & RigidbodyConstraints2D.FreezePosition) != RigidbodyConstraints2D.FreezePosition;
        }

        static void Separate(Rigidbody2D rb, Vector2 n, float depth)
        {
            rb.transform.position += (Vector3)(n * depth);
            var into = Vector2.Dot(rb.velocity, n);
            if (into < 0f) rb.velocity -= n * into;
        }

        static void Send(Collider2D to, string name, object arg)
        {
            if (!to.gameObject) return;
            var targets = new List<GameObject> { to.gameObject };
            var rb = to.attachedRigidbody;
            if (rb && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
            {
                foreach (var b in go.GetComponents<MonoBehaviour>()) Host.Call(b, name, arg);
            }
        }
    }
}
