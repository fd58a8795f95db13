// Stand-in of the Unity engine: AnimatorCullingMode.
namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0 }
}
