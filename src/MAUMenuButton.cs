/*
 * Turns a GameObject into an animated menu button. Initialize finds or adds a Button, an Animator
 * and an MAUUIFocusable, names the Button's animation triggers after the MAUMenuElement.State
 * values and loads the animator controller from Resources, so Unity's pointer handling fires those
 * triggers. When the controller's states carry MAUMenuButtonFSM, entering a state calls OnFocus,
 * OnUnfocus, OnPressed or OnDisabled here. Each of these records currentState, runs a virtual
 * Effect method that subclasses extend with their own tweens, and invokes the matching public
 * event. Clicks go through OnClick to the onClick event and then to an MAUMenuButtonGroup, if one
 * registered itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Base menu button: wires a Unity Button and Animator so that animator state changes drive
/// OnFocus, OnUnfocus, OnPressed and OnDisabled through CALVETIAMenuButtonFSM.
/// </summary>
public class MAUMenuButton : MAUMenuElement
{
    #region Properties

    /// <summary>
    /// Only the On* state methods change this, and they return early while the object is inactive
    /// or disabled. It can therefore lag behind button.interactable until the next OnShow on an
    /// active object.
    /// </summary>
    private MAUMenuElement.State currentState;
    public MAUMenuElement.State CurrentState { get { return currentState; } }
    private string animatorController = "CALVETIAMenuButtonController";

    public EventTrigger.TriggerEvent onClick;
    public EventTrigger.TriggerEvent onFocus;
    public EventTrigger.TriggerEvent onUnfocus;
    public EventTrigger.TriggerEvent onPressed;

    private RectTransform rectTransform;
    /// <summary>
    /// Virtual so a subclass can report a different rectangle; MAUMenuButtonImage returns its
    /// raycast zone when it has one.
    /// </summary>
    public virtual RectTransform FinalRectTransform { get { return rectTransform; } }
    public RectTransform RectTransform { get { return rectTransform; } }
    private Button button;
    private Animator animator;
    /// <summary>
    /// Captured in Initialize before any tween runs, and the scale that every unfocus and disable
    /// tween returns to.
    /// </summary>
    protected Vector3 initialScale;
    private MAUMenuButtonGroup buttonGroup;

    public float animationTime = 0.1f;
    public float animationOverScale = 1.0f;
    public float animationPressedScale = 0.9f;

    private bool interactable = true;
   
    public bool isCheckBox;

    public MAUMenuCheckBox checkBox;

    private MAUUIFocusable focusable;

    /// <summary>
    /// Maps each parameterless callback to the wrapper actually added to onClick.
    /// RemoveOnClickListener needs this because a new wrapper delegate is built on each add.
    /// </summary>
    private Dictionary<UnityEngine.Events.UnityAction, UnityEngine.Events.UnityAction<BaseEventData>> onClickListeners = new Dictionary<UnityEngine.Events.UnityAction, UnityEngine.Events.UnityAction<BaseEventData>>();
    
    /// <summary>
    /// Reads the recorded state rather than the Button. Setting it refreshes through OnShow, so the
    /// button moves at once to Unfocus or Disabled.
    /// </summary>
    public bool ButtonEnabled
    {
        get { return currentState != MAUMenuElement.State.Disabled; }

        set
        {
            this.button.interactable = value;

            OnShow();
        }
    }

    /// <summary>
    /// Unlike ButtonEnabled, this also keeps its own flag, which MAUMenuButtonImage reads to choose
    /// how a disabled button looks.
    /// </summary>
    public bool Interactable
    {
        get { return interactable; }

        set
        {
            interactable = value;

            this.button.interactable = interactable;

            OnShow();
        }
    }

    #endregion

    #region Construction

    /// <summary>
    /// The body runs only while Initialized is false, but initialized is set only when the exact
    /// type is MAUMenuButton. A subclass can therefore call this first and still find Initialized
    /// false for its own setup, which must then set the flag itself.
    /// </summary>
    public override void Initialize()
    {
        if (!Initialized)
        {
            this.rectTransform = GetComponent<RectTransform>();
            this.initialScale = this.rectTransform.localScale;

            // COMPONENTS

            this.focusable = GetComponent<MAUUIFocusable>();
            if (this.focusable == null)
            {
                this.focusable = gameObject.AddComponent<MAUUIFocusable>();
            }

            this.button = GetComponent<Button>();
            if (this.button == null)
            {
                this.button = gameObject.AddComponent<Button>();
            }

            this.button.interactable = true;
            this.button.transition = Selectable.Transition.Animation;
            // The trigger names are the State enum names, the same values MAUMenuButtonFSM
            // switches on, which ties the Button's transitions to the state callbacks.
            this.button.animationTriggers.normalTrigger = MAUMenuElement.State.Unfocus.ToString();
            this.button.animationTriggers.highlightedTrigger = MAUMenuElement.State.Focus.ToString();
            this.button.animationTriggers.pressedTrigger = MAUMenuElement.State.Pressed.ToString();
            this.button.animationTriggers.disabledTrigger = MAUMenuElement.State.Disabled.ToString();

            // Mode None keeps the EventSystem from moving selection between buttons with keys or a
            // gamepad.
            Navigation nav = new Navigation();
            nav.mode = Navigation.Mode.None;
            this.button.navigation = nav;
     
            this.animator = GetComponent<Animator>();
            if (this.animator == null)
            {
                this.animator = gameObject.AddComponent<Animator>();
            }

            this.animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("UI/"+ this.animatorController);
            this.animator.avatar = null;
            this.animator.applyRootMotion = false;
            this.animator.updateMode = AnimatorUpdateMode.Normal;
            this.animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

            // The lambda calls the virtual OnClick, so subclass overrides run on each Unity click.
            this.button.onClick.AddListener(delegate () { this.OnClick(); } );

            if (this.GetType() == typeof(MAUMenuButton))
            {
                initialized = true;
            }

            // The check box comes from a Resources prefab, is created without a parent here, and
            // is bound back to this button through SetParentButton.
            if (isCheckBox)
            {
                GameObject aux = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("UI/Menu/CheckBox"));
                this.checkBox = aux.GetComponent<MAUMenuCheckBox>();
                this.checkBox.Initialize();
                this.checkBox.SetParentButton(this);
            }
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Clears the listeners added through AddOnClickListener and the one added to the Unity
        // Button in Initialize.
        onClick.RemoveAllListeners();

        if(button != null)
        {
            button.onClick.RemoveAllListeners();
        }
    }


    public virtual void UpdateButtonLanguage(MAULanguage? language = null)
    {
    }

    /// <summary>
    /// Resets the visuals to the resting state: Unfocus when the Button is interactable, otherwise
    /// Disabled.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        if (this.button.interactable)
        {
            OnUnfocus();
        }
        else
        {
            OnDisabled();
        }
    }

    #endregion

    #region Public Methods

    public virtual void OnClick()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        Debug.Log("[CALVETIAMenuButton] Click sobre boton: " + this.name);

        
        EffectOnClick();


        // The event receives null as its BaseEventData, so listeners cannot rely on it.
        if (onClick != null)
        {
            this.onClick.Invoke(null);
        }

        // Tells the group to move its check icon to this button, which the group looks up by Name.
        if(this.buttonGroup != null)
        {
            this.buttonGroup.SetSelected(Name);
        }
    }

    public virtual void OnFocus()
    {
        // Touch input has no hover, so focus is ignored entirely in that mode, leaving state,
        // effects and onFocus untouched.
        if (!isActiveAndEnabled || MAUWorld.Instance.InputMode == MAUInputMode.Touch)
        {
            return;
        }

        Debug.Log("[CALVETIAMenuButton] OnFocus " + this.name);

        this.currentState = MAUMenuElement.State.Focus;

        if (!this.focusable.enabled)
        {
            this.focusable.enabled = true;
        }

        EffectOnFocus();

        if(this.isCheckBox)
        {
            this.checkBox.EnabledCheckbox = true;
        }

        if (onFocus != null)
        {
            this.onFocus.Invoke(null);
        }
    }

    public virtual void OnUnfocus()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        Debug.Log("[CALVETIAMenuButton] OnUnfocus " + this.name);

        this.currentState = MAUMenuElement.State.Unfocus;

        EffectOnUnfocus();

        if (!focusable.enabled)
        {
            this.focusable.enabled = true;
        }

        if(this.isCheckBox)
        {
            this.checkBox.EnabledCheckbox = true;
        }

        if (onUnfocus != null)
        {
            this.onUnfocus.Invoke(null);
        }
    }

    public virtual void OnPressed()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        Debug.Log("[CALVETIAMenuButton] OnPressed " + this.name);

        this.currentState = MAUMenuElement.State.Pressed;
        EffectOnPressed();

        if (!focusable.enabled)
        {
            this.focusable.enabled = true;
        }
        
        if (this.isCheckBox)
        {
            this.checkBox.EnabledCheckbox = true;
        }

        if (this.onPressed != null)
        {
            this.onPressed.Invoke(null);
        }
    }

    public virtual void OnDisabled()
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        Debug.Log("[CALVETIAMenuButton] OnDisabled " + this.name);

        this.currentState = MAUMenuElement.State.Disabled;

        // Disabled is the only state that switches the focusable off; every other state switches
        // it back on.
        this.focusable.enabled = false;

        if (this.isCheckBox)
        {
            this.checkBox.EnabledCheckbox = false;
        }

        EffectOnDisabled();
    }
    
    public virtual void EffectOnClick()
    {
    }

    public virtual void EffectOnFocus()
    {
        // Z keeps the initial scale, so only X and Y scale up, by animationOverScale (1.0, no change,
        // by default).
        TweenScale.Begin(this.gameObject, this.animationTime, new Vector3(this.initialScale.x * this.animationOverScale, this.initialScale.y * this.animationOverScale, this.initialScale.z));
    }

    public virtual void EffectOnUnfocus()
    {
        TweenScale.Begin(this.gameObject, this.animationTime, this.initialScale);
    }

    public virtual void EffectOnPressed()
    {
        // This runs only in touch mode. The X and Y targets are animationPressedScale itself, not
        // a multiple of initialScale, so with the 0.9 default an initial scale of (2, 2, 1) tweens
        // to (0.9, 0.9, 1).
        if(MAUWorld.Instance.InputMode == MAUInputMode.Touch)
        {
            TweenScale.Begin(this.gameObject, this.animationTime, new Vector3(this.animationPressedScale, this.animationPressedScale, this.initialScale.z));
        }
    }

    public virtual void EffectOnDisabled()
    {
        TweenScale.Begin(gameObject, this.animationTime, this.initialScale);
    }

    #endregion

    #region Setters

    /// <summary>
    /// Adding the same callback twice puts two wrappers on onClick but keeps only the newer one in
    /// the map, so one RemoveOnClickListener call removes just that one.
    /// </summary>
    public void AddOnClickListener(UnityEngine.Events.UnityAction callback)
    {
        UnityEngine.Events.UnityAction<BaseEventData> listener = delegate (BaseEventData eventData)
            {
                callback();
            };

        if (callback != null)
        {
            this.onClickListeners[callback] = listener;
        }

        this.onClick.AddListener(listener);
    }

    public void RemoveOnClickListener(UnityEngine.Events.UnityAction callback)
    {
        UnityEngine.Events.UnityAction<BaseEventData> listener;

        // Callbacks that were never added, or were already removed, are ignored.
        if (callback != null && this.onClickListeners.TryGetValue(callback, out listener))
        {
            this.onClickListeners.Remove(callback);
            this.onClick.RemoveListener(listener);
        }
    }

    public void SetButtonGroup(MAUMenuButtonGroup group)
    {
        this.buttonGroup = group;
    }

    #endregion
}
