// A plain stand-in for the Unity engine, not Unity itself: plain 2D physics. Bodies move by
// MovePosition or fall under gravity, a dynamic body stops where its collider would run into a
// solid one, and overlaps send the trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        // Rotation is turned by the scripts alone here, so these two are only kept.
        public bool freezeRotation;
        public bool useAutoMass;
        public float gravityScale = 1;
        internal Vector2 velocity;
        internal Vector2? target;

        /// <summary>
        /// Moves the body to position at the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position)
        {
            target = position;
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        internal virtual (Vector2 min, Vector2 max) Box() => (transform.position, transform.position);
    }

    public class PolygonCollider2D : Collider2D
    {
        // Around the transform, in its scale and rotation.
        public Vector2[] points = new Vector2[0];

        // The box around the points is the collider's shape here.
        internal override (Vector2 min, Vector2 max) Box()
        {
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 p in points)
            {
                Vector3 s = transform.localScale;
                Vector3 w = transform.position + transform.rotation.Rotate(new Vector3(p.x * s.x, p.y * s.y, 0));
                min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
            }
            return (min, max);
        }
    }

    public class Collision2D
    {
    }

    internal static class Physics2D
    {
        const float gravity = 9.81f;
        // Boxes this close count as touching.
        const float skin = 0.01f;
        // The pairs in contact after the last step, and whether a trigger is among them.
        internal static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Step(List<Rigidbody2D> bodies, List<Collider2D> colliders)
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in bodies)
            {
                Vector3 from = body.transform.position;
                Vector3 to;
                if (body.target != null)
                {
                    to = body.target.Value;
                    body.target = null;
                    body.velocity = new Vector2(0, 0);
                }
                else if (!body.isKinematic)
                {
                    body.velocity.y -= gravity * body.gravityScale * dt;
                    to = from + (Vector3)body.velocity * dt;
                }
                else
                {
                    continue;
                }
                if (!body.isKinematic)
                {
                    to = Sweep(body, from, to, colliders);
                }
                body.transform.position = new Vector3(to.x, to.y, from.z);
            }

            Dictionary<(Collider2D, Collider2D), bool> now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    if (a.gameObject != b.gameObject && (Dynamic(a) || Dynamic(b)) && Touching(a.Box(), b.Box()))
                    {
                        now[(a, b)] = a.isTrigger || b.isTrigger;
                    }
                }
            }
            foreach (KeyValuePair<(Collider2D a, Collider2D b), bool> pair in now)
            {
                if (!contacts.ContainsKey(pair.Key))
                {
                    string message = pair.Value ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
                    Tell(pair.Key.a, message, pair.Key.b);
                    Tell(pair.Key.b, message, pair.Key.a);
                }
            }
            foreach (KeyValuePair<(Collider2D a, Collider2D b), bool> pair in contacts)
            {
                if (!pair.Value && !now.ContainsKey(pair.Key))
                {
                    Tell(pair.Key.a, "OnCollisionExit2D", pair.Key.b);
                    Tell(pair.Key.b, "OnCollisionExit2D", pair.Key.a);
                }
            }
            contacts = now;
        }

        static bool Dynamic(Collider2D c)
        {
            Rigidbody2D body = c.GetComponent<Rigidbody2D>();
            return body != null && !body.isKinematic;
        }

        static bool Touching((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b)
        {
            return a.min.x <= b.max.x + skin && b.min.x <= a.max.x + skin && a.min.y <= b.max.y + skin && b.min.y <= a.max.y + skin;
        }

        static void Tell(Collider2D to, string message, Collider2D other)
        {
            if (!to.gameObject.destroyed)
            {
                Host.SendMessage(to.gameObject, message, message.StartsWith("OnTrigger") ? other : new Collision2D());
            }
        }

        /// <summary>
        /// Where the body's box, moved from from toward to, first meets a solid collider; to when
        /// it meets none. A trigger body, and a collider it already overlaps, do not stop it.
        /// </summary>
        static Vector3 Sweep(Rigidbody2D body, Vector3 from, Vector3 to, List<Collider2D> colliders)
        {
            Collider2D own = body.GetComponent<Collider2D>();
            if (own == null || own.isTrigger)
            {
                return to;
            }
            (Vector2 min, Vector2 max) a = own.Box();
            float dx = to.x - from.x;
            float dy = to.y - from.y;
            float t = 1;
            foreach (Collider2D other in colliders)
            {
                if (other.gameObject == body.gameObject || other.isTrigger)
                {
                    continue;
                }
                (Vector2 min, Vector2 max) b = other.Box();
                float depth = Math.Min(Math.Min(a.max.x - b.min.x, b.max.x - a.min.x), Math.Min(a.max.y - b.min.y, b.max.y - a.min.y));
                if (depth > skin)
                {
                    continue;
                }
                (float enter, float exit) x = Span(a.min.x, a.max.x, b.min.x, b.max.x, dx);
                (float enter, float exit) y = Span(a.min.y, a.max.y, b.min.y, b.max.y, dy);
                float enter = Math.Max(Math.Max(x.enter, y.enter), 0);
                float exit = Math.Min(x.exit, y.exit);
                if (enter < exit && enter < t)
                {
                    t = enter;
                }
            }
            if (t < 1)
            {
                body.velocity = new Vector2(0, 0);
            }
            return new Vector3(from.x + dx * t, from.y + dy * t, from.z);
        }

        // The times at which the interval min..max, moving by d, overlaps otherMin..otherMax.
        static (float enter, float exit) Span(float min, float max, float otherMin, float otherMax, float d)
        {
            if (d == 0)
            {
                return max > otherMin && min < otherMax ? (float.NegativeInfinity, float.PositiveInfinity) : (1, 0);
            }
            float t0 = (otherMin - max) / d;
            float t1 = (otherMax - min) / d;
            return d > 0 ? (t0, t1) : (t1, t0);
        }
    }
}
