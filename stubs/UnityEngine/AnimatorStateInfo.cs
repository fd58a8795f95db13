// Stand-in of the Unity engine: AnimatorStateInfo, the state an Animator layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_FullPath;
        private readonly int m_Name;
        private readonly float m_NormalizedTime;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime)
        {
            m_FullPath = fullPathHash;
            m_Name = shortNameHash;
            m_NormalizedTime = normalizedTime;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public float normalizedTime { get { return m_NormalizedTime; } }

        // Matches the state's short name or its full path ("Layer.State").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }
    }
}
