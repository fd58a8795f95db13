// Stand-in of the Unity engine: EventTrigger (the game only uses its TriggerEvent type).
using System;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }
    }
}
