// Stands in for the Unity engine's physics: colliders as axis-aligned boxes (rotation ignored),
// raycasts, sphere overlaps, the CharacterController's Move and a Rigidbody that only keeps its
// state. Not Unity: no rigid-body dynamics are solved. Trigger messages are sent by EngineHost.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        protected abstract Bounds LocalBox();

        /// <summary>The world box: position, center and size scaled by the object's scale.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox();
                Vector3 s = transform.lossyScale;
                Vector3 size = Vector3.Scale(local.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.position + Vector3.Scale(local.center, s), size);
            }
        }

        internal bool Live => enabled && Alive && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override Bounds LocalBox() => new Bounds(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// The capsule always stands along y here. Unity's CapsuleCollider also has a direction
        /// setting that can lay it along x or z, and this stub lacks it.
        /// </summary>
        protected override Bounds LocalBox() => new Bounds(center, new Vector3(radius * 2, height, radius * 2));
    }

    public class CharacterController : CapsuleCollider
    {
        public CharacterController() { center = Vector3.zero; radius = 0.5f; height = 2f; }
        public bool isGrounded { get; private set; }

        /// <summary>
        /// Moves by motion. Where the bottom ends below the top of a solid collider beneath it
        /// (a top within the lower half of the controller), it stands on that top and is grounded.
        /// Nothing blocks it sideways.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
            Bounds me = bounds;
            float bottom = me.min.y, reach = Math.Max(me.size.y / 2, 1e-4f);
            float? ground = null;
            foreach (var c in EngineHost.Colliders.Where(c => c.Live && !c.isTrigger && !c.transform.IsChildOf(transform)))
            {
                Bounds b = c.bounds;
                bool under = me.min.x < b.max.x && b.min.x < me.max.x && me.min.z < b.max.z && b.min.z < me.max.z;
                if (under && b.max.y >= bottom - 1e-4f && b.max.y <= bottom + reach && (ground == null || b.max.y > ground))
                    ground = b.max.y;
            }
            isGrounded = ground != null;
            if (ground is float top && top > bottom) transform.position += new Vector3(0, top - bottom, 0);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        // The nearest collider the ray enters within maxDistance; one that holds the origin is never hit.
        static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hit = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            foreach (var c in EngineHost.Colliders)
            {
                // UseGlobal is treated as Collide, so triggers are hit. In Unity, UseGlobal
                // follows Physics.queriesHitTriggers, which is true by default; this stub has no
                // such setting.
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                Bounds b = c.bounds;
                if (b.Contains(origin) || !b.IntersectRay(origin, dir, out float distance, out Vector3 normal) || distance > best) continue;
                best = distance;
                hit = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
            EngineHost.Colliders.Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0
                && Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius).ToArray();
    }
}
