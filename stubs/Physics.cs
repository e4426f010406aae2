// A plain stand-in for the engine's 2D physics: boxes without rotation, bodies that fall and are
// pushed out of the boxes they stand on, and the contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag, mass = 1, gravityScale = 1;
        internal Vector2 force;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force * (1 / mass);
            else this.force += force;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    /// <summary>
    /// The box sits at the transform's position at its set size. Rotation and scale are ignored,
    /// unlike Unity.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal Vector2 Center => transform.position;
        internal Vector2 Half => size * 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float ContactGap = 0.01f;
        internal static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Boxes() => Engine.Active()
            .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();

        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        static float Distance(BoxCollider2D box, Vector2 point)
        {
            Vector2 d = point - box.Center;
            return new Vector2(Math.Max(Math.Abs(d.x) - box.Half.x, 0), Math.Max(Math.Abs(d.y) - box.Half.y, 0)).magnitude;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) =>
            Boxes().FirstOrDefault(c => InMask(c, layerMask) && Distance(c, point) <= radius);

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Boxes().Where(c => Distance(c, point) <= radius).ToArray<Collider2D>();

        /// <summary>Tests the segment from origin along direction against the boxes in the mask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            foreach (var box in Boxes().Where(c => InMask(c, layerMask)))
            {
                float enter = 0, exit = distance;
                for (int axis = 0; axis < 2; axis++)
                {
                    float low = box.Center[axis] - box.Half[axis], high = box.Center[axis] + box.Half[axis];
                    if (Math.Abs(direction[axis]) < 1e-6f)
                    {
                        if (origin[axis] < low || origin[axis] > high) exit = -1;
                        continue;
                    }
                    float a = (low - origin[axis]) / direction[axis], b = (high - origin[axis]) / direction[axis];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                // Returns the first box in list order that the segment meets, not the nearest as
                // Unity does, and fills in only the collider.
                if (enter <= exit) return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }

        /// <summary>One step: move the bodies, send the contacts that begin, push bodies out of still boxes.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (var rb in Engine.Active().Select(g => g.GetComponent<Rigidbody2D>()).Where(rb => rb != null))
            {
                rb.velocity += (new Vector2(0, -9.81f) * rb.gravityScale + rb.force * (1 / rb.mass)) * dt;
                rb.force = new Vector2();
                rb.velocity *= 1 / (1 + rb.drag * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            var boxes = Boxes();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    var overlap = Overlap(a, b);
                    if (a.gameObject != b.gameObject && (Body(a) != null || Body(b) != null) && overlap.x >= -ContactGap && overlap.y >= -ContactGap)
                        now.Add((a, b));
                }
            // Only the start of a contact is sent; exit and stay messages never come here, unlike
            // Unity.
            var begun = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in begun)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Send(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Send(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Engine.Send(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }

            // Bodies are pushed out only from boxes with no Rigidbody2D, so two bodies pass
            // through each other, unlike Unity.
            foreach (var body in boxes.Where(c => !c.isTrigger && Body(c) != null))
                foreach (var wall in boxes.Where(c => !c.isTrigger && Body(c) == null))
                {
                    var overlap = Overlap(body, wall);
                    if (overlap.x <= 0 || overlap.y <= 0 || !body.gameObject.activeInHierarchy) continue;
                    var rb = Body(body);
                    var away = body.Center - wall.Center;
                    if (overlap.x < overlap.y)
                    {
                        body.transform.position += new Vector3(Math.Sign(away.x) * overlap.x, 0);
                        if (rb.velocity.x * away.x < 0) rb.velocity.x = 0;
                    }
                    else
                    {
                        body.transform.position += new Vector3(0, Math.Sign(away.y) * overlap.y);
                        if (rb.velocity.y * away.y < 0) rb.velocity.y = 0;
                    }
                }
        }

        static Rigidbody2D Body(Collider2D c) => c.GetComponent<Rigidbody2D>();

        // How far the two boxes reach into each other on each axis; negative is a gap.
        static Vector2 Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            var d = a.Center - b.Center;
            return new Vector2(a.Half.x + b.Half.x - Math.Abs(d.x), a.Half.y + b.Half.y - Math.Abs(d.y));
        }
    }
}
