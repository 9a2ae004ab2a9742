// A plain stand-in of Unity's 2D physics (not Unity itself, no engine): axis-aligned boxes, gravity,
// push-out along the axis of least overlap, contact and trigger messages, circle and ray queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        internal HashSet<Collider2D> touching = new HashSet<Collider2D>(), inside = new HashSet<Collider2D>();
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;

        internal Vector2 half => new Vector2(size.x * Math.Abs(transform.localScale.x) / 2, size.y * Math.Abs(transform.localScale.y) / 2);
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public float distance;
    }

    public static class Physics2D
    {
        static IEnumerable<Collider2D> colliders =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>();

        // How far a must move on each axis to leave b (negative: they do not meet).
        static (float x, float y) Overlap(Collider2D a, Collider2D b)
        {
            Vector3 p = a.transform.position, q = b.transform.position;
            Vector2 h = a.half, k = b.half;
            return (h.x + k.x - Math.Abs(p.x - q.x), h.y + k.y - Math.Abs(p.y - q.y));
        }

        internal static void Step()
        {
            var bodies = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody2D>().ToList();
            foreach (var body in bodies)
            {
                var self = body.gameObject;
                var box = body.GetComponent<Collider2D>();
                // A kinematic body is skipped entirely here, unlike Unity, where it still moves by
                // its velocity while ignoring gravity and contacts.
                if (body.isKinematic || !self.activeInHierarchy) continue;
                // Gravity is a fixed 9.81 per second squared applied with the frame's deltaTime,
                // with no gravity scale or fixed time step as in Unity.
                body.velocity.y -= 9.81f * Time.deltaTime;
                body.transform.position += (Vector3)body.velocity * Time.deltaTime;
                if (box == null) continue;
                var touching = new HashSet<Collider2D>();
                var inside = new HashSet<Collider2D>();
                foreach (var other in colliders.Where(c => c.gameObject != self).OrderByDescending(c => { var (x, y) = Overlap(box, c); return Math.Max(0, x) * Math.Max(0, y); }).ToList())
                {
                    var (x, y) = Overlap(box, other);
                    if (x <= 1e-4f || y <= 1e-4f) continue;
                    if (other.isTrigger)
                    {
                        inside.Add(other);
                        continue;
                    }
                    touching.Add(other);
                    var away = body.transform.position - other.transform.position;
                    if (x < y)
                    {
                        body.transform.position += new Vector3(away.x < 0 ? -x : x, 0);
                        body.velocity.x = 0;
                    }
                    else
                    {
                        body.transform.position += new Vector3(0, away.y < 0 ? -y : y);
                        body.velocity.y = 0;
                    }
                }
                // Only the enter messages are sent; nothing like Unity's stay and exit messages
                // follows.
                foreach (var c in touching.Except(body.touching).ToList())
                {
                    Send(self, "OnCollisionEnter2D", new Collision2D { gameObject = c.gameObject }, c.gameObject);
                    Send(c.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = self }, self);
                }
                foreach (var c in inside.Except(body.inside).ToList())
                {
                    Send(self, "OnTriggerEnter2D", c, c.gameObject);
                    Send(c.gameObject, "OnTriggerEnter2D", box, self);
                }
                body.touching = touching;
                body.inside = inside;
            }
        }

        // Sends a message to the behaviours of an object while it and the other one are alive.
        static void Send(GameObject to, string message, object arg, GameObject other)
        {
            foreach (var m in to.components.OfType<MonoBehaviour>().ToList())
                if (to.activeInHierarchy && other.activeInHierarchy) Engine.Call(m, message, arg);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            colliders.Where(c =>
            {
                Vector3 p = c.transform.position;
                float dx = Math.Max(Math.Abs(point.x - p.x) - c.half.x, 0), dy = Math.Max(Math.Abs(point.y - p.y) - c.half.y, 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in colliders)
            {
                Vector3 p = c.transform.position;
                float near = 0, far = distance;
                if (Slab(origin.x - p.x, direction.x, c.half.x, ref near, ref far) && Slab(origin.y - p.y, direction.y, c.half.y, ref near, ref far))
                    hits.Add(new RaycastHit2D { distance = near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Narrows [near, far] to where the ray is within the box on one axis (o: origin from the centre).
        static bool Slab(float o, float d, float h, ref float near, ref float far)
        {
            if (d == 0) return Math.Abs(o) <= h;
            float a = (-h - o) / d, b = (h - o) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }
}
