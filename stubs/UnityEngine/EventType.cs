// Stand-in of the Unity engine: EventType (of the immediate-mode GUI).
namespace UnityEngine
{
    public enum EventType { Repaint = 7 }
}
