// Stand-in for Unity's navigation (UnityEngine.AI): a flat NavMesh at height 0 everywhere, and a
// NavMeshAgent that walks its object toward its destination at its speed, stopping at its
// stopping distance and turning toward its motion. Only the members the scripts call.
using System;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The point of the flat mesh under or over the source, if within the distance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0f, sourcePosition.z) };
            return Math.Abs(sourcePosition.y) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public float baseOffset;
        public bool isStopped;
        bool hasPath;
        Vector3 target;

        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }

        public Vector3 destination
        {
            get { return hasPath ? target : new Vector3(transform.position.x, 0f, transform.position.z); }
            set { SetDestination(value); }
        }

        public Vector3 nextPosition
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public bool SetDestination(Vector3 point)
        {
            if (!isOnNavMesh) return false;
            target = new Vector3(point.x, 0f, point.z);
            hasPath = true;
            return true;
        }

        internal void Step(float deltaTime)
        {
            if (!isOnNavMesh || isStopped || !hasPath) return;
            Vector3 offset = target - transform.position;
            offset.y = 0f;
            float distance = offset.magnitude;
            if (distance <= Math.Max(stoppingDistance - 0.04f, 0.01f)) return;
            // Braking ends a little inside the stopping distance, as the engine's agents do.
            float step = Math.Min(speed * deltaTime, distance - stoppingDistance + 0.05f);
            transform.position += offset.normalized * step;
            transform.rotation = Quaternion.LookRotation(offset);
        }
    }
}
