// Stands in for the Unity engine's 2D physics, plainly: boxes, gravity, landing on solid boxes and enter messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1;
        internal Vector2 force;

        // A force over the next physics step.
        public void AddForce(Vector2 f) => force += f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
        internal Vector2 center => transform.position;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new(0, -9.81f);
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();

        static List<BoxCollider2D> Boxes() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<BoxCollider2D>()).Where(b => b.enabled).ToList();

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => Boxes().FirstOrDefault(b =>
        {
            if ((layerMask & 1 << b.gameObject.layer) == 0) return false;
            float dx = System.MathF.Max(Mathf.Abs(point.x - b.center.x) - b.size.x / 2, 0);
            float dy = System.MathF.Max(Mathf.Abs(point.y - b.center.y) - b.size.y / 2, 0);
            return dx * dx + dy * dy <= radius * radius;
        });

        /// <summary>
        /// Bodies here move under gravity and force but are only stopped by landing on a top; Unity
        /// also blocks sides, undersides and other bodies.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var boxes = Boxes();
            foreach (var body in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b).ToList())
            {
                body.velocity += (gravity * body.gravityScale + body.force / body.mass) * dt;
                body.force = Vector2.zero;
                var box = body.GetComponent<BoxCollider2D>();
                Vector3 pos = body.transform.position;
                float half = box ? box.size.y / 2 : 0, oldBottom = pos.y - half;
                pos += (Vector3)(body.velocity * dt);
                // A body falling through the top of a solid box that has no body of its own rests on it.
                if (box && body.velocity.y <= 0) foreach (var s in boxes)
                {
                    if (s.isTrigger || s.GetComponent<Rigidbody2D>() != null) continue;
                    float top = s.center.y + s.size.y / 2;
                    if (oldBottom >= top - 1e-3f && pos.y - half < top && Mathf.Abs(pos.x - s.center.x) < (box.size.x + s.size.x) / 2)
                    {
                        pos.y = top + half;
                        body.velocity.y = 0;
                    }
                }
                body.transform.position = pos;
            }

            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
                    Vector2 d = a.center - b.center;
                    if (Mathf.Abs(d.x) >= (a.size.x + b.size.x) / 2 || Mathf.Abs(d.y) >= (a.size.y + b.size.y) / 2) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Tell(a, b, trigger);
                    Tell(b, a, trigger);
                }
            touching = now;
        }

        static void Tell(Collider2D self, Collider2D other, bool trigger)
        {
            // Only switched-on scripts hear these, and only on entering; Unity also sends Stay and
            // Exit messages and reaches disabled scripts.
            foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (script.on && other) Engine.Send(script, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D",
                    trigger ? other : new Collision2D { gameObject = other.gameObject });
        }
    }
}
