// Stand-in for UnityEngine.AI's NavMeshAgent, NavMesh, NavMeshHit and NavMeshPath (Unity engine, not available here).
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; internal set; }
    }

    public sealed class NavMeshPath
    {
        public NavMeshPath()
        {
            corners = new Vector3[0];
        }

        public Vector3[] corners { get; internal set; }
    }

    // No navigation data: the world is one open walkable plane, so every point is on the mesh and
    // every path is a straight line.
    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    // Walks straight to its destination at `speed` units a second (in Update), stopping
    // stoppingDistance short of it. Disabling the agent drops its destination and isStopped.
    public class NavMeshAgent : Behaviour
    {
        private bool m_HasDestination;
        private Vector3 m_Destination;

        public float speed { get; set; } = 3.5f;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public float angularSpeed { get; set; } = 120f;

        public float acceleration { get; set; } = 8f;

        public float stoppingDistance { get; set; }

        public Vector3 velocity { get; set; }

        public bool isStopped { get; set; }

        public bool isOnNavMesh
        {
            get { return isActiveAndEnabled; }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_HasDestination = true;
            return true;
        }

        // Nothing blocks the way: false, with the hit at the target.
        public bool Raycast(Vector3 targetPosition, out NavMeshHit hit)
        {
            hit = new NavMeshHit { position = targetPosition };
            return false;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new Vector3[] { transform.position, targetPosition };
            return true;
        }

        protected internal override void Update()
        {
            if (!m_HasDestination || isStopped)
            {
                return;
            }
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = Vector3.Distance(pos, m_Destination);
            if (dist <= stoppingDistance)
            {
                m_HasDestination = false;
                velocity = Vector3.zero;
                return;
            }
            float step = speed * Time.deltaTime;
            Vector3 next = Vector3.MoveTowards(pos, m_Destination, System.Math.Min(step, dist - stoppingDistance));
            velocity = to.normalized * speed;
            transform.position = next;
        }

        protected internal override void OnDisable()
        {
            m_HasDestination = false;
            isStopped = false;
            velocity = Vector3.zero;
        }
    }
}
