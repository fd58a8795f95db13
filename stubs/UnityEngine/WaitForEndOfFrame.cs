// Stand-in of the Unity engine: WaitForEndOfFrame, resumes the coroutine at the end of the frame.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
