// Stand-in of the Unity engine: Plane.
namespace UnityEngine
{
    public struct Plane
    {
        private Vector3 m_Normal;

        /// <summary>
        /// Only the normal is kept here. Unity's Plane also stores a distance, set to minus the dot
        /// product of this normal and a.
        /// </summary>
        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            m_Normal = Vector3.Normalize(Vector3.Cross(b - a, c - a));
        }

        public Vector3 normal { get => m_Normal; set => m_Normal = value; }
    }
}
