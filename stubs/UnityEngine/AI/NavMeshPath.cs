// Stand-in of the Unity engine: NavMeshPath, the corners of a path.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];
        private NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

        public NavMeshPath() { }

        internal NavMeshPath(Vector3[] corners, NavMeshPathStatus status)
        {
            m_Corners = corners;
            m_Status = status;
        }

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
        public NavMeshPathStatus status { get { return m_Status; } }
    }
}
