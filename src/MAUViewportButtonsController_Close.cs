/*
 * Gamepad-only "Close" prompt that sits just under the active 3D viewport. Messaging events show
 * or hide it: viewport open, dialog start and end, input lock, input mode change, and LT/RT press
 * and release. The state field follows it through Hidden, Showing, Visible and Hidding, driven by
 * position tweens on its first child. Show picks a viewport, waits a frame and runs a list of
 * checks before sliding the prompt in. Hide slides it out and, when asked to force, hides the
 * viewport itself once the slide ends. While the viewport animates, Update keeps the prompt
 * aligned to it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MAUViewportButtonsController_Close : MonoBehaviour {

    #region VARIABLES

    /// <summary>
    /// Overwritten in Start with this object's own RectTransform.
    /// </summary>
    public RectTransform rect;
    /// <summary>
    /// Viewport the prompt follows; null when none is chosen, and set back to null after a forced
    /// close.
    /// </summary>
    MAUIViewport viewport;

    /// <summary>
    /// Read and reset by OnHideAnimEnd; while true, Show(bool) refuses to show the prompt.
    /// </summary>
    bool m_forceCloseViewport;                  // Indica si se cierra o no el Viewport cuando se cierra el botón
    /// <summary>
    /// Passed to the viewport's hide animation on a forced close, then reset to true.
    /// </summary>
    bool m_animateCloseViewport = true;
    MAUUITextWithButtons textWithButton;

    public AnimationCurve m_animInCurve;
    public AnimationCurve m_animOutCurve;
    /// <summary>
    /// Delay used only when Show is called with delay true.
    /// </summary>
    public float delayBeforeShow = 0.15f;
    public float aniShowTime = 0.15f;
    public float aniHideTime = 0.15f;

    /// <summary>
    /// Current phase of the prompt; Hide branches on it, and OnDialogBegins acts only when it is
    /// Visible.
    /// </summary>
    UIElementState state = UIElementState.Hidden;

    #endregion

    #region PROPERTIES

    public MAUIViewport Viewport { get { return viewport; } }

    #endregion

    #region METHODS

    void Start() {
        rect = GetComponent<RectTransform>();

        // Each listener added here is removed in OnDestroy with the same event and handler.
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnOpenViewport);
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.AddListener(GameEvent.LockInputChange, OnLockInputChange);
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChanged);
        MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);
        MAUMessaging.AddListener(GameEvent.DialogStarts, OnDialogBegins);

        // The first child holds the text and is the object the show and hide tweens move.
        textWithButton = transform.GetChild(0).GetComponent<MAUUITextWithButtons>();
    }

    void OnDestroy() {
        MAUMessaging.RemoveListener(GameEvent.ViewportOpenAnimationEnds, OnOpenViewport);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.RemoveListener(GameEvent.LockInputChange, OnLockInputChange);
        MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChanged);
        MAUMessaging.RemoveListener(GameEvent.DialogEnds, OnDialogEnds);
        MAUMessaging.RemoveListener(GameEvent.DialogStarts, OnDialogBegins);
    }
    /// <summary>
    /// Repositions every frame only while the viewport is opening or closing, because its frame
    /// moves during that time.
    /// </summary>
    void Update() {
        if(viewport != null && (viewport.State == UIElementState.Showing || viewport.State == UIElementState.Hidding))
            Reposition();
    }

    /// <summary>
    /// During a conversation the prompt follows the main character's viewport instead of the
    /// current one. Showing is deferred by one frame.
    /// </summary>
    public void Show() {
        if(!MAUDialogManager.Instance.IsShowingConversation)
            viewport = MAUViewportManager.Instance.CurrentViewport;
        else
            viewport = MAUViewportManager.Instance.MainCharacterViewport;

        StartCoroutine(ShowWaitingOneFrameToDetectDialogs());
    }
    /// <summary>
    /// Does nothing outside gamepad mode. It also bails out when any blocking condition holds, such
    /// as locked input, an active dialog, a focused item, a hidden or hiding viewport, or a pending
    /// forced close.
    /// </summary>
    void Show(bool delay) {
        if(MAUWorld.Instance.InputMode == MAUInputMode.GamePad) {
            if(viewport == null || MAUViewportManager.Instance.CurrentViewport == null)
                return;

            if(!MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled ||
                MAUViewportManager.Instance.AvoidCloseViewportWithClick ||
                MAUWorld.Instance.LockInput ||
                MAUDialogManager.Instance.IsShowingDialog ||
                MAUInventoryManager.Instance.CurrentInventory.IsItemFocused ||
                viewport.State == UIElementState.Hidden || viewport.State == UIElementState.Hidding || m_forceCloseViewport) {
                return;
            }

            // Aligned before animating so the slide starts under the viewport.
            Reposition();
            if(delay) {
                // Invoke calls the method by name, so renaming ShowAnimation breaks this call
                // without a compile error.
                Invoke("ShowAnimation", delayBeforeShow);
            } else {
                ShowAnimation();
            }

        }
    }
    void ShowAnimation() {
        state = UIElementState.Showing;

        TweenPosition tPos = null;
        // The target is half the width and half the height plus 6. For example, a 200×40 rect
        // gives (100, 26).
        Vector2 finalPos = new Vector2(rect.GetWidth() * 0.5f, rect.GetHeight() * 0.5f + 6.0f);

        // The label text key changes while a conversation is showing.
        if(!MAUDialogManager.Instance.IsShowingConversation)
            textWithButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Close"), TextAlignment.Center, 0f, null, MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText(), null);
        else
            textWithButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("CloseConversation"), TextAlignment.Center, 0f, null, MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText(), null);

        tPos = TweenPositionUI.Begin(transform.GetChild(0).gameObject, aniShowTime, finalPos);
        // State becomes Visible only when this tween finishes.
        tPos.onFinished.Add(new EventDelegate(OnShowAnimEnd, true));
    }

    /// <summary>
    /// The flags are stored first so OnHideAnimEnd sees them on every branch. Showing or Visible
    /// slides out or snaps out. Hidden finishes at once. Hidding cuts short the slide in progress
    /// and finishes at once.
    /// </summary>
    public void Hide(bool forceCloseViewport = false, bool animateCloseViewport = true) {
        // Se comunica si se cierra el Viewport cuando termine el fadeOut
        m_forceCloseViewport = forceCloseViewport;
        m_animateCloseViewport = animateCloseViewport;

        if(state == UIElementState.Showing || state == UIElementState.Visible) {
            state = UIElementState.Hidding;

            // Hidden position: the same horizontal centre, with y at 110.
            Vector2 finalPos = new Vector2(rect.GetWidth() * 0.5f, 110);

            if(animateCloseViewport) {
                TweenPosition tPos = TweenPositionUI.Begin(transform.GetChild(0).gameObject, aniHideTime, finalPos);
                tPos.onFinished.Add(new EventDelegate(OnHideAnimEnd, true));

            } else {
                // Without animation the child is snapped into place and the end handler runs
                // immediately.
                RectTransform rTransformChild = transform.GetChild(0).GetComponent<RectTransform>();
                rTransformChild.localPosition = finalPos;

                OnHideAnimEnd();
            }
        } else if(state == UIElementState.Hidden) {
            OnHideAnimEnd();
        } else if(state == UIElementState.Hidding) {
            // Clears the tween's callbacks and disables it before finishing directly, so its
            // finish handler does not run afterwards.
            TweenPosition tPos = GetComponent<TweenPosition>();
            if(tPos != null) {
                tPos.onFinished.Clear();
                tPos.enabled = false;
            }

            OnHideAnimEnd();
        }
    }

    /// <summary>
    /// Waiting one frame lets a dialog started in the same frame be seen before showing.
    /// </summary>
    IEnumerator ShowWaitingOneFrameToDetectDialogs() {
        yield return null;
        if(!MAUDialogManager.Instance.IsShowingDialog)
            Show(false);
    }

    /// <summary>
    /// Only a fully visible prompt is hidden; one still sliding in is left as is.
    /// </summary>
    bool OnDialogBegins(GameEvent gameEvent, params object[] param) {
        if(state == UIElementState.Visible)
            Hide(false);

        return false;
    }
    /// <summary>
    /// A dialog's end tries to show again for the viewport picked earlier, still subject to every
    /// check in Show(bool).
    /// </summary>
    bool OnDialogEnds(GameEvent gameEvent, params object[] param) {
        Show(false);
        return false;
    }

    /// <summary>
    /// Shows only when the event carries at least one parameter; the parameter's value is not read.
    /// </summary>
    bool OnOpenViewport(GameEvent gameEvent, params object[] param) {
        if(param != null && param.Length > 0) {
            Show();
        }
        return false;
    }

    /// <summary>
    /// While the inventory is showing, pressing LT or RT hides the prompt and releasing shows it
    /// again (see the handler below).
    /// </summary>
    bool OnGamepadButtonPressed(GameEvent gameEvent, params object[] param) {
        if(viewport == null) return false;

        if(param.Length != 1) return false;
        MAUGamePadButton gpadBtn = (MAUGamePadButton)param[0];

        switch(gpadBtn) {
            case MAUGamePadButton.LT:
            case MAUGamePadButton.RT:
                if(MAUInventoryManager.Instance.IsShowing)
                    Hide(false);
                break;
        }

        return false;
    }
    bool OnGamepadButtonReleased(GameEvent gameEvent, params object[] param) {
        if(viewport == null) return false;

        if(param.Length != 1) return false;
        MAUGamePadButton gpadBtn = (MAUGamePadButton)param[0];
        switch(gpadBtn) {
            case MAUGamePadButton.LT:
            case MAUGamePadButton.RT:
                if(MAUInventoryManager.Instance.IsShowing)
                    Show();
                break;
        }

        return false;
    }
    void OnShowAnimEnd() {
        state = UIElementState.Visible;
    }
    /// <summary>
    /// A forced close hands off to the viewport's own hide animation. It then clears viewport so
    /// Update and the handlers stop acting, and resets both flags to their defaults.
    /// </summary>
    void OnHideAnimEnd() {
        state = UIElementState.Hidden;

        if(m_forceCloseViewport) {
            if(viewport != null) {
                (viewport as MAUViewport3D).LaunchHideAnimation(m_animateCloseViewport);
                viewport = null;
            }

            m_forceCloseViewport = false;
            m_animateCloseViewport = true;
        }
    }

    /// <summary>
    /// Width is set to the viewport's, so the x term reduces to OriginalX: for OriginalX 100 and
    /// width 300, 100 + 150 − 150 = 100. y sits below the frame: with frame y 400 and height 40,
    /// the result is 376.
    /// </summary>
    void Reposition() {
        if(viewport != null) {
            rect.SetWidth(viewport.OriginalWidth);
            ViewportFrame viewportFrame = (viewport as MAUViewport3D).GetViewportFrame();
            rect.anchoredPosition = new Vector2(viewport.OriginalX + viewport.OriginalWidth * 0.5f - rect.GetWidth() * .5f, viewportFrame.rect.anchoredPosition.y - rect.GetHeight() + 16);
        }
    }
    /// <summary>
    /// Locking input hides the prompt and unlocking tries to show it, but only while a viewport is
    /// tracked.
    /// </summary>
    bool OnLockInputChange(GameEvent gameEvent, params object[] param) {
        if(viewport != null) {
            if(MAUWorld.Instance.LockInput)
                Hide(false);
            else
                Show(false);
        }

        return false;
    }

    /// <summary>
    /// Switching to gamepad shows the prompt when a viewport is current, and switching to mouse
    /// hides it without animation. Touch leaves it unchanged.
    /// </summary>
    bool OnInputModeChanged(GameEvent gameEvent, params object[] param) {
        if(param.Length < 1) return false;
        MAUInputMode inputMode = (MAUInputMode)param[0];

        switch(inputMode) {
            case MAUInputMode.GamePad:
                if(MAUViewportManager.Instance.CurrentViewport != null) {
                    Show();
                }
                break;
            case MAUInputMode.Mouse:
                Hide(false, false);
                break;
            case MAUInputMode.Touch:
                break;
            default:
                break;
        }

        return false;
    }
    #endregion
}
