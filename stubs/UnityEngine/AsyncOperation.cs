// Stand-in of the Unity engine: AsyncOperation, done when the engine has carried it out (at the next frame).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        [NonSerialized] internal bool m_IsDone;

        public bool isDone => m_IsDone;
    }
}
