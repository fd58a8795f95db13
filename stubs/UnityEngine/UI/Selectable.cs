// Stand-in of the Unity engine: Selectable, with Unity's pointer and selection state machine. Colour tints and sprite
// swaps would only change what is drawn; the Animation transition sets the animator triggers as Unity does.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Sets isPointerInside, isPointerDown and hasSelection in the event handlers. From these flags
    /// it derives Pressed, Highlighted or Normal, or Disabled when the control is not interactable,
    /// and it drives only an Animator, resetting all four triggers before setting the one for the
    /// new state.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
        ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Unity also declares None (0) and SpriteSwap (2); only these two values exist here, with
        /// Unity's numbers.
        /// </summary>
        public enum Transition { ColorTint = 1, Animation = 3 }

        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        /// <summary>
        /// Only navigation.mode is read, in OnPointerDown; Unity's navigation lookups such as
        /// FindSelectableOnLeft are absent here.
        /// </summary>
        [SerializeField] private Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] private AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField] private bool m_Interactable = true;

        [System.NonSerialized] private SelectionState m_CurrentSelectionState;
        [System.NonSerialized] private bool isPointerInside;
        [System.NonSerialized] private bool isPointerDown;
        [System.NonSerialized] private bool hasSelection;

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public AnimationTriggers animationTriggers { get { return m_AnimationTriggers ??= new AnimationTriggers(); } set { m_AnimationTriggers = value; } }
        public Animator animator { get { return GetComponent<Animator>(); } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                InternalEvaluateAndTransitionToSelectionState();
            }
        }

        /// <summary>
        /// Unity also returns false while a parent CanvasGroup blocks interaction; here only the
        /// interactable flag counts.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_CurrentSelectionState = hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
            InternalEvaluateAndTransitionToSelectionState();
        }

        protected override void OnDisable()
        {
            InstantClearState();
            base.OnDisable();
        }

        protected virtual void InstantClearState()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            if (m_Transition == Transition.Animation) TriggerAnimation(animationTriggers.normalTrigger);
        }

        protected bool IsPressed() { return IsActive() && isPointerInside && isPointerDown; }

        protected bool IsHighlighted(BaseEventData eventData)
        {
            if (!IsActive() || IsPressed()) return false;
            bool selected = hasSelection;
            if (eventData is PointerEventData ped)
            {
                selected |= (isPointerDown && !isPointerInside && ped.pointerPress == gameObject)
                    || (!isPointerDown && isPointerInside && ped.pointerPress == gameObject)
                    || (!isPointerDown && isPointerInside && ped.pointerPress == null);
            }
            else
            {
                selected |= isPointerInside;
            }
            return selected;
        }

        protected void UpdateSelectionState(BaseEventData eventData)
        {
            if (IsPressed()) m_CurrentSelectionState = SelectionState.Pressed;
            else if (IsHighlighted(eventData)) m_CurrentSelectionState = SelectionState.Highlighted;
            else m_CurrentSelectionState = SelectionState.Normal;
        }

        private void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState();
        }

        private void InternalEvaluateAndTransitionToSelectionState()
        {
            SelectionState state = m_CurrentSelectionState;
            if (IsActive() && !IsInteractable()) state = SelectionState.Disabled;
            DoStateTransition(state);
        }

        protected virtual void DoStateTransition(SelectionState state)
        {
            if (!gameObject.activeInHierarchy || m_Transition != Transition.Animation) return;
            AnimationTriggers triggers = animationTriggers;
            switch (state)
            {
                case SelectionState.Normal: TriggerAnimation(triggers.normalTrigger); break;
                case SelectionState.Highlighted: TriggerAnimation(triggers.highlightedTrigger); break;
                case SelectionState.Pressed: TriggerAnimation(triggers.pressedTrigger); break;
                case SelectionState.Disabled: TriggerAnimation(triggers.disabledTrigger); break;
            }
        }

        private void TriggerAnimation(string trigger)
        {
            Animator anim = animator;
            if (m_Transition != Transition.Animation || anim == null || !anim.isActiveAndEnabled
                || anim.runtimeAnimatorController == null || string.IsNullOrEmpty(trigger))
                return;
            AnimationTriggers triggers = animationTriggers;
            anim.ResetTrigger(triggers.normalTrigger);
            anim.ResetTrigger(triggers.pressedTrigger);
            anim.ResetTrigger(triggers.highlightedTrigger);
            anim.ResetTrigger(triggers.disabledTrigger);
            anim.SetTrigger(trigger);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
            EvaluateAndTransitionToSelectionState(eventData);
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
            EvaluateAndTransitionToSelectionState(eventData);
        }
    }
}
