/*
 * Fades a hotspot's marker image in while its hotspot is focused and out otherwise, and keeps the
 * marker over the hotspot's screen position. Update drives a state machine: Hidden, Showing,
 * Visible, Hidding. A 0.2 s MAUAnimatedColor tween is applied to the image each frame; when it
 * finishes, Showing becomes Visible and Hidding becomes Hidden. SetState broadcasts every change.
 * In gamepad mode it also moves the shared MiniA prompt onto this marker. Listeners added in Start
 * and removed in OnDestroy re-show the prompt or redo the fade when the gamepad triggers are
 * released, a dialog ends, the input mode changes or the radial veil toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAUHotspotUI : MonoBehaviour
{
	public RectTransform rect;
	public Image image;

	public MAUHotspot Hotspot { get; set; }

	private MAUAnimatedColor colorAnimation;
	private UIElementState state = UIElementState.Hidden;

	private Animator m_Animator;
	public Animator animator
	{
		get 
		{
			if (m_Animator == null)
			{
				m_Animator = GetComponent<Animator>();
			}
			return m_Animator;
		}
	}

	private bool inputModeChange = false;

	#region MonoBehaviour Methods

	private void Start()
	{
		animator.speed = 0.7f;

		MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
		MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);
		MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange);
		MAUMessaging.AddListener (GameEvent.RadialVeilEnabled, OnRadialVeilEnabled);
	}

	private void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
		MAUMessaging.RemoveListener(GameEvent.DialogEnds, OnDialogEnds);
		MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChange);
		MAUMessaging.RemoveListener (GameEvent.RadialVeilEnabled, OnRadialVeilEnabled);
		// Removal is announced with this instance as the parameter.
		MAUMessaging.Send(GameEvent.HotspotUIRemoved, this);
	}

	#endregion MonoBehaviour Methods

	#region Public Methods

	public void Configure(MAUHotspot hs)
	{
		Hotspot = hs;
		rect.localScale = Vector3.one;
		rect.localPosition = Vector3.zero;
		// A transparent image keeps the marker unseen until Update starts a fade-in.
		image.color = Color.clear;
	}

	#endregion Public Methods
	
	#region Private Methods

	private void Update()
	{
		// While a viewport tip is showing or a dialog is working, nothing advances: no state
		// change, no tween progress and no repositioning.
		if (MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Showing || MAUDialogManager.Instance.IsWorking)
		{
			return;
		}

		if (Hotspot != null)
		{
			// An input lock or a pending input-mode change forces a hide. The mode-change flag is
			// cleared here, so it acts for one frame only.
			if (MAUWorld.Instance.LockInput || inputModeChange)
			{
				inputModeChange = false;
				if (state == UIElementState.Visible || state == UIElementState.Showing)
				{
					// With the radial veil enabled, no new tween is made here. State moves on to
					// Hidden only when a tween that is already running completes.
					if (!MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled)
					{
						colorAnimation = new MAUAnimatedColor(image.color, Color.clear, 0.2f) { EasingType = MAUEasingType.Linear };
					}
					SetState(UIElementState.Hidding);
				}
			}
			else if (Hotspot.IsFocused)
            {
                // Showing starts only for an active hotspot that is not being removed. The
                // animator and image are turned back on because ShowA disables them.
                if (state != UIElementState.Visible && state != UIElementState.Showing && Hotspot.gameObject.activeInHierarchy && !Hotspot.removing)
				{
					if (!MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled)
					{
						colorAnimation = new MAUAnimatedColor(image.color, Color.white, 0.2f) { EasingType = MAUEasingType.Linear };
					}
                    animator.enabled = true;
			        image.enabled = true;
					SetState(UIElementState.Showing);
                }
            }
			else
			{
				if (state == UIElementState.Visible || state == UIElementState.Showing)
				{
					if (!MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled)
					{
						colorAnimation = new MAUAnimatedColor(image.color, Color.clear, 0.2f) { EasingType = MAUEasingType.Linear };
					}
					SetState(UIElementState.Hidding);
				}
			}
		}
		else if (state == UIElementState.Visible || state == UIElementState.Showing)
        {
			if (!MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled)
			{
				colorAnimation = new MAUAnimatedColor(image.color, Color.clear, 0.2f) { EasingType = MAUEasingType.Linear };
			}
			SetState(UIElementState.Hidding);
		}

		if (colorAnimation != null)
		{
			if (!colorAnimation.IsDone)
			{
				image.color = colorAnimation.Value;
			}
			else
			{
				// On the frame the tween reports done, its value is not written again. The image
				// keeps the last value sampled before that.
				if (state == UIElementState.Hidding)
				{
					SetState(UIElementState.Hidden);
				}
				else if (state == UIElementState.Showing)
				{
					SetState(UIElementState.Visible);
				}
				colorAnimation = null;
			}
		}

		// Hidden markers are not moved. Every other state follows the hotspot, offset by the
		// shared HotspotUIOffset.
		if (state != UIElementState.Hidden && Hotspot != null)
		{
			rect.anchoredPosition = MAUResolutionManager.GetCalcFinalScreenPosition(Hotspot.gameObject.transform.position) - MAUWorld.Instance.UIController.ViewportUI.HotspotsController.HotspotUIOffset;
		}
	}

	private void SetState(UIElementState newState)
	{
		state = newState;
		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
		{
			if (state == UIElementState.Showing)
			{
				ShowA();
			}
			else if (state == UIElementState.Hidding && MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == gameObject.transform)
			{
				MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
			}
		}
		MAUMessaging.Send(GameEvent.HotspotUIStateChange, this, state);
	}

	private bool OnGamepadButtonReleased(GameEvent gameEvent, object[] param)
    {
        // Events must carry exactly one parameter, the released button. Only LT and RT re-show the
        // prompt on a marker that is showing or visible.
        if (param.Length != 1) return false;

        MAUGamePadButton gamePadButton = (MAUGamePadButton) param[0];
		if(gamePadButton == MAUGamePadButton.LT || gamePadButton == MAUGamePadButton.RT)
		{
			if(state == UIElementState.Showing || state == UIElementState.Visible)
			{
				ShowA();
			}
		}
		return false;
	}

	private bool OnDialogEnds(GameEvent gameEvent, object[] param)
	{
		if (state == UIElementState.Showing || state == UIElementState.Visible)
		{
			if(MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
			{
				ShowA();
			}
		}
		return false;
	}

	private void ShowA()
	{
		if (MAUWorld.Instance.UIController.GamePadUI != null && MAUWorld.Instance.UIController.GamePadUI.MiniA != null)
		{
			// The shared prompt is moved under this marker. It is placed at half the rect's size,
			// lowered by HalfExtraBottomSpace; for a 100×100 rect with 10, that gives (50, 40).
			// The marker's own image and animator are then switched off so only the prompt shows.
			MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(gameObject.transform);
			MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(rect.GetWidth()/2, rect.GetHeight()/2 - MAUResolutionManager.HalfExtraBottomSpace), MAUGUIUtils.MINI_A_SIZE_VECTOR, null, null);
			MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(true);
			if (animator.enabled)
            {
                animator.enabled = false;
            }
            image.enabled = false;
		}
		else
		{
			Debug.LogError("[MAUHotspotUI] No encuentra MiniA");
		}
	}

	private bool OnInputModeChange(GameEvent gameEvent, object[] param)
	{
		// The flag is set before the parameter check, so even an event without parameters makes
		// the next Update hide the marker.
		inputModeChange = true;
		if (param.Length < 1) return false;

		if (Hotspot != null)
		{
			MAUInputMode currentInputMode = (MAUInputMode) param[0];
			switch(currentInputMode)
			{
			// When switching to mouse, this marker's prompt is removed and its animated image is
			// restored in its place.
			case MAUInputMode.Mouse:
				if (Hotspot.IsFocused)
				{
					if (MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == gameObject.transform)
					{
						MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
					}
					animator.enabled = true;
			        image.enabled = true;
				}
				break;
			case MAUInputMode.GamePad:
				if (Hotspot.IsFocused)
				{
					ShowA();
				}
				break;
			}
		}
		return false;
	}

	private bool OnRadialVeilEnabled(GameEvent gameEvent, object[] param)
	{
		if (param.Length != 1) return false;

		// In gamepad mode the veil is ignored here. Otherwise, enabling it fades the marker out
		// and starts hiding it. Disabling it fades a showing or visible marker back to white
		// without changing its state.
		if(MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
		{
			return false;
		}
		bool enabled = (bool)param[0];
		if (enabled)
		{
			if (state == UIElementState.Visible || state == UIElementState.Showing)
			{
				colorAnimation = new MAUAnimatedColor(image.color, Color.clear, 0.2f) { EasingType = MAUEasingType.Linear };
				SetState(UIElementState.Hidding);
			}
		}
		else if (state == UIElementState.Visible || state == UIElementState.Showing)
		{
			colorAnimation = new MAUAnimatedColor(image.color, Color.white, 0.2f) { EasingType = MAUEasingType.Linear };
		}
		return false;
	}
  
	#endregion Private Methods
}
