// Stand-in of the Unity engine: AnimationState (the legacy animation state; the game only names the type).
namespace UnityEngine
{
    public sealed class AnimationState : TrackedReference
    {
    }
}
