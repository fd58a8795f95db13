// Stand-in of the Unity engine: ScaleMode.
namespace UnityEngine
{
    public enum ScaleMode { StretchToFill }
}
