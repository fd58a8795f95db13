/*
 * Places a bar with talk and view buttons above a 3D viewport's frame and slides it in and out.
 * Show(MAUViewport3D) stores the viewport, waits one frame, and shows the bar at once or waits for
 * DialogEnds if a dialog is running. ShowAnimation tweens child 0 (gamepad, with texts) or child 1
 * depending on input mode. Hide tweens both children out and can close the viewport once the tween
 * ends. Gamepad and input-mode events drive these same hide and show paths.
 */
using UnityEngine;
using System.Collections;

public class MAUViewportButtonsController : MonoBehaviour
{
	/// <summary>
	/// Show tweens set Showing and then Visible; Hide sets Hidding and then Hidden. Gamepad presses
	/// act only while Visible.
	/// </summary>
	UIElementState state = UIElementState.Hidden;
	public RectTransform rect;
	public RectTransform buttonConversation;
	public RectTransform buttonView;
	/// <summary>
	/// When null, Update parks the bar off screen and Show(bool) does nothing. It is cleared after
	/// a forced close.
	/// </summary>
	MAUIViewport viewport;
	
	public MAUInterfaceButton conversationButton;
	public MAUInterfaceButton viewCharacterButton;

	public float visibleYoffset = -4f;
	public float yFrameOffset = 3f;

	public float delayBeforeShow = 0.15f;

	public MAUEasingType aniShowEase = MAUEasingType.SineEaseIn;
	public float aniShowTime = 0.15f;

	public MAUEasingType aniHideEase = MAUEasingType.SineEaseOut;
	public float aniHideTime = 0.15f;

	/// <summary>
	/// When true, ShowAnimation does nothing. Show(MAUViewport3D) resets it to false.
	/// </summary>
	bool lockShowButtons = false;

    public AnimationCurve m_animInCurve;

    public AnimationCurve m_animOutCurve;


	void Start()
	{
		// Replaces any RectTransform assigned in the inspector with this object's own.
		rect = GetComponent<RectTransform>();
		MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange);

		// Gamepad control
		MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
		MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
	}

	void OnDestroy()
	{
		// Remove inputListener
		MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChange);

		// Remove gamepad control
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
	}

	void Update()
	{
		if (viewport != null)
		{
			// While the viewport animates, the bar follows its frame each frame. x centers the bar
			// on the viewport (OriginalX 100, width 400 and bar width 400 give x = 100), and y is
			// the frame's y plus its height.
			if (viewport.State == UIElementState.Showing || viewport.State == UIElementState.Hidding)
			{
				ViewportFrame frame = ((MAUViewport3D)viewport).GetViewportFrame();
				rect.anchoredPosition = new Vector2(viewport.OriginalX+viewport.OriginalWidth*0.5f-rect.GetWidth()*0.5f,frame.rect.anchoredPosition.y+frame.rect.GetHeight());
			}
		}
        
		if (viewport == null)
		{
			// Moves the bar far off screen when there is no viewport.
			rect.anchoredPosition = new Vector2(0, -3000);
		}
	}

    public void Show(MAUViewport3D _viewport)
    {
        viewport = _viewport;
        lockShowButtons = false;

        StartCoroutine(ShowWaitingOneFrameToDetectDialogs());
    }

    IEnumerator ShowWaitingOneFrameToDetectDialogs()
    {
        yield return null; // Waiting to detect dialogs trigged on start.

        // Without a dialog, the bar shows after the delayBeforeShow wait. After a dialog,
        // OnDialogEnds shows it at once.
        if(!MAUDialogManager.Instance.IsWorking)
        {
            Show(true);
        }
        else
        {
            MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);
        }
    }

    bool OnDialogEnds(GameEvent gameEvent, object[] param)
    {
        Show(false);

        // The handler removes itself, so each registration triggers at most one show.
        MAUMessaging.RemoveListener(GameEvent.DialogEnds, OnDialogEnds);

        return false;
    }


    public void Show(bool delay)
	{
		// Create the RibbonButton from Hand controller
		// The parent is UIController.ViewportButtonsControllers 

		// current viewport may not exist (ConfessionController for instance)
		if (viewport == null)
		{
			return;
		}
		// The width is set first because the x centering below uses the bar's own width.
		rect.SetWidth(viewport.OriginalWidth);

		ViewportFrame frame = ((MAUViewport3D)viewport).GetViewportFrame();
		rect.anchoredPosition = new Vector2(viewport.OriginalX+viewport.OriginalWidth*0.5f-rect.GetWidth()*0.5f,frame.rect.anchoredPosition.y+frame.rect.GetHeight());

		if (delay)
		{
			// Invoke uses the method name, so ShowAnimation must keep that name.
			Invoke("ShowAnimation", delayBeforeShow);	
		}
		else
		{
			ShowAnimation();
		}
	}

	void ShowAnimation()
	{
		if (!lockShowButtons)
		{
            state = UIElementState.Showing;
            TweenPosition ani = null;
            // The tween target is half the bar's width and height.
            Vector2 baseRes = new Vector2(rect.GetWidth() * 0.5f, rect.GetHeight() * 0.5f); // Relative to the right place


			if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
			{
				// Set the texts
				// Space for talk and F for view
				string textTalk = MAUWorld.Instance.Script.GetGeneralStringText("Talk", string.Empty);
				string textView = MAUWorld.Instance.Script.GetGeneralStringText("Explore", string.Empty);

				// Child 0 has two text children: the first gets the "Talk" text, aligned right,
				// and the second the "Explore" text, aligned left.
				transform.GetChild(0).GetChild(0).GetComponent<MAUUITextWithButtons>().ShowText(textTalk, TextAlignment.Right, .0F,null, MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText());
				transform.GetChild(0).GetChild(1).GetComponent<MAUUITextWithButtons>().ShowText(textView, TextAlignment.Left, .0F, null, MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText());

                ani=TweenPositionUI.Begin(transform.GetChild(0).gameObject, aniShowTime, baseRes);
			}
			else
			{
                ani=TweenPositionUI.Begin(transform.GetChild(1).gameObject, aniShowTime, baseRes);
			}

            // Only the tween of the child matching the input mode reports its end, which moves the
            // state to Visible.
            ani.onFinished.Add( new EventDelegate (this.OnShowAnimEnd, true));
		}
	}

    void OnShowAnimEnd()
    {
        state = UIElementState.Visible;
    }

    void OnHideAnimEnd()
    {
        state = UIElementState.Hidden;

        // A forced close runs the viewport's hide animation with the stored animate flag, clears
        // the viewport, and resets that flag to true.
        if (forceCloseViewportAfterAnimation)
        {
            forceCloseViewportAfterAnimation = false;
            ((MAUViewport3D)viewport).LaunchHideAnimation(animateCloseViewport);
            viewport = null;
            animateCloseViewport = true;
        }
    }

	bool forceCloseViewportAfterAnimation = false;

	public void Hide(bool forceCloseViewport, bool animate = true)
	{
		state = UIElementState.Hidding;

		forceCloseViewportAfterAnimation = forceCloseViewport;

		animateCloseViewport = animate;

		// The close-button controller is hidden with the same arguments. Both children slide out,
		// but only the tween for the current input mode carries the end callback.
		MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsControllerClose.Hide(forceCloseViewport, animate);
		TweenPosition ani=null;
		Vector2 baseRes = new Vector2(rect.GetWidth() * 0.5f, -100); // Out of screen

		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
		{
			ani=TweenPositionUI.Begin(transform.GetChild(0).gameObject, aniHideTime, baseRes);			
			TweenPositionUI.Begin(transform.GetChild(1).gameObject, aniHideTime, baseRes);			
		}
		else
		{
            ani=TweenPositionUI.Begin(transform.GetChild(1).gameObject, aniHideTime, baseRes);
            TweenPositionUI.Begin(transform.GetChild(0).gameObject, aniHideTime, baseRes);			
		}

        ani.onFinished.Add( new EventDelegate (this.OnHideAnimEnd, true));

	}

	bool animateCloseViewport = true;

	public void OnConversationButton()
	{
		// The action is taken from the viewport manager's current viewport, not the stored one.
		// When it will not open a conversation, a DialogEnds listener brings the buttons back
		// after the dialog.
		MAUActionOpenConversation action = MAUViewportManager.Instance.CurrentViewport.UnityGameObject.GetComponent<MAUActionOpenConversation>();
		if (action != null)
		{
			MAUTutorial.Instance.flags.userPressTalkOrSearch = true;

			if (!action.ActionMustOpenConversation())
			{
				MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds, true);
			}

			action.OnAction();
		}
		else
		{
			Debug.LogError("[MAUUIController][OnConversationButton] MAUActionOpenConversation not found! Add it to the same GameObject of the current viewport");
		}
	}

	public void OnViewCharacterButton()
	{
		MAUActionOpenViewport action = MAUViewportManager.Instance.CurrentViewport.UnityGameObject.GetComponent<MAUActionOpenViewport>();
		if (action != null)
		{
			MAUTutorial.Instance.flags.userPressTalkOrSearch = true;

			// The stored viewport is passed to the action as its caller.
			action.CallerViewport = viewport;
			action.OnAction();
		}
		else
		{
			Debug.LogError("[MAUUIController][OnViewCharacterButton] MAUActionOpenViewport not found! Add it to the same GameObject of the current viewport");
		}
	}

	bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param)
	{
		// param[0] must be a MAUGamePadButton. Accept and ViewCharacter hide the bar, trigger
		// their button, and return true. LT and RT only hide it while the inventory is showing,
		// and every other case returns false.
		if (state != UIElementState.Visible || viewport == null) { return false; }

		if (param.Length == 1)
		{
			MAUGamePadButton gamePadButton = (MAUGamePadButton)param[0];
			switch (gamePadButton)
			{
				case MAUGamePadButton.Accept:
                    Hide(false, true); // Ocultamos
					OnConversationButton();
					return true;
                case MAUGamePadButton.ViewCharacter:
                    Hide(false, true); // Ocultamos
					OnViewCharacterButton();
					return true;

				case MAUGamePadButton.LT:
				case MAUGamePadButton.RT:
					if (MAUInventoryManager.Instance.IsShowing)
					{
						Hide(false, true);
					}		
					break;
				default:
					break;
			}
		}

		return false;
	}

	

    bool OnGamepadButtonReleased(GameEvent gameEvent, object[] param)
    {
        if (viewport == null)
        { return false; }

        if (param.Length == 1)
        {
            MAUGamePadButton gamePadButton = (MAUGamePadButton)param[0];
            switch (gamePadButton)
            {
                case MAUGamePadButton.LT:
                case MAUGamePadButton.RT:
                    // Releasing LT or RT brings the bar back only when the inventory is open
                    // without item use showing and the viewport is Visible. The bar's own state is
                    // not checked.
                    if (MAUInventoryManager.Instance.IsShowing && 
                        !MAUInventoryManager.Instance.UseWindowController.ShowingItems &&
                        viewport.State == UIElementState.Visible)
                    {
                        ShowAnimation();
                    }
                    break;
                default:
                    break;
            }
        }

        return false;
    }

	bool OnInputModeChange(GameEvent gameEvent, object[] param)
	{
		if (param.Length == 1)
		{
			MAUInputMode inputMode = (MAUInputMode)param[0];
			bool isVisible = inputMode == MAUInputMode.GamePad;

			// Hiding and then re-showing makes the bar animate again using the child for the new
			// input mode.
			if (viewport != null && viewport.State==UIElementState.Visible)
			{
                Hide(false, true);
                ShowAnimation();
			}

		}

		return false;
	}

	public void LockShowButtons(bool locked)
	{
		lockShowButtons = locked;
	}

}
