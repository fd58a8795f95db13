// Stand-in of the Unity engine: NavMeshAgent. SetDestination makes a straight path; each update the agent moves along
// it at its speed (no acceleration) until it is within stoppingDistance of the destination, moving the transform when
// updatePosition is set and turning it to face the way it moves when updateRotation is set.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private const float k_Arrived = 1e-4f;

        [SerializeField] private float m_Speed = 3.5f;
        [SerializeField] private float m_StoppingDistance;
        [SerializeField] private float m_Height = 2f;

        [System.NonSerialized] private bool m_UpdatePositionSet, m_UpdatePosition;
        [System.NonSerialized] private bool m_UpdateRotationSet, m_UpdateRotation;
        [System.NonSerialized] private bool m_HasPath;
        [System.NonSerialized] private Vector3 m_Destination;
        [System.NonSerialized] private bool m_PositionKnown;
        [System.NonSerialized] private Vector3 m_Position;
        [System.NonSerialized] private Vector3 m_Velocity;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }

        // Both default to true (the runtime flags are not serialized in Unity either). Turning updatePosition back on
        // moves the transform to the agent's position, as in Unity.
        public bool updatePosition
        {
            get { return !m_UpdatePositionSet || m_UpdatePosition; }
            set
            {
                bool was = updatePosition;
                m_UpdatePositionSet = true;
                m_UpdatePosition = value;
                if (value && !was && m_PositionKnown) transform.position = m_Position;
            }
        }

        public bool updateRotation
        {
            get { return !m_UpdateRotationSet || m_UpdateRotation; }
            set { m_UpdateRotationSet = true; m_UpdateRotation = value; }
        }

        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_HasPath; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 velocity { get { return m_Velocity; } }
        public Vector3 pathEndPosition { get { return m_HasPath ? m_Destination : nextPosition; } }

        // The agent's own position; the transform follows it when updatePosition is set.
        public Vector3 nextPosition
        {
            get
            {
                if (!m_PositionKnown || updatePosition) { m_Position = transform.position; m_PositionKnown = true; }
                return m_Position;
            }
        }

        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(nextPosition, m_Destination) : 0f; } }

        public NavMeshPath path
        {
            get
            {
                if (!m_HasPath) return new NavMeshPath();
                return new NavMeshPath(new[] { nextPosition, m_Destination });
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
            m_Velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            m_Position = newPosition;
            m_PositionKnown = true;
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            base.EngineUpdate(deltaTime);
            Vector3 position = nextPosition;
            m_Velocity = Vector3.zero;
            if (!m_HasPath || deltaTime <= 0f) return;
            Vector3 toTarget = m_Destination - position;
            float distance = toTarget.magnitude;
            // It comes to rest just inside the stopping radius, so remainingDistance <= stoppingDistance holds.
            float step = System.Math.Min(m_Speed * deltaTime, distance - m_StoppingDistance * 0.999f);
            if (step <= k_Arrived) return;
            Vector3 direction = toTarget / distance;
            // The last step lands exactly on the destination (no rounding left over).
            m_Position = distance - step <= k_Arrived ? m_Destination : position + direction * step;
            m_Velocity = direction * (step / deltaTime);
            if (updatePosition) transform.position = m_Position;
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
