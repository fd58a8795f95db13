// Stand-in of the Unity engine: Coroutine, a running IEnumerator owned by a MonoBehaviour (run by Engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { None, NextFrame, Seconds, EndOfFrame, Coroutine, Async, Custom }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeTime;
        internal AsyncOperation m_Async;
        internal CustomYieldInstruction m_Custom;
        internal Coroutine m_NestedChild;
        internal List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
        }
    }
}
