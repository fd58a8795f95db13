/*
 * Sets up a UI button whose visual state is driven by an Animator. Start adds or configures a
 * Button and an Animator, names the Button's animation triggers after the State values, and loads
 * the animator controller from Resources. When the animator enters a state,
 * MAUUIButtonTextWithButtonsFSM calls OnFocus, OnUnfocus, OnPressed or OnDisabled, which record
 * currentState, scale the object from the scale captured in Start, and raise the matching event.
 * Button clicks go through OnClick to onClick. AddOnClickListener wraps parameterless callbacks
 * and stores each wrapper so RemoveOnClickListener can find it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(MAUUITextWithButtons))]
public class MAUUIButtonTextWithButtons : MonoBehaviour 
{
	public enum State{
		Unfocus,
		Focus,
		Pressed,
		Disabled
	}

	/// <summary>
	/// Holds Unfocus, the first enum value, until one of the state methods runs.
	/// </summary>
	private State currentState;
	public State CurrentState { get { return currentState; } }

	public float animationTime = 0.1f;
	public float animationOverScale = 1.2f;
	public float animationPressedScale = 1.1f;

	public bool m_forcedFocusable = false; // Flag para forzar el foco aún estando desactivado

	RectTransform rectTransform;
	public RectTransform RectTransform { get { return rectTransform; } }
	/// <summary>
	/// Both properties return the same cached field, which stays null until Start runs.
	/// </summary>
	public RectTransform RectTransformDynamic { get { return rectTransform; } }

	RectTransform rectTransformOverGO;
	RectTransform rectTransformButtonRaycastGO;
	Button button;
	Animator animator;

	Vector3 initialScale;

	private MAUUITextWithButtons text;
	private string animatorController = "MAUUIButtonTextWithButtonsController";

	public EventTrigger.TriggerEvent onClick;
	public EventTrigger.TriggerEvent onFocus;
	public EventTrigger.TriggerEvent onUnfocus;
	public EventTrigger.TriggerEvent onPressed;

	/// <summary>
	/// Each wrapper lambda is a new delegate, and RemoveListener needs the same instance that was
	/// added, so the callback is mapped to its wrapper here.
	/// </summary>
	private Dictionary<UnityEngine.Events.UnityAction, UnityEngine.Events.UnityAction<BaseEventData>> clickListeners =
		new Dictionary<UnityEngine.Events.UnityAction, UnityEngine.Events.UnityAction<BaseEventData>>();

	void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		// This is the base for every later scale target: with a scale of (1,1,1) and
		// animationOverScale 1.2, OnFocus targets (1.2,1.2,1).
		initialScale = rectTransform.localScale;
		// Se inicializa el MAUUIFocusable
		if (GetComponent<MAUUIFocusable>() == null)
		{
			this.gameObject.AddComponent<MAUUIFocusable>();
		}
		// The flag is copied only here, so later changes to m_forcedFocusable are not passed on.
		GetComponent<MAUUIFocusable>().m_force = m_forcedFocusable;

		button = GetComponent<Button>();
		if (button == null){
			button = gameObject.AddComponent<Button>();
		}

		// Asignar la accesibilidad del elemento de la interfaz a la vista del jugador
		button.interactable = true;
		Selectable.Transition transition = Selectable.Transition.Animation;
		button.transition = transition;
		// The trigger names are the enum names, so the Button's transitions fire Animator triggers
		// that match the State values.
		button.animationTriggers.normalTrigger = MAUUIButtonTextWithButtons.State.Unfocus.ToString();
		button.animationTriggers.highlightedTrigger = MAUUIButtonTextWithButtons.State.Focus.ToString();
		button.animationTriggers.pressedTrigger = MAUUIButtonTextWithButtons.State.Pressed.ToString();
		button.animationTriggers.disabledTrigger = MAUUIButtonTextWithButtons.State.Disabled.ToString();
		Navigation nav = new Navigation();
		// Mode None turns off automatic selection movement between Selectables for this button.
		nav.mode = Navigation.Mode.None;
		button.navigation = nav;

		animator = GetComponent<Animator>();
		if (animator == null){
			animator = this.gameObject.AddComponent<Animator>();
		}
		// Loads "UI/MAUUIButtonTextWithButtonsController" from a Resources folder.
		animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("UI/" + animatorController);
		animator.avatar = null;
		animator.applyRootMotion = false;
		animator.updateMode = AnimatorUpdateMode.Normal;
		animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

		if(isActiveAndEnabled)
			TweenScale.Begin (gameObject, 0f, initialScale);

		// Routing the click through OnClick applies its isActiveAndEnabled check.
		button.onClick.AddListener(() => {
			OnClick();
		});
	}

	void OnDestroy()
	{
		// This also drops the wrappers added by AddOnClickListener, but clickListeners itself
		// keeps its entries.
		onClick.RemoveAllListeners();
		if (button != null){
			button.onClick.RemoveAllListeners();
		}
	}

	public void OnClick()
	{
		if(!isActiveAndEnabled)
			return;

		Debug.Log ("[MAUUIButtonTextWithButtons] Click sobre boton: " + name);
		if(onClick != null){
			// Listeners receive null as their event data.
			onClick.Invoke(null);
		}
	}

	public void OnFocus()
	{
		if(!isActiveAndEnabled)
			return;

		Debug.Log ("[MAUUIButtonTextWithButtons] OnFocus " + name);
		currentState = MAUUIButtonTextWithButtons.State.Focus;

		// Only x and y are enlarged. The z scale stays at its initial value.
		TweenScale.Begin (gameObject, animationTime, new Vector3(initialScale.x * animationOverScale, initialScale.y * animationOverScale, initialScale.z));

		if(onFocus != null){
			onFocus.Invoke(null);
		}
	}

	public void OnUnfocus()
	{
		if(!isActiveAndEnabled)
			return;

		Debug.Log ("[MAUUIButtonTextWithButtons] OnUnfocus " + name);
		currentState = MAUUIButtonTextWithButtons.State.Unfocus;

		TweenScale.Begin (gameObject, animationTime, initialScale);

		if(onUnfocus != null){
			onUnfocus.Invoke(null);
		}
	}
	
	public void OnPressed()
	{
		if(!isActiveAndEnabled)
			return;

		Debug.Log ("[MAUUIButtonTextWithButtons] OnPressed " + name);
		// No TweenScale is started here, so the scale set by the previous state is left as it is.
		currentState = MAUUIButtonTextWithButtons.State.Pressed;

		if(onPressed != null){
			onPressed.Invoke(null);
		}
	}

	public void OnDisabled()
	{
		if(!isActiveAndEnabled)
			return;

		Debug.Log ("[MAUUIButtonTextWithButtons] OnDisabled " + name);
		currentState = MAUUIButtonTextWithButtons.State.Disabled;

		// Unlike the other state methods, this raises no event.
		TweenScale.Begin (gameObject, animationTime, initialScale);
	}

	public void AddOnClickListener(UnityEngine.Events.UnityAction callback)
	{
		UnityEngine.Events.UnityAction<BaseEventData> listener = (eventData) => {
			callback();
		};
		// Adding the same callback again overwrites its stored wrapper, so RemoveOnClickListener
		// can remove only the latest one.
		if (callback != null)
			clickListeners[callback] = listener;
		onClick.AddListener (listener);
	}

	public void RemoveOnClickListener(UnityEngine.Events.UnityAction callback)
	{
		UnityEngine.Events.UnityAction<BaseEventData> listener;
		// A null or unknown callback is ignored.
		if (callback != null && clickListeners.TryGetValue(callback, out listener))
		{
			onClick.RemoveListener (listener);
			clickListeners.Remove(callback);
		}
	}
}
