// Stand-in of the Unity engine: EventSystem. No input module: the host names the object the pointer is on and Deliver
// sends it the pointer events the way Unity's ExecuteEvents does.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Enabled = new List<EventSystem>();

        [System.NonSerialized] private GameObject m_CurrentSelected;
        [System.NonSerialized] private bool m_SelectionGuard;

        // The most recently enabled event system (destroyed ones are forgotten).
        public static EventSystem current
        {
            get
            {
                s_Enabled.RemoveAll(es => es == null);
                return s_Enabled.Count > 0 ? s_Enabled[s_Enabled.Count - 1] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_Enabled.Remove(this);
            s_Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            s_Enabled.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) return;
            if (ReferenceEquals(selected, m_CurrentSelected) || (selected == null && m_CurrentSelected == null)) return;
            m_SelectionGuard = true;
            GameObject previous = m_CurrentSelected;
            m_CurrentSelected = selected;
            if (previous != null) Execute<IDeselectHandler>(previous, h => h.OnDeselect(pointer));
            if (selected != null) Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            m_SelectionGuard = false;
        }

        // Stand-in only: delivers one pointer event ("enter", "down", "up", "click" or "exit") to the target. Enter and
        // exit go to the target's own handlers; down, up and click go, as in Unity, to the first object from the target
        // up its parents that handles them. Only enabled components of an active target receive events. Returns
        // whether any handler ran.
        public static bool Deliver(GameObject target, string pointerEvent)
        {
            if (target == null || !target.activeInHierarchy) return false;
            PointerEventData data = new PointerEventData(current)
            {
                position = Input.mousePosition,
                button = PointerEventData.InputButton.Left,
                pointerEnter = target,
                clickCount = 1,
            };
            switch (pointerEvent)
            {
                case "enter": return Execute<IPointerEnterHandler>(target, h => h.OnPointerEnter(data));
                case "exit": return Execute<IPointerExitHandler>(target, h => h.OnPointerExit(data));
                case "down":
                    data.pointerPress = ExecuteHierarchy<IPointerDownHandler>(target, h => h.OnPointerDown(data));
                    return data.pointerPress != null;
                case "up":
                    data.pointerPress = target;
                    return ExecuteHierarchy<IPointerUpHandler>(target, h => h.OnPointerUp(data)) != null;
                case "click":
                    data.pointerPress = target;
                    return ExecuteHierarchy<IPointerClickHandler>(target, h => h.OnPointerClick(data)) != null;
                default:
                    throw new System.ArgumentException("Unknown pointer event: " + pointerEvent, nameof(pointerEvent));
            }
        }

        private static bool Execute<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            bool ran = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                if (component == null || !(component is T handler)) continue;
                if (component is Behaviour behaviour && !behaviour.isActiveAndEnabled) continue;
                call(handler);
                ran = true;
            }
            return ran;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Execute(t.gameObject, call)) return t.gameObject;
            }
            return null;
        }
    }
}
