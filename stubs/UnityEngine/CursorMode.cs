// Stand-in of the Unity engine: CursorMode.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0
    }
}
