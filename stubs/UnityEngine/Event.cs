// Stand-in of the Unity engine: Event, the immediate-mode GUI event. The stand-in sends no input through the GUI, so
// every OnGUI call is a repaint: the current event is always of type Repaint.
namespace UnityEngine
{
    public sealed class Event
    {
        private static readonly Event s_Repaint = new Event(EventType.Repaint);

        private readonly EventType m_Type;

        private Event(EventType type) { m_Type = type; }

        public static Event current { get { return s_Repaint; } }

        public EventType type { get { return m_Type; } }
    }
}
