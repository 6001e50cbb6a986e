// Stands in for the Unity engine's navigation: a NavMeshAgent that walks straight to its
// destination, and a NavMesh made of the tops of the colliders a scene marks walkable
// (EngineHost.BakeNavMesh). Not Unity: no paths around obstacles are searched.
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The nearest point within maxDistance on the walkable tops, if any.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (var c in EngineHost.Walkable.Where(c => c.Live))
            {
                Bounds b = c.bounds;
                Vector3 p = new Vector3(Mathf.Clamp(sourcePosition.x, b.min.x, b.max.x), b.max.y, Mathf.Clamp(sourcePosition.z, b.min.z, b.max.z));
                float d = Vector3.Distance(p, sourcePosition);
                if (d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new NavMeshHit { position = p, distance = d, hit = true };
                }
            }
            return hit.hit;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updateRotation = true;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        /// <summary>Heads for the point of the NavMesh nearest to target (target itself when none is baked).</summary>
        public bool SetDestination(Vector3 target)
        {
            destination = NavMesh.SamplePosition(target, out NavMeshHit hit, 100f, NavMesh.AllAreas) ? hit.position : target;
            hasPath = true;
            return true;
        }

        public void ResetPath() => hasPath = false;

        internal void Step(float dt)
        {
            if (!enabled || !gameObject.activeInHierarchy || !hasPath || isStopped)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 to = destination - transform.position;
            Vector3 flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * dt);
            velocity = to.normalized * speed;
            if (Vector3.Distance(transform.position, destination) <= Mathf.Max(stoppingDistance, 1e-4f))
            {
                hasPath = false;
                velocity = Vector3.zero;
            }
        }
    }
}
