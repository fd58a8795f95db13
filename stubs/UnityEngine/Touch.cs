// Stand-in of the Unity engine: Touch, one finger on the screen as the host reports it through Input.SetTouches.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public int tapCount { get; set; }
    }
}
