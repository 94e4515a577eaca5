// Stand-in for Unity's 2D physics, kept plain: bodies fall under gravity, boxes that overlap a solid
// collider are pushed out (on top when they came from above, else back along x), and trigger and
// collision messages go to the scripts on both sides.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        internal float forceY;

        public float linearVelocityX
        {
            get => linearVelocity.x;
            set => linearVelocity.x = value;
        }

        public float linearVelocityY
        {
            get => linearVelocity.y;
            set => linearVelocity.y = value;
        }

        /// <summary>A force, acting over the next fixed step.</summary>
        public void AddForceY(float force) => forceY += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal virtual Vector2 Extents => default;
        internal Vector3 Center => transform.position + offset;
        internal float Top => Center.y + Extents.y;
        internal float Bottom => Center.y - Extents.y;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents => size * 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        private const float Skin = 1e-4f;

        public static Vector2 gravity = new(0f, -9.81f);
        private static HashSet<(Collider2D, Collider2D)> _contacts = new();
        private static HashSet<(Collider2D, Collider2D)> _triggers = new();

        internal static void Reset()
        {
            _contacts = new();
            _triggers = new();
        }

        public static void Simulate(float step)
        {
            var colliders = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            var triggers = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                var own = colliders.Where(c => c.attachedRigidbody == body).ToList();
                var bottomBefore = own.ToDictionary(c => c, c => c.Bottom);
                body.linearVelocityY += (gravity.y * body.gravityScale + body.forceY / body.mass) * step;
                body.forceY = 0f;
                Transform t = body.transform;
                t.position += body.linearVelocity * step;
                foreach (Collider2D c in own)
                {
                    foreach (Collider2D other in colliders.Where(o => !own.Contains(o)))
                    {
                        if (!_Overlaps(c, other))
                        {
                            continue;
                        }
                        if (c.isTrigger || other.isTrigger)
                        {
                            triggers.Add((c, other));
                            continue;
                        }
                        contacts.Add((c, other));
                        if (bottomBefore[c] >= other.Top - 0.05f)
                        {
                            t.position += Vector3.up * (other.Top - c.Bottom);
                            body.linearVelocityY = Mathf.Clamp(body.linearVelocityY, 0f, float.MaxValue);
                        }
                        else
                        {
                            float push = c.Center.x < other.Center.x
                                ? other.Center.x - other.Extents.x - (c.Center.x + c.Extents.x)
                                : other.Center.x + other.Extents.x - (c.Center.x - c.Extents.x);
                            t.position += Vector3.right * push;
                            body.linearVelocityX = 0f;
                        }
                    }
                }
            }
            // Only entering contacts get a message: pairs that stay in contact or come apart send
            // nothing here, whereas Unity also sends OnCollisionStay2D and OnCollisionExit2D.
            foreach (var (c, other) in contacts.Except(_contacts))
            {
                _Send(c, "OnCollisionEnter2D", new Collision2D { collider = other });
                _Send(other, "OnCollisionEnter2D", new Collision2D { collider = c });
            }
            foreach (var pair in triggers)
            {
                _SendBoth(pair, _triggers.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (var pair in _triggers.Except(triggers))
            {
                _SendBoth(pair, "OnTriggerExit2D");
            }
            _contacts = contacts;
            _triggers = triggers;
        }

        private static bool _Overlaps(Collider2D a, Collider2D b)
        {
            Vector3 d = a.Center - b.Center;
            return System.MathF.Abs(d.x) < a.Extents.x + b.Extents.x - Skin &&
                   System.MathF.Abs(d.y) < a.Extents.y + b.Extents.y - Skin;
        }

        private static void _SendBoth((Collider2D, Collider2D) pair, string message)
        {
            _Send(pair.Item1, message, pair.Item2);
            _Send(pair.Item2, message, pair.Item1);
        }

        private static void _Send(Collider2D to, string message, object argument)
        {
            if (to && to.gameObject.activeInHierarchy)
            {
                to.gameObject.SendMessage(message, argument);
            }
        }
    }
}
