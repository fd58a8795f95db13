/*
 * Runs the lite-version paywall menu. Show opens a looping video viewport, fades in a background
 * and starts a chain of translated sentences. One second later it places buy, restore and replay
 * labels along the bottom, with image buttons next to them. Update advances the sentence chain
 * each time the current text element reports it has ended, placing each new sentence on a random
 * screen side that differs from the previous one. Gamepad presses and the click handlers share the
 * buttonsLocked flag. Timed steps bracket themselves with LockInputSemaphoreIncrement and
 * LockInputSemaphoreDecrement messages, which must stay paired. Replay closes the video and hides
 * the menu window manager, while Hide tears down the video, the sentence chain and the buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MAUMenuWindowDemo : MAUMenuWindow {
	
	#region IMPLEMENTACION

	public MAUMenuButtonImage buttonReplay;
	public MAUMenuButtonImage buttonBuy;
	public MAUMenuButtonImage buttonRestore;

	private MAUFloatingText ftBuy;
	private MAUFloatingText ftReplay;
	private MAUFloatingText ftRestore;

	/// <summary>
	/// Set when replay is pressed and cleared in ShowEnds or after a restore-purchases result.
	/// While it is set, gamepad presses and the three button handlers return early.
	/// </summary>
	private bool buttonsLocked;

	#endregion

	#region DEMO TEXT

	/// <summary>
	/// Text elements used round-robin by Update, and each one's ending flag signals that the next
	/// sentence should appear. The array must hold at least one element, since current indexes it
	/// and its Length is used as a modulus.
	/// </summary>
	public MAUDialogCanvasDemo[] text;

    /// <summary>
    /// current indexes text, and currentRow picks the sentence key, cycling from
    /// Menu_Demo_Sentence1 to Menu_Demo_Sentence{MAX_ROW}. ShowPaywall resets current but not
    /// currentRow, so on the next showing the sentences resume where they left off.
    /// </summary>
    private int current = 0;
    private int currentRow = 0;
    public GameObject background;

    /// <summary>
    /// Video viewport opened by ShowPaywall. ClosePaywall and HidePaywall both check it and set it
    /// back to null after closing it, so the close runs at most once.
    /// </summary>
    MAUViewportVideo vp = null;

    public void LockButtons()
    {
	    this.buttonsLocked = true;
    }

    public void UnlockButtons()
    {
	    this.buttonsLocked = false;
    }

    public override void Initialize()
    {
        if (!this.initialized)
        {
            base.Initialize();
            
            // The three buttons start inactive and are activated only by ShowButtons_Coroutine,
            // once their positions are known.
            this.buttonReplay.gameObject.SetActive(false);
            this.buttonRestore.gameObject.SetActive(false);
            this.buttonBuy.gameObject.SetActive(false);
            
            this.initialized = true;
        }
    }

    public override void Show()
    {
        base.Show();
        
        // The window manager's close and back buttons are hidden while this window shows, and
        // OnInputModeChanged hides them again.
        this.WindowManager.HideButtonClose(true);
        this.WindowManager.HideButtonBack(true);
        
        // Image alpha starts at 0, so the TweenAlphaUI to 1 in ShowButtons_Coroutine fades the
        // buttons in.
        Image imgBuy = this.buttonBuy.GetComponent<Image>();
        imgBuy.color = new Color(1f, 1f, 1f, 0f);

        Image imgRestore = this.buttonRestore.GetComponent<Image>();
        imgRestore.color = new Color(1f, 1f, 1f, 0f);
        
        Image imgReplay = this.buttonReplay.GetComponent<Image>();
        imgReplay.color = new Color(1f, 1f, 1f, 0f);

        this.ShowPaywall();

        this.ShowButtons();

        MAUMain.gamepadInputEnabled = true;
    }

    private void ShowButtons()
    {
	    this.StartCoroutine(this.ShowButtons_Coroutine());
    }
    
    private IEnumerator ShowButtons_Coroutine()
    {
	    // The labels appear one second after Show has opened the video and shown the first
	    // sentence.
	    yield return new WaitForSeconds(1f);
	    
	    // Each label is prefixed with this run of spaces, and on gamepad an input tag goes before
	    // the spaces. The labels sit at 20%, 50% and 80% of the reference width, 100 units below
	    // the reference height. With a 1920-wide reference that would give x = 384, 960 and 1536.
	    string gap = "                 ";

	    string textBuy = gap + MAUWorld.Instance.Script.GetGeneralStringText("Menu_LiteVersion_Buy");
	    string textRestore = gap + MAUWorld.Instance.Script.GetGeneralStringText("Menu_LiteVersion_RestorePurchase");
	    string textReplay = gap + MAUWorld.Instance.Script.GetGeneralStringText("Menu_LiteVersion_Play");

	    // The prefixed tags match the mapping in OnGamepadButtonPressed: Accept buys,
	    // ViewCharacter restores and Cancel replays.
	    this.ftBuy = MAUFloatingTextManager.Instance.ShowText((MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? "<ButtonAccept>" : string.Empty) + textBuy,
		    (int) ((float) MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.2f),
		    (int) ((float) MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 100f),
		    MAUFloatingText.TextPivot.Center,
		    TextAlignment.Center, 0.3f);
	    
	    this.ftRestore = MAUFloatingTextManager.Instance.ShowText((MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? "<ButtonCharacterViewport>" : string.Empty) + textRestore,
		    (int) ((float) MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.5f),
		    (int) ((float) MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 100f),
		    MAUFloatingText.TextPivot.Center,
		    TextAlignment.Center, 0.3f);
	    
	    this.ftReplay = MAUFloatingTextManager.Instance.ShowText((MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? "<ButtonCancel>" : string.Empty) + textReplay,
		    (int) ((float) MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.8f),
		    (int) ((float) MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 100f),
		    MAUFloatingText.TextPivot.Center,
		    TextAlignment.Center, 0.3f);

	    // The button positions below read each label's Rect size, so they are computed only after
	    // frames have passed since the labels were created.
	    yield return null;
	    
	    // Buttons sit further right of their label when a gamepad tag is prefixed: 104 units
	    // versus 40.
	    float offset = MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? 104f : 40f;

	    yield return null;

	    // The vertical drop is the label height times 1.4 on 4:3 screens and times 0.5 otherwise.
	    // For a 40-unit-tall label, the button sits 56 or 20 units below the label's anchored y.
	    this.buttonBuy.RectTransform.anchoredPosition = new Vector2(this.ftBuy.Rect.anchoredPosition.x + offset,
		    this.ftBuy.Rect.anchoredPosition.y - this.ftBuy.Rect.sizeDelta.y * (MAUResolutionManager.aspectRatio == AspectRatio._4_3 ? 1.4f : 0.5f));
	    
	    this.buttonRestore.RectTransform.anchoredPosition = new Vector2(this.ftRestore.Rect.anchoredPosition.x + offset,
		    this.ftRestore.Rect.anchoredPosition.y - this.ftRestore.Rect.sizeDelta.y * (MAUResolutionManager.aspectRatio == AspectRatio._4_3 ? 1.4f : 0.5f));
	    
	    this.buttonReplay.RectTransform.anchoredPosition = new Vector2(this.ftReplay.Rect.anchoredPosition.x + offset,
		    this.ftReplay.Rect.anchoredPosition.y - this.ftReplay.Rect.sizeDelta.y * (MAUResolutionManager.aspectRatio == AspectRatio._4_3 ? 1.4f : 0.5f));

	    // The buttons are activated only now, after positioning, then faded over 0.3 seconds from
	    // the zero alpha set in Show to full.
	    this.buttonBuy.gameObject.SetActive(true);
	    this.buttonRestore.gameObject.SetActive(true);
	    this.buttonReplay.gameObject.SetActive(true);
	    
	    TweenAlphaUI.Begin(this.buttonBuy.gameObject, 0.3f, 1f);
	    TweenAlphaUI.Begin(this.buttonRestore.gameObject, 0.3f, 1f);
	    TweenAlphaUI.Begin(this.buttonReplay.gameObject, 0.3f, 1f);
    }
    
    private void HideButtons()
    {
	    // The fade-out tweens start, but the objects are deactivated right after within the same
	    // call, and HideAll clears the floating text labels.
	    TweenAlphaUI.Begin(this.buttonReplay.gameObject, 0.3f, 0f);
	    TweenAlphaUI.Begin(this.buttonRestore.gameObject, 0.3f, 0f);
	    TweenAlphaUI.Begin(this.buttonBuy.gameObject, 0.3f, 0f);

	    this.buttonReplay.gameObject.SetActive(false);
	    this.buttonRestore.gameObject.SetActive(false);
	    this.buttonBuy.gameObject.SetActive(false);

	    MAUFloatingTextManager.Instance.HideAll();
    }

    private IEnumerator ShowButtonsNewInputMode_Coroutine()
    {
	    // Input stays locked through the fade-out, the 0.35-second pause and the whole
	    // ShowButtons_Coroutine, including its one-second delay. The pause is slightly longer than
	    // the 0.3-second fade.
	    MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement);
	    
	    TweenAlphaUI.Begin(this.buttonReplay.gameObject, 0.3f, 0f);
	    TweenAlphaUI.Begin(this.buttonRestore.gameObject, 0.3f, 0f);
	    TweenAlphaUI.Begin(this.buttonBuy.gameObject, 0.3f, 0f);
	    
	    MAUFloatingTextManager.Instance.HideAll();
	    
	    yield return new WaitForSeconds(0.35f);
	    
	    // Yielding the started coroutine makes this one wait until the buttons are placed and
	    // shown before sending the decrement.
	    yield return this.StartCoroutine(this.ShowButtons_Coroutine());
	    
	    MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
    }

    public override void ShowEnds()
    {
        base.ShowEnds();

        // Buttons accept presses only once the show animation has finished.
        this.UnlockButtons();
    }

    public override void Hide()
    {
	    // HidePaywall runs before base.Hide, so the video is closed and Update's sentence cycle is
	    // stopped before the window itself hides.
	    this.HidePaywall();
	    
        base.Hide();
        
        this.HideButtons();
    }

    public override void OnGamepadButtonPressed(MAUGamePadButton button)
    {
        base.OnGamepadButtonPressed(button);

        // Base handling still runs while locked; only the paywall actions are suppressed.
        if (this.buttonsLocked)
        {
	        return;
        }

        switch (button)
        {
            case MAUGamePadButton.Accept:
                this.StartCoroutine(this.PressAnimation(this.buttonBuy, this.OnBuyButtonPressed));
                break;
            
            case MAUGamePadButton.Cancel:
                this.StartCoroutine(this.PressAnimation(this.buttonReplay, this.OnReplayButtonPressed));
                break;
            
            case MAUGamePadButton.ViewCharacter:
                this.StartCoroutine(this.PressAnimation(this.buttonRestore, this.OnRestorePurchasesButtonPressed));
                break;
        }
    }

    /// <summary>
    /// Focuses the button for 0.3 s and unfocuses it for 0.3 s with input locked. It releases the
    /// lock before calling back, so the callback's own buttonsLocked check decides whether the
    /// action runs.
    /// </summary>
    private IEnumerator PressAnimation(MAUMenuButtonImage button, Action callback)
    {
	    MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement);
	    
	    button.OnFocus();
	    yield return new WaitForSeconds(0.3f);
	    button.OnUnfocus();
	    yield return new WaitForSeconds(0.3f);
	    
	    MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
	    
	    callback();
    }

    /// <summary>
    /// Rebuilds the labels and button positions, since the gamepad tags and the 104/40 offset
    /// depend on the input mode.
    /// </summary>
    public override void OnInputModeChanged(MAUInputMode inputMode)
    {
	    this.WindowManager.HideButtonClose(true);
	    this.WindowManager.HideButtonBack(true);

	    this.StartCoroutine(this.ShowButtonsNewInputMode_Coroutine());
    }
    
    public void OnReplayButtonPressed()
    {
	    if (this.buttonsLocked)
	    {
		    return;
	    }
	    
	    // Locking right after hiding turns repeat presses during the close into no-ops.
	    this.HideButtons();
	    this.LockButtons();

	    this.StartCoroutine(this.ClosePaywall());
    }

    public void OnBuyButtonPressed()
    {
	    if (this.buttonsLocked)
	    {
		    return;
	    }
    }

    public void OnRestorePurchasesButtonPressed()
    {
	    if (this.buttonsLocked)
	    {
		    return;
	    }
    }

    private bool OnRestorePurchases(GameEvent gameEvent, object[] param)
    {
	    // Removes itself first, so it handles a single restore result. The input lock is
	    // decremented before the result is examined. Only a param array of exactly one element is
	    // read as a result; any other length only decrements.
	    MAUMessaging.RemoveListener(GameEvent.IAPRestorePurchases, this.OnRestorePurchases);

	    MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
	    
	    if (param.Length == 1)
	    {
		    switch ((MAUIAPManager.Result) param[0])
		    {
			    case MAUIAPManager.Result.Success:
				    // Success waits for the message to be dismissed. It then closes the paywall if
				    // the premium purchase is now recorded, and otherwise brings the buttons back
				    // and unlocks them.
				    MAUInfoMsg.ShowMessage("RestoredPurchases", MAUDialogCanvasInfo.InfoType.NORMAL, delegate
				    {
					    WindowManager.UnlockInput();
					    MAUWorld.Instance.HideVeil(0.2f);

					    if (MAUIAPManager.Instance.PremiumPurchased)
					    {
						    this.StartCoroutine(ClosePaywall());
					    }
					    else
					    {
						    this.ShowButtons();
						    this.UnlockButtons();
					    }
				    });
				    break;
			    
			    case MAUIAPManager.Result.NetworkFailure:
				    MAUInfoMsg.ShowMessage("InternetConnectionProblem", MAUDialogCanvasInfo.InfoType.NORMAL, delegate
				    {
					    WindowManager.UnlockInput();
					    MAUWorld.Instance.HideVeil(0.2f);

					    this.ShowButtons();
					    this.UnlockButtons();
				    });
				    break;
			    
			    case MAUIAPManager.Result.Cancel:
				    // Cancel skips the message and restores the buttons at once. Results not
				    // listed here do nothing beyond the decrement above.
				    WindowManager.UnlockInput();
				    MAUWorld.Instance.HideVeil(0.2f);

				    this.ShowButtons();
				    this.UnlockButtons();
				    break;
		    }
	    }
	    
	    return false;
    }

    private bool OnPremiumPurchaseDone(GameEvent gameEvent, object[] param)
    {
	    return false;
    }
    
    private bool OnPremiumPurchaseFail(GameEvent gameEvent, object[] param)
    {
	    return false;
    }

    IEnumerator ClosePaywall() {
        // When a video is still open, this stops its looping, closes it and clears vp before the
        // 0.4-second wait, so a later HidePaywall finds nothing to close. The current viewport is
        // cleared only after that wait. The menu window manager is hidden whether or not a video
        // was open.
        MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement);

        if (vp != null && vp.videoPlayer != null)
        {
            vp.videoPlayer.Loop = false;
            vp.OnClose(true);
            vp = null;
            yield return new WaitForSeconds(0.4f);
            MAUViewportManager.Instance.CurrentViewport = null;
        }

        MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
        MAUWorld.Instance.UIController.MenuWindowManager.Hide(false);
    }

    private void Update()
    {
        if (!this.initialized)
        {
            return;
        }
        // Each time the shown element reports it has ended, its flag is cleared so it triggers
        // only once, and the next element shows the next sentence. With three elements, elements
        // go 0, 1, 2, 0, 1 while sentences go 1 to 5, so element and sentence numbers drift apart.
        if (this.text[this.current].ending)
        {
            this.text[this.current].ending = false;
            this.current = (this.current + 1) % this.text.Length;
            
            float w;
            
            Vector2 pos = this.Get(out w);
            
            this.text[current].Show(MAUWorld.Instance.Script.GetGeneralString("Menu_Demo_Sentence" + (currentRow + 1)).GetTranslatedText(String.Empty), pos, w);
            this.currentRow = (this.currentRow + 1) % MAX_ROW;
        }
    }
    
    /// <summary>
    /// Number of Menu_Demo_Sentence keys cycled, numbered from 1.
    /// </summary>
    private int MAX_ROW = 5;
    
    /// <summary>
    /// None holds only before the first roll, which lets that roll pick any of the four sides.
    /// </summary>
    private MAUMenuWindowDemo.Side lastSide = MAUMenuWindowDemo.Side.None;

    private MAUMenuWindowDemo.Side RollSide()
    {
	    // The array holds the sides other than lastSide: four when lastSide is None, three
	    // otherwise, so the same side never comes up twice in a row. The loop casts 1 to 4 to
	    // Side.
	    Side[] array = new MAUMenuWindowDemo.Side[(int) this.lastSide == 0 ? 4 : 3];
	    int num = 0;
	    for (int i = 1; i <= 4; i++)
	    {
		    MAUMenuWindowDemo.Side side = (MAUMenuWindowDemo.Side) i;
		    if (side != this.lastSide)
		    {
			    array[num] = side;
			    num++;
		    }
	    }
	    
	    // Random.Range with int bounds excludes the maximum, so every slot is equally likely.
	    return array[UnityEngine.Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Returns the next sentence's position and passes its width out through w, in a 1920-wide
    /// coordinate space. Integer Random.Range excludes its max, so Up and Down give widths of 440
    /// to 599, and Right and Left give 300 to 439.
    /// </summary>
    private Vector2 Get(out float w)
    {
	    Vector2 result;
	    this.lastSide = this.RollSide();
	    switch (this.lastSide)
	    {
		    case MAUMenuWindowDemo.Side.Up:
			    w = (float)UnityEngine.Random.Range(440, 600);
			    // x stays between 0 and 1920 - w, so the full width fits; y falls between 0 and
			    // 139.
			    result = new Vector2(UnityEngine.Random.Range(0f, 1920f - w), (float)UnityEngine.Random.Range(0, 140));
			    break;
	
		    case MAUMenuWindowDemo.Side.Down:
			    w = (float)UnityEngine.Random.Range(440, 600);
			    result = new Vector2(UnityEngine.Random.Range(0f, 1920f - w), (float)UnityEngine.Random.Range(670, 750));
			    break;
	
		    case MAUMenuWindowDemo.Side.Right:
			    w = (float)UnityEngine.Random.Range(300, 440);
			    // Right and Left use a fixed x of 1420 or 80, with y between 166 and 669.
			    result = new Vector2(1420f, (float)UnityEngine.Random.Range(166, 670));
			    break;
		    
		    case MAUMenuWindowDemo.Side.Left:
		    default:
			    w = (float)UnityEngine.Random.Range(300, 440);
			    result = new Vector2(80f, (float)UnityEngine.Random.Range(166, 670));
			    break;
	    }
	    
	    // Positions with y under 200 and x under 400 are pushed to x = 400. An Up roll at (120,
	    // 50) becomes (400, 50), and a Left roll at (80, 180) becomes (400, 180).
	    if (result.y < 200f && result.x < 400f)
	    {
		    result.x = 400f;
	    }
	    
	    return result;
    }

    #endregion
    
    #region PAYWALL
    /// <summary>
    /// None must stay 0 and Up to Left must stay 1 to 4, since RollSide builds sides from those
    /// integers.
    /// </summary>
    private enum Side
    {
	    None,
	    Up,
	    Down,
	    Right,
	    Left
    }

    private void ShowPaywall()
    {
        // On Xbox One a separate viewport asset is opened.
        if (Application.platform == RuntimePlatform.XboxOne)
        {
            this.vp = MAUSL.OpenViewport("VX_BuyYesterdayOrigins_XBOX", false, false, true) as MAUViewportVideo;
        }
        else
        {
            this.vp = MAUSL.OpenViewport("VX_BuyYesterdayOrigins", false, false, true) as MAUViewportVideo;
        }
        // The video cannot be skipped or closed by the player, and it loops until ClosePaywall or
        // HidePaywall turns looping off.
        this.vp.AllowSkip = false;
        this.vp.m_LockCloseByPlayer = true;
        this.vp.videoPlayer.Loop = true;
        
        MAUWorld.Instance.UIController.MenuWindowManager.Show(MAUMenuWindowManager.Window.Demo);
        MAUWorld.Instance.SoundController.ResumeAllSound();
        
        // Restarts at the first text element while currentRow continues.
        this.current = 0;
        float w;
            
        Vector2 pos = this.Get(out w);
        
        TweenAlpha.Begin(this.background, 0.3f, 1f);
        
        this.text[current].Show(MAUWorld.Instance.Script.GetGeneralString("Menu_Demo_Sentence" + (currentRow + 1)).GetTranslatedText(String.Empty), pos, w);
        this.currentRow = (this.currentRow + 1) % MAX_ROW;

        // Setting initialized here lets Update start advancing sentences; HidePaywall clears it
        // again.
        this.initialized = true;

        MAUSL.UnlockInputAndShowCursor();
    }

    public void HidePaywall()
    {
	    if (this.vp != null && this.vp.videoPlayer != null)
	    {
		    this.vp.videoPlayer.Loop = false;
		    // Closes with false here, whereas ClosePaywall passes true.
		    this.vp.OnClose(false);
		    this.vp = null;

		    MAUViewportManager.Instance.CurrentViewport = null;
	    }

	    // Clearing initialized stops Update's sentence cycle. Because Initialize checks the same
	    // flag, a later Initialize call would run its body again.
	    this.initialized = false;
	    
	    this.text[current].HideNow();
    }

    private void GoToStore()
    {
    }
    #endregion
}
