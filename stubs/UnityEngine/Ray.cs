// Stand-in of the Unity engine: Ray.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Ray, this stub has no constructor.
    /// </summary>
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        public Vector3 origin { get => m_Origin; set => m_Origin = value; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
    }
}
