// Stand-in for Unity's navigation (NavMeshAgent, NavMeshObstacle, NavMesh), written for this project: the whole floor
// is walkable and an agent walks straight at its speed.
using UnityEngine;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public Vector3 velocity;
        bool hasPath;

        public bool isOnNavMesh => isActiveAndEnabled;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0f;

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            destination = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            Vector3 toGo = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (!hasPath || step <= 0f) return;
            if (toGo.magnitude <= step)
            {
                transform.position = destination;
                velocity = Vector3.zero;
                hasPath = false;
                return;
            }
            velocity = toGo.normalized * speed;
            transform.rotation = Quaternion.LookRotation(new Vector3(toGo.x, 0f, toGo.z));
            transform.position += toGo.normalized * step;
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public static class NavMesh
    {
        /// <summary>
        /// Always succeeds with a straight two-corner path and ignores areaMask, whereas Unity's
        /// search over the baked NavMesh returns false when no path exists.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}
