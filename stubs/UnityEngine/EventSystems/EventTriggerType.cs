// Stand-in of the Unity engine: EventTriggerType (the pointer and selection events the stand-in delivers).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4,
        Select = 9,
        Deselect = 11,
    }
}
