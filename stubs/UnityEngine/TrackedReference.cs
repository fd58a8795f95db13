// Stand-in of the Unity engine: TrackedReference, the base of AnimationState.
namespace UnityEngine
{
    public class TrackedReference
    {
        protected TrackedReference() { }
    }
}
