// Stand-in for the Unity engine (not the real thing): 2D physics (boxes, bodies moved by velocity, queries, contact messages; no solver).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 LocalSize => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                // Rotation is ignored, so the box stays axis-aligned, unlike Unity, whose bounds
                // enclose the rotated shape.
                Vector3 s = transform.lossyScale;
                Vector3 center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
                return new Bounds(center, new Vector3(LocalSize.x * Mathf.Abs(s.x), LocalSize.y * Mathf.Abs(s.y), 0));
            }
        }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 LocalSize => size;
    }

    public class Rigidbody2D : Component
    {
        [NonSerialized] public Vector2 velocity;
        [NonSerialized] public float angularVelocity;
        public float gravityScale = 1f;
        public RigidbodyConstraints2D constraints;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// Bodies move only by their set velocity: gravityScale is never applied and overlapping
        /// bodies are not pushed apart, unlike Unity, which applies gravity and resolves
        /// collisions.
        /// </summary>
        internal void Step(float dt)
        {
            Vector3 p = transform.position;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0)
                p.x += velocity.x * dt;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
                p.y += velocity.y * dt;
            transform.position = p;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && angularVelocity != 0)
            {
                Vector3 e = transform.rotation.eulerAngles;
                transform.rotation = Quaternion.Euler(e.x, e.y, e.z + angularVelocity * dt);
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        class Contact
        {
            public Collider2D a, b;
            public GameObject goA, goB;
            public bool trigger;
        }

        static readonly List<Contact> contacts = new List<Contact>();

        static Physics2D()
        {
            Engine.OnReset += () => contacts.Clear();
        }

        static List<Collider2D> Live(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add(c);
            return list;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            var area = new Bounds((pointA + pointB) / 2, new Vector3(Mathf.Abs(pointA.x - pointB.x), Mathf.Abs(pointA.y - pointB.y), 0));
            foreach (var c in Live(layerMask))
                if (Overlap(area, c.bounds))
                    return c;
            return null;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var c in Live(layerMask))
            {
                Bounds b = c.bounds;
                var closest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
                if (Vector2.Distance(closest, point) <= radius)
                    return c;
            }
            return null;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            Vector2 d = end - start;
            foreach (var c in Live(layerMask))
            {
                Bounds b = c.bounds;
                float t0 = 0, t1 = 1;
                if (Slab(start.x, d.x, b.min.x, b.max.x, ref t0, ref t1) && Slab(start.y, d.y, b.min.y, b.max.y, ref t0, ref t1) && t0 < best)
                {
                    best = t0;
                    hit.collider = c;
                    hit.point = start + d * t0;
                }
            }
            return hit;
        }

        static bool Slab(float s, float d, float min, float max, ref float t0, ref float t1)
        {
            if (d == 0)
                return s >= min && s <= max;
            float a = (min - s) / d, b = (max - s) / d;
            t0 = Mathf.Max(t0, Mathf.Min(a, b));
            t1 = Mathf.Min(t1, Mathf.Max(a, b));
            return t0 <= t1;
        }

        // Called by the frame loop after each FixedUpdate step: moves bodies, then sends contact messages.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Step(Time.fixedDeltaTime);

            var colliders = Live(~0);
            var now = new List<Contact>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra == null && rb == null) || ra == rb || !Overlap(a.bounds, b.bounds))
                        continue;
                    Contact old = contacts.Find(n => (n.a == a && n.b == b) || (n.a == b && n.b == a));
                    now.Add(old ?? new Contact { a = a, b = b, goA = a.gameObject, goB = b.gameObject, trigger = a.isTrigger || b.isTrigger });
                }
            }

            var previous = new List<Contact>(contacts);
            contacts.Clear();
            contacts.AddRange(now);
            foreach (var c in now)
                Send(c, previous.Contains(c) ? "Stay" : "Enter");
            foreach (var c in previous)
                if (!now.Contains(c))
                    Send(c, "Exit");
        }

        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                if (c.goA != null)
                    c.goA.SendEngineMessage("OnTrigger" + phase + "2D", c.b);
                if (c.goB != null)
                    c.goB.SendEngineMessage("OnTrigger" + phase + "2D", c.a);
                return;
            }
            if (c.goA != null)
                c.goA.SendEngineMessage("OnCollision" + phase + "2D", Collision(c.a, c.b, c.goB, phase != "Exit"));
            if (c.goB != null)
                c.goB.SendEngineMessage("OnCollision" + phase + "2D", Collision(c.b, c.a, c.goA, phase != "Exit"));
        }

        // The collision as the receiver sees it: about the other collider, normal pointing toward the receiver.
        static Collision2D Collision(Collider2D me, Collider2D other, GameObject otherObject, bool touching)
        {
            var points = new ContactPoint2D[0];
            if (touching)
            {
                Bounds a = me.bounds, b = other.bounds;
                Vector2 min = new Vector2(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y));
                Vector2 max = new Vector2(Mathf.Min(a.max.x, b.max.x), Mathf.Min(a.max.y, b.max.y));
                Vector2 normal = max.x - min.x < max.y - min.y
                    ? new Vector2(a.center.x >= b.center.x ? 1 : -1, 0)
                    : new Vector2(0, a.center.y >= b.center.y ? 1 : -1);
                points = new[] { new ContactPoint2D { point = (min + max) / 2, normal = normal } };
            }
            return new Collision2D
            {
                collider = other,
                rigidbody = otherObject != null ? otherObject.GetComponentInParent<Rigidbody2D>() : null,
                gameObject = otherObject,
                transform = otherObject != null ? otherObject.transform : null,
                contacts = points
            };
        }
    }
}
