// Stand-in of the Unity engine: GUILayoutOption.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }
}
