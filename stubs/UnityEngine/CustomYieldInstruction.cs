// Stand-in of the Unity engine: CustomYieldInstruction, keeps a coroutine waiting while keepWaiting is true.
using System.Collections;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
}
