// Stand-in for Unity's physics (UnityEngine) and navigation (UnityEngine.AI): axis-aligned bounds
// from each collider's position and scale, trigger and collision messages when bounds start or stop
// touching, rigidbodies and character controllers that fall and rest on static colliders, and an
// agent that walks straight to its destination.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        protected abstract Vector3 LocalExtents(Vector3 scale);
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                // Only the collider's center follows the transform's rotation, and the extents
                // stay along the world axes, so a rotated box keeps its unrotated size. Unity's
                // bounds instead grow to enclose the rotated shape. For example, a unit
                // BoxCollider with scale (2, 1, 1) gets bounds 2 wide in x at any rotation.
                return new Bounds(transform.TransformPoint(center), LocalExtents(s) * 2);
            }
        }
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 LocalExtents(Vector3 s) => Vector3.Scale(size, s) / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        protected override Vector3 LocalExtents(Vector3 s) => Vector3.one * radius * Math.Max(s.x, Math.Max(s.y, s.z));
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        protected override Vector3 LocalExtents(Vector3 s) => Capsule(radius, height, s);
        internal static Vector3 Capsule(float radius, float height, Vector3 s) =>
            new Vector3(radius * Math.Max(s.x, s.z), Math.Max(height / 2, radius) * s.y, radius * Math.Max(s.x, s.z));
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        float fallSpeed;
        protected override Vector3 LocalExtents(Vector3 s) => CapsuleCollider.Capsule(radius, height, s);

        /// <summary>
        /// Unity's Move stops at and slides along colliders in the way and returns CollisionFlags.
        /// This one applies the whole motion, passes through walls, and only lifts the body back
        /// onto a static top it sank into.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            float centerY = bounds.center.y;
            transform.position += motion;
            isGrounded = Physics.Land(this, centerY);
            velocity = (transform.position - start) / Time.deltaTime;
        }
        /// <summary>Moves at speed over the ground, y ignored, with gravity.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            fallSpeed = isGrounded ? 0 : fallSpeed;
            fallSpeed += Physics.gravity.y * Time.deltaTime;
            Move(new Vector3(speed.x, fallSpeed, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true, isKinematic;
        Vector3 acceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Force) acceleration += force / mass;
            else if (mode == ForceMode.Acceleration) acceleration += force;
            else if (mode == ForceMode.Impulse) velocity += force / mass;
            else velocity += force;
        }
        internal void Integrate(float dt)
        {
            Vector3 a = acceleration;
            acceleration = Vector3.zero;
            if (isKinematic) return;
            velocity += (useGravity ? a + Physics.gravity : a) * dt;
            Collider body = GetComponent<Collider>();
            float centerY = body != null ? body.bounds.center.y : 0;
            transform.position += velocity * dt;
            if (body != null && !body.isTrigger && velocity.y <= 0 && Physics.Land(body, centerY)) velocity = Vector3.zero;
        }
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Collision(Collider collider) { this.collider = collider; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

        static List<Collider> Live() => Engine.Live().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled).ToList();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Live().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        /// <summary>
        /// Lifts a body whose center was above a static collider's top, and that now reaches below it,
        /// onto that top. True when it stands on one.
        /// </summary>
        internal static bool Land(Collider body, float centerY)
        {
            bool grounded = false;
            foreach (Collider s in Live())
            {
                if (s.isTrigger || s is CharacterController || s.gameObject == body.gameObject || s.GetComponent<Rigidbody>() != null) continue;
                Bounds b = body.bounds, t = s.bounds;
                if (b.min.x > t.max.x || b.max.x < t.min.x || b.min.z > t.max.z || b.max.z < t.min.z) continue;
                if (centerY < t.max.y - 1e-3f || b.min.y > t.max.y + 1e-3f) continue;
                body.transform.position += new Vector3(0, t.max.y - b.min.y, 0);
                grounded = true;
            }
            return grounded;
        }

        /// <summary>
        /// Enter and exit messages here need nothing but two overlapping enabled colliders on
        /// different objects. Unity sends them only when at least one side has a Rigidbody or
        /// CharacterController. No Stay message and no OnCollisionExit is ever sent.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody r in Engine.Live().SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) r.Integrate(Time.fixedDeltaTime);

            List<Collider> cs = Live();
            Bounds[] bs = cs.Select(c => c.bounds).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    if (cs[i].gameObject == cs[j].gameObject || !bs[i].Intersects(bs[j])) continue;
                    var pair = cs[i].id < cs[j].id ? (cs[i], cs[j]) : (cs[j], cs[i]);
                    now.Add(pair);
                    if (!pairs.Contains(pair)) entered.Add(pair);
                }
            List<(Collider, Collider)> exited = pairs.Where(p => !now.Contains(p)).ToList();
            pairs = now;
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendTo(a.gameObject, "OnTriggerEnter", b);
                    Engine.SendTo(b.gameObject, "OnTriggerEnter", a);
                }
                else
                {
                    Engine.SendTo(a.gameObject, "OnCollisionEnter", new Collision(b));
                    Engine.SendTo(b.gameObject, "OnCollisionEnter", new Collision(a));
                }
            }
            foreach (var (a, b) in exited)
                if (a && b && (a.isTrigger || b.isTrigger))
                {
                    Engine.SendTo(a.gameObject, "OnTriggerExit", b);
                    Engine.SendTo(b.gameObject, "OnTriggerExit", a);
                }
        }
    }

    public struct LayerMask
    {
        static string[] layers;
        /// <summary>Reads the layer names from the project's ProjectSettings/TagManager.asset.</summary>
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                List<string> lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")).Select(l => l.Trim()).ToList();
                layers = lines.Skip(lines.IndexOf("layers:") + 1).TakeWhile(l => l.StartsWith("-")).Select(l => l.Substring(1).Trim()).ToArray();
            }
            return Array.IndexOf(layers, layerName);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, radius = 0.5f;
        public bool isStopped;
        Vector3 target;
        bool hasDestination;
        public Vector3 destination { get => target; set { target = value; hasDestination = true; } }

        void Update()
        {
            if (hasDestination && !isStopped) transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}
