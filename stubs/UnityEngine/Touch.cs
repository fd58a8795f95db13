// Stand-in of the Unity engine: Touch, one finger on the screen as the host reports it through Input.SetTouches.
namespace UnityEngine
{
    public struct Touch
    {
    }
}
