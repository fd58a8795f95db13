// Stand-in of the Unity engine: NavMeshPath, the corners of a path.
namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public NavMeshPath() { }

        internal NavMeshPath(Vector3[] corners) { m_Corners = corners; }

        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
    }
}
