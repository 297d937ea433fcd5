// Stand-in for the Unity engine's navigation (UnityEngine.AI): no navmesh is baked. SamplePosition answers the point
// itself; an agent walks straight to its destination over the ground (keeping its height) at its speed unless stopped.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
        public bool hit;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updatePosition = true;
        public bool updateRotation = true;
        [System.NonSerialized] Vector3? target;

        public Vector3 velocity { get; private set; }
        /// <summary>
        /// Here this only mirrors isActiveAndEnabled; Unity also needs the agent to be placed on a
        /// navmesh.
        /// </summary>
        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 destination { get => target ?? transform.position; set => SetDestination(value); }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
        public float remainingDistance => target.HasValue ? Flat(target.Value - transform.position).magnitude : 0f;

        public bool SetDestination(Vector3 position)
        {
            target = position;
            return true;
        }

        public bool Warp(Vector3 position)
        {
            transform.position = position;
            target = null;
            velocity = Vector3.zero;
            return true;
        }


        internal override void EngineTick()
        {
            velocity = Vector3.zero;
            if (isStopped || !target.HasValue || !updatePosition) return;
            Vector3 to = Flat(target.Value - transform.position);
            float distance = to.magnitude;
            if (distance <= Mathf.Max(stoppingDistance, 0.01f)) return;
            float step = Mathf.Min(speed * Time.deltaTime, distance);
            if (step <= 0) return;
            velocity = to / distance * speed;
            transform.position += to / distance * step;
            // Turns the agent at once to face its heading, unlike Unity, which turns it at the
            // agent's angularSpeed.
            if (updateRotation) transform.rotation = Quaternion.LookRotation(to);
        }
    }
}
