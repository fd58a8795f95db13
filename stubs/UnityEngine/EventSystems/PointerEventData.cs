// Stand-in of the Unity engine: PointerEventData.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// InputButton here has only Left, while Unity's also has Right and Middle.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public bool dragging { get; set; }
        public int clickCount { get; set; }
        public InputButton button { get; set; }
    }
}
