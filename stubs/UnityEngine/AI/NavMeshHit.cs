// Stand-in of the Unity engine: NavMeshHit.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        private Vector3 m_Position;
        private float m_Distance;
        private int m_Mask;
        private bool m_Hit;

        internal NavMeshHit(Vector3 position, float distance, int mask, bool hit)
        {
            m_Position = position;
            m_Distance = distance;
            m_Mask = mask;
            m_Hit = hit;
        }

        public Vector3 position { get { return m_Position; } set { m_Position = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        public int mask { get { return m_Mask; } set { m_Mask = value; } }
        public bool hit { get { return m_Hit; } set { m_Hit = value; } }
    }
}
