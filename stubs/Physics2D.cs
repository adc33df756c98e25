// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies with gravity and forces, box and
// circle colliders as axis-aligned boxes, push-out from solid colliders, queries and contact messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Drives enemies and enemy spells through the test host. Each test builds a scene with
    /// TestGame.Level or TestGame.Start("MainState"), places the player with TestGame.Place or
    /// moves an enemy directly, and advances time with Host.Run, where "" runs one frame. It then
    /// checks each enemy's BlackBoard state and health, its transform, renderer, material and
    /// particles, and the log. Spell tests count the enemy spell pool's notInUse queue, read
    /// through Get, to see when a spell has gone back to the pool.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask
    {
        // Each layer name has a fixed number, as the project's tag manager would give it.
        static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain", "Player", "Enemy", "JumpThrough", "SpellCollision", "Items" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layerNames, layerName);
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;

        /// <summary>Force adds force/mass for one fixed step; Impulse adds force/mass at once.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        protected abstract Vector2 Extents { get; }
        /// <summary>
        /// These bounds ignore the transform's rotation and scale, and a circle collider becomes a
        /// square of side twice its radius, so every query and contact below treats circles as
        /// squares; Unity scales and rotates colliders with their transform and collides circles as
        /// circles.
        /// </summary>
        public Bounds bounds => new Bounds((Vector3)((Vector2)transform.position + offset), (Vector3)(Extents * 2));
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 Extents => size / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override Vector2 Extents => new Vector2(radius, radius);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float contactSlop = 0.01f;
        static readonly bool[,] ignored = new bool[32, 32];
        static List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();
        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            Array.Clear(ignored, 0, ignored.Length);
            touching.Clear();
            ignoredPairs.Clear();
        }

        /// <summary>Turns contacts between these two colliders off or on again.</summary>
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignoredPairs.Add((a, b)); ignoredPairs.Add((b, a)); }
            else { ignoredPairs.Remove((a, b)); ignoredPairs.Remove((b, a)); }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer2 < 0) return;
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Engine.LiveComponents<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0);

        /// <summary>The nearest collider on the mask's layers that the ray meets, one it starts in at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~4)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            float bestT = float.PositiveInfinity;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float tMin = 0, tMax = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
                if (tMin < bestT) { bestT = tMin; best = new RaycastHit2D { collider = c, distance = tMin, point = origin + d * tMin }; }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = ~4) =>
            Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                Vector2 nearest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
                return (nearest - point).magnitude <= radius;
            }).ToArray();

        static bool Collide(Collider2D a, Collider2D b) => !ignored[a.gameObject.layer, b.gameObject.layer] && !ignoredPairs.Contains((a, b));

        /// <summary>Overlap on each axis; negative is a gap.</summary>
        static Vector2 Overlap(Collider2D a, Collider2D b)
        {
            Bounds x = a.bounds, y = b.bounds;
            return new Vector2(Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x), Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y));
        }

        /// <summary>One fixed step: gravity, then velocity moves each body, which is pushed out of solid colliders that have no body; then contact messages.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders(~0).ToList();
            // Only colliders with no body push bodies out, so two dynamic bodies pass through each
            // other here, while Unity's solver also separates touching dynamic bodies.
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (Rigidbody2D body in Engine.LiveComponents<Rigidbody2D>())
            {
                if (!body.isKinematic) body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
                if (body.isKinematic) continue;
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (Collider2D solid in solids.Where(s => Collide(own, s)))
                    {
                        Vector2 o = Overlap(own, solid);
                        if (o.x <= 0 || o.y <= 0) continue;
                        Vector2 away = own.bounds.center - solid.bounds.center;
                        if (o.x < o.y)
                        {
                            float push = away.x >= 0 ? o.x : -o.x;
                            body.transform.position += new Vector3(push, 0);
                            if (body.velocity.x * push < 0) body.velocity.x = 0;
                        }
                        else
                        {
                            float push = away.y >= 0 ? o.y : -o.y;
                            body.transform.position += new Vector3(0, push);
                            if (body.velocity.y * push < 0) body.velocity.y = 0;
                        }
                    }
            }
            Contacts(Colliders(~0).ToList());
        }

        static void Contacts(List<Collider2D> colliders)
        {
            // Pairs are kept in the colliders' order, so messages go out in the same order every run.
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !Collide(a, b)) continue;
                    // Solid colliders touch within a small slop; a trigger needs real overlap.
                    float least = a.isTrigger || b.isTrigger ? 1e-4f : -contactSlop;
                    Vector2 o = Overlap(a, b);
                    if (o.x >= least && o.y >= least) now.Add((a, b));
                }
            var before = new HashSet<(Collider2D, Collider2D)>(touching);
            foreach (var (a, b) in now)
            {
                // Trigger pairs get only enter and exit messages here; Unity also sends
                // OnTriggerStay2D on each step while a trigger overlap lasts.
                bool trigger = a.isTrigger || b.isTrigger;
                bool stays = before.Contains((a, b));
                // Of the two, the newer object hears of the contact first.
                if (trigger) { if (!stays) { Send(b, "OnTriggerEnter2D", a); Send(a, "OnTriggerEnter2D", b); } }
                else
                {
                    string message = stays ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                    Send(b, message, new Collision2D { collider = a, otherCollider = b });
                    Send(a, message, new Collision2D { collider = b, otherCollider = a });
                }
            }
            var current = new HashSet<(Collider2D, Collider2D)>(now);
            foreach (var (a, b) in touching.Where(p => !current.Contains(p)))
                if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    bool trigger = a.isTrigger || b.isTrigger;
                    Send(b, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger ? (object)a : new Collision2D { collider = a, otherCollider = b });
                    Send(a, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", trigger ? (object)b : new Collision2D { collider = b, otherCollider = a });
                }
            touching = now;
        }

        /// <summary>Skips a receiver that an earlier message in this step turned off or destroyed.</summary>
        static void Send(Collider2D receiver, string message, object arg)
        {
            if (receiver && receiver.gameObject.activeInHierarchy) Engine.SendAll(receiver.gameObject, message, arg);
        }
    }
}
