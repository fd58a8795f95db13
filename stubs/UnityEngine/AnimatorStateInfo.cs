// Stand-in of the Unity engine: AnimatorStateInfo, the state an Animator layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int m_FullPath;
        private readonly int m_Name;
        private readonly float m_NormalizedTime;
        private readonly float m_Length;
        private readonly float m_Speed;
        private readonly bool m_Loop;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length, float speed, bool loop)
        {
            m_FullPath = fullPathHash;
            m_Name = shortNameHash;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_Loop = loop;
        }

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }

        // Matches the state's short name or its full path ("Layer.State").
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_Name;
        }
    }
}
