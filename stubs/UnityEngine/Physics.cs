// Stand-in for Unity: plain physics (colliders as axis-aligned boxes, no rendering) and NavMeshAgent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Vector3 center { get; set; }
        protected abstract Vector3 HalfSize { get; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }

        internal Vector3 Min => transform.position + transform.rotation * center - HalfSize;
        internal Vector3 Max => transform.position + transform.rotation * center + HalfSize;
        internal bool Live => enabled && gameObject.activeInHierarchy;

        internal bool Overlaps(Collider other) =>
            Min.x < other.Max.x && other.Min.x < Max.x && Min.y < other.Max.y && other.Min.y < Max.y && Min.z < other.Max.z && other.Min.z < Max.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
        protected override Vector3 HalfSize => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        protected override Vector3 HalfSize => new Vector3(radius, radius, radius);
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }
        protected override Vector3 HalfSize => new Vector3(radius, height / 2, radius);

        /// <summary>Moves; stands on the top of a solid collider it sinks into, stops at the side of any other,
        /// and reports each one it touches (a side hit with the horizontal part of the move).</summary>
        public void Move(Vector3 motion)
        {
            var start = transform.position;
            transform.position = start + motion;
            foreach (var other in Physics.Solids().Where(c => c != this).ToList().Where(Overlaps))
            {
                float sunk = other.Max.y - Min.y;
                var direction = motion.normalized;
                if (sunk > 0 && sunk <= Math.Max(0.3f, -motion.y + 0.01f))
                    transform.position += new Vector3(0, sunk, 0);
                else
                {
                    // Pushed back out along the shallower horizontal axis.
                    float x = other.Max.x - Min.x < Max.x - other.Min.x ? other.Max.x - Min.x : other.Min.x - Max.x;
                    float z = other.Max.z - Min.z < Max.z - other.Min.z ? other.Max.z - Min.z : other.Min.z - Max.z;
                    transform.position += Math.Abs(x) < Math.Abs(z) ? new Vector3(x, 0, 0) : new Vector3(0, 0, z);
                    direction = new Vector3(motion.x, 0, motion.z).normalized;
                }
                var hit = new ControllerColliderHit { collider = other, moveDirection = direction };
                foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, "OnControllerColliderHit", hit);
            }
            velocity = (transform.position - start) / Time.deltaTime;
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Force mode uses the frame's deltaTime; Unity applies forces per physics step with
            // fixedDeltaTime.
            if (!isKinematic) velocity += mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime / mass;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static IEnumerable<Collider> Solids() => Engine.Live<Collider>().Where(c => c.Live && !c.isTrigger);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            foreach (var c in Engine.Live<Collider>().Where(c => c.Live && ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                // UseGlobal skips triggers here; in Unity it follows Physics.queriesHitTriggers,
                // which is true by default.
                if (c.isTrigger && queryTriggerInteraction != QueryTriggerInteraction.Collide) continue;
                var (min, max) = (c.Min, c.Max);
                var nearest = new Vector3(Math.Clamp(position.x, min.x, max.x), Math.Clamp(position.y, min.y, max.y), Math.Clamp(position.z, min.z, max.z));
                if ((nearest - position).sqrMagnitude <= radius * radius) return true;
            }
            return false;
        }

        /// <summary>After each frame: agents and bodies move, then each new overlap with a trigger calls OnTriggerEnter on both sides.</summary>
        internal static void Step()
        {
            foreach (var agent in Engine.Live<AI.NavMeshAgent>().Where(a => a.enabled && a.gameObject.activeInHierarchy)) agent.Step();
            // Bodies keep their velocity without gravity and pass through colliders, unlike
            // Unity's Rigidbody with useGravity on.
            foreach (var body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic)) body.transform.position += body.velocity * Time.deltaTime;
            var colliders = Engine.Live<Collider>().Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, b) = (colliders[i], colliders[j]);
                    // Any pair with a trigger counts here; Unity needs a Rigidbody or
                    // CharacterController on one side and also sends OnTriggerExit and
                    // OnTriggerStay.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnTriggerEnter", b);
                foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnTriggerEnter", a);
            }
            touching = now;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        /// <summary>
        /// Speed starts at 0 here; Unity's agent defaults to 3.5.
        /// </summary>
        public float speed { get; set; }
        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public float remainingDistance => Vector3.Distance(transform.position, destination);
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        /// <summary>Straight toward the destination at speed, never past it.</summary>
        internal void Step()
        {
            var offset = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = offset.magnitude <= step ? destination : transform.position + offset.normalized * step;
        }
    }
}
