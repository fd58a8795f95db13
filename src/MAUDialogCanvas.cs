/*
 * Builds, sizes and places a dialog speech balloon on a UI canvas. Show hides any current balloon
 * and starts the ShowBalloon coroutine, which applies the language font settings, seeds a
 * preferred width from the text length, iterates with MAUGUIUtils until the wrapped width settles,
 * measures line by line in CalculateSize and then places the balloon in CalculatePosition. The
 * balloon stays invisible (clear text, disabled image) until OnViewportOrItemOpenAnimationEnds
 * runs, either at once or after a viewport or use-with window finishes opening. An advance prompt
 * (gamepad A, mouse or touch icon) then appears after a delay that grows with the text length. It
 * is suppressed while buildingBalloon is true, and its side follows currentBalloonPosition.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class MAUDialogCanvas : MonoBehaviour
{
    /// <summary>
    /// Corner zone chosen for the balloon relative to the viewport; for the advance prompt only the
    /// LEFT or RIGHT half matters, as it picks which edge of the balloon the icon sits on.
    /// </summary>
    protected enum BalloonPosition: int { UP_LEFT, UP_RIGHT, DOWN_LEFT, DOWN_RIGHT }

    public Canvas dialogCanvas;
    public Text text;
    public Image imageBalloon;
    public RectTransform balloonRectTransform;
    public LayoutElement layoutElement;
    /// <summary>
    /// Lower bound applied both to the preferred width chosen in SelectPreferredBallonSize and to
    /// the final rect width in CalculateSize.
    /// </summary>
    public float minimumBalloonWidth;
    
    /// <summary>
    /// Size given to the balloon rect and layout element in Start, before any dialog has been
    /// measured.
    /// </summary>
    public Vector2 defautBalloonSize = new Vector2(800f, 200f);
    /// <summary>
    /// Added to the measured text size to get the balloon rect size; each ShowBalloon overwrites it
    /// from the language font settings.
    /// </summary>
    public Vector2 padding = new Vector2(80f, 50f);
    public float minimumLineHeight = 112f;
    /// <summary>
    /// Extra height added per line in CalculateSize on top of the font size and twice the line
    /// spacing.
    /// </summary>
    public float fontHeightFit = 8f;

    /// <summary>
    /// Character counts separating short, medium and long dialogs in SelectPreferredBallonSize; the
    /// first is expected to be no larger than the second.
    /// </summary>
    public int limitCharsShortMediumText = 30;
    public int limitCharsMediumLongText = 80;
 
    /// <summary>
    /// Indexed by the integer value of BallonPeakPosition; a value outside 0..Count-1 shows no
    /// peak.
    /// </summary>
    public List<MAUBalloonPeak> peaks;
    /// <summary>
    /// Gates both the gamepad A prompt and the mouse/touch icon, not only the gamepad one.
    /// </summary>
    public bool showAWhenUsingGamepad;
    public Image BitLeft;
    public Image BitRight;
	public Image mouseIcon;

    /// <summary>
    /// Set by CalculatePosition and SetPosition, read by ShowGamepadA and ShowMouseIcon to put the
    /// prompt on the balloon's right edge for the RIGHT zones and on its left edge otherwise.
    /// </summary>
    private BalloonPosition currentBalloonPosition = BalloonPosition.DOWN_RIGHT;
    /// <summary>
    /// Offset for the mouse/touch icon; on the left side its x is negated together with half the
    /// icon size.
    /// </summary>
    private Vector2 mouseIconOffset = new Vector2(-11, -8);
    /// <summary>
    /// Stored by ShowBalloon and read by OnViewportOrItemOpenAnimationEnds, which may run on a
    /// later frame from an event.
    /// </summary>
    protected BallonPeakPosition currentPeak;
    protected float currentPeakOffsetPercent;
    /// <summary>
    /// True from Show until ShowBalloon finishes its layout; while true both prompts refuse to
    /// appear. Hide also clears it.
    /// </summary>
    protected bool buildingBalloon;
    /// <summary>
    /// Handle of the running ShowBalloon, so a new Show can stop it before starting another.
    /// </summary>
    private Coroutine showBalloonCoroutine;

    /// <summary>
    /// Loaded lazily from Resources by the SpriteMouseClick and SpriteTouchClick properties.
    /// </summary>
    private Sprite spriteMouseClick;
    private Sprite spriteTouchClick;

    public bool BuildingBalloon { get { return buildingBalloon; } }

    #region MonoBehaviour

    void Awake()
    {
        // Paired with the RemoveListener in OnDestroy, so the handler is registered only while
        // this component exists.
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChanged);
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChanged);
    }

    /// <summary>
    /// While a balloon is visible, swaps the advance prompt for the new input mode by hiding it and
    /// re-showing it with no delay. Info canvases of the YES_NO type are left as they are. Returns
    /// false on every path.
    /// </summary>
    private bool OnInputModeChanged(GameEvent gameEvent, params object[] param)
    {
        if(this.imageBalloon.enabled)
        {
            if(this is MAUDialogCanvasInfo)
            {
                MAUDialogCanvasInfo infoThis = (MAUDialogCanvasInfo)this;
                if(infoThis.infoType == MAUDialogCanvasInfo.InfoType.YES_NO)
                    return false;
            }

            HideAdvanceDialogTip();
            ShowAdvanceDialogTip();
        }

        return false;
    }

    protected virtual void Start()
    {
        // Parks the balloon at a fixed anchored position with the default size on both the rect
        // and the layout element, before any dialog is shown.
        this.balloonRectTransform.anchoredPosition = new Vector2(1000, -500);
        this.balloonRectTransform.SetWidth(this.defautBalloonSize.x);
        this.balloonRectTransform.SetHeight(this.defautBalloonSize.y);
        this.layoutElement.preferredWidth = this.defautBalloonSize.x;
        this.layoutElement.preferredHeight = this.defautBalloonSize.y;
    }
	
	protected virtual void Update()
	{
	}
	
	#endregion
    #region Main

    /// <summary>
    /// Raises buildingBalloon before the coroutine starts, so ShowGamepadA and ShowMouseIcon stay
    /// inert while the layout runs over the following frames.
    /// </summary>
    public virtual void Show(string dialog, Vector2? fixedPosition = null, float fixedWidth = 0f,
        BallonPeakPosition peak = BallonPeakPosition.NoPeak, float offsetPercent = 0.2f)
    {
        // Hide first, so the previous balloon's peaks, prompt and pending Invoke calls are cleared
        // before the new one builds. The earlier coroutine is stopped as well.
        this.Hide();
        if(this.showBalloonCoroutine != null)
        {
            this.StopCoroutine(this.showBalloonCoroutine);
        }

		this.buildingBalloon = true;
        this.showBalloonCoroutine = this.StartCoroutine(this.ShowBalloon(dialog, fixedPosition, fixedWidth, peak, offsetPercent));
    }

    /// <summary>
    /// Makes the balloon invisible without deactivating its object. It hides every peak, makes the
    /// text transparent, disables the image and cancels pending prompt invocations. A ShowBalloon
    /// coroutine already running is not stopped here.
    /// </summary>
    public virtual void Hide()
    {
		this.buildingBalloon = false;

        if(this.peaks != null)
        {
            foreach(MAUBalloonPeak peak in this.peaks)
            {
                peak.Hide();
            }
        }

        this.text.color = Color.clear;
        this.imageBalloon.enabled = false;

        this.HideAdvanceDialogTip();
    }

    /// <summary>
    /// Acts only in gamepad mode with the prompt enabled. The shared MiniA icon is hidden only
    /// while it is parented to this balloon, so an icon another balloon owns is left alone.
    /// </summary>
    public virtual void HideGamepadA()
    {
        if (this.showAWhenUsingGamepad != true 
			|| MAUWorld.Instance.InputMode != MAUInputMode.GamePad)
        {
            return;
        }

        this.BitRight.enabled = false;
        this.BitLeft.enabled = false;

        if(MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == this.imageBalloon.gameObject.transform)
        {
            MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);            
        }

    }

    #endregion

    #region Balloon Show

    /// <summary>
    /// Shows the balloon animation.
    /// </summary>
    /// <returns>The balloon animation.</returns>
    /// <param name="dialog">Dialog.</param>
    /// <param name="fixedPosition">Fixed position.</param>
    /// <param name="fixedWidth">Fixed width.</param>
    /// <param name="peak">Indicates the side ou balloon peak</param>
    /// <param name="offsetPercent">Percent balloon peak offset in balloon size</param>
    private IEnumerator ShowBalloon(string dialog, Vector2? fixedPosition = null, float fixedWidth = 0f,
        BallonPeakPosition peak = BallonPeakPosition.NoPeak, float offsetPercent = 0.2f)
    {
        // The language font, size, offset, line spacing and padding are applied before any
        // measuring, because every width computed below depends on them.
        text.font = MAUWorld.Instance.UIController.GetLanguageFont();
        text.fontSize = MAUWorld.Instance.UIController.GetLanguageFontSizeSmall();
        text.rectTransform.anchoredPosition = MAUWorld.Instance.UIController.GetLanguageFontOffset();
        text.lineSpacing = MAUWorld.Instance.UIController.GetLanguageFontLineSpacing();
        padding =MAUWorld.Instance.UIController.GetLanguageFontPadding();
        
        // Seeds layoutElement.preferredWidth from the dialog length; the loop below refines it.
        SelectPreferredBallonSize(dialog, fixedWidth);

        // Frames are yielded around assigning the text, so Unity's layout and text generation can
        // update before anything is measured.
        yield return null;
        text.text = dialog;
        yield return null;

        // Each pass sets preferredWidth to the width MAUGUIUtils reports and yields a frame. The
        // loop ends once a success is confirmed by a second call a frame later. After 10 passes it
        // gives up and uses the last width plus 10 percent, so 700 becomes 770.
        float optimusWidth = 0.0f;
        int MAX_ITERATIONS = 10;
        int iteration = 0;
        while(true)
        {
            if(iteration >= MAX_ITERATIONS)
            {
                Debug.Log("[MAUDialogCanvas] No se ha conseguido encontrar un ajuste de texto adecuado");
                
                layoutElement.preferredWidth = optimusWidth * 1.1f;
                yield return null;
                
                break;
            }
            
            ++iteration;
            bool optimusReached = MAUGUIUtils.CalculateMultilineTextOptimusWidth(this.text, out optimusWidth);
            layoutElement.preferredWidth = optimusWidth;           
            if(optimusReached == false)
            {
                yield return null;
                continue;
            }
            else
            {
                yield return null;
                // This second check runs after layout has applied the new width; if it fails, the
                // next pass measures again.
                if(MAUGUIUtils.CalculateMultilineTextOptimusWidth(this.text, out optimusWidth) == true)
                {
                    break;
                }
            }
        }
        
        // CalculateSize leaves text.text holding a single line, so the full dialog is restored
        // before positioning.
        this.CalculateSize(dialog);
        this.text.text = dialog;
        this.CalculatePosition(fixedPosition);

        yield return null;
        this.currentPeak = peak;
        this.currentPeakOffsetPercent = offsetPercent;
        // Chooses when the balloon is revealed: after the use-with item window finishes opening if
        // one is showing, at once when no viewport is showing, and otherwise after the current
        // viewport's opening animation ends.
        if(MAUInventoryManager.Instance.UseWindowController.CurrentItemToUseWith != null 
            && MAUInventoryManager.Instance.UseWindowController.CurrentItemToUseWith.State == UIElementState.Showing)
        {
            MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsOpenAnimationEnd, OnViewportOrItemOpenAnimationEnds, true);
        }
        else if(MAUViewportManager.Instance.CurrentViewport == null || MAUViewportManager.Instance.CurrentViewport.State != UIElementState.Showing)
        {
            this.OnViewportOrItemOpenAnimationEnds(GameEvent.ViewportOpenAnimationEnds);
        }
        else
        {
            MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnViewportOrItemOpenAnimationEnds, true);
        }

        // The flag drops only here, so the prompt scheduled next can appear. The delay is 0.04 s
        // per character, so 50 characters give 2 s. If the handler ran synchronously above, this
        // call cancels its scheduling and replaces it.
        this.buildingBalloon = false;
        this.ShowAdvanceDialogTip(this.text.text.Length * 0.04f);
    }

    /// <summary>
    /// Raises the viewport open animation ends event.
    /// </summary>
    /// <returns><c>true</c>, if viewport open animation ends was called, <c>false</c> otherwise.</returns>
    /// <param name="param">Parameter.</param>
    protected virtual bool OnViewportOrItemOpenAnimationEnds(GameEvent gameEvent, params object[] param)
    {
        // Reveals the balloon and shows the peak chosen by currentPeak at the balloon's current
        // width, then schedules the prompt and sends DialogShowed with this canvas. Returns false.
        this.imageBalloon.enabled = true;
        this.text.color = Color.white;

        if(this.peaks != null
            && (int)this.currentPeak >= 0
            && (int)this.currentPeak < this.peaks.Count)
        {
            this.peaks[(int)this.currentPeak].Show(this.balloonRectTransform.GetWidth(), this.currentPeakOffsetPercent);
        }

        this.ShowAdvanceDialogTip(this.text.text.Length * 0.04f);
        MAUMessaging.Send(GameEvent.DialogShowed, this);

        return false;
    }

    #endregion
    #region Gamepad & Mouse Support

    /// <summary>
    /// Shows the A prompt only after layout, with the prompt enabled and in gamepad mode. It is
    /// placed at the balloon's right or left edge per currentBalloonPosition, so a 600-wide balloon
    /// on the right puts it at x = 600 + 24 - 7 = 617.
    /// </summary>
    public virtual void ShowGamepadA()
    {
        if (this.buildingBalloon != true 
            && this.showAWhenUsingGamepad == true
            && MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            // The icon is reparented even when it ends up hidden; this parent is what HideGamepadA
            // checks to recognise its own icon.
            MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(this.imageBalloon.gameObject.transform);

            float miniAIconSize = 48.0f;
            // The prompt is shown only with input unlocked, the input semaphore green and no
            // storyboard open; otherwise it is hidden.
            if(MAUWorld.Instance.LockInput != true && MAUWorld.Instance.InputSemaphoreIsGreen == true
                && MAUWorld.Instance.UIController.IsStoryBoardOpened == false)
            {
                if(this.currentBalloonPosition == BalloonPosition.DOWN_RIGHT
                    || this.currentBalloonPosition == BalloonPosition.UP_RIGHT)
                {
                    MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(this.balloonRectTransform.GetWidth() + miniAIconSize/2 - 7, -5 - MAUResolutionManager.HalfExtraBottomSpace), new Vector2(miniAIconSize, miniAIconSize));
                }
                else
                {
                    MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(-miniAIconSize/2 + 7, -5 - MAUResolutionManager.HalfExtraBottomSpace), new Vector2(miniAIconSize, miniAIconSize));
                }

                MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(true);
            }
            else
            {
                MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
            }
        }
    }

    /// <summary>
    /// Cancels both pending prompts, then shows the one for the current mode at once when delay is
    /// exactly 0, or schedules it after delay seconds. The mode is read when scheduling, not when
    /// the call fires. The strings must match the method names, since Invoke and CancelInvoke find
    /// them by name.
    /// </summary>
    public virtual void ShowAdvanceDialogTip(float delay = 0f)
    {
        CancelInvoke("ShowGamepadA");
        CancelInvoke("ShowMouseIcon");
        if(delay == 0f)
        {
            if(MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
            {
                ShowGamepadA();
            }
            else
            {
                ShowMouseIcon();
            }
        }
        else
        {
            Invoke(MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? "ShowGamepadA" : "ShowMouseIcon", delay);
        }
    }

    /// <summary>
    /// Pending invocations are cancelled first, so a scheduled call cannot re-show an icon that was
    /// just hidden.
    /// </summary>
    public virtual void HideAdvanceDialogTip()
    {
        CancelInvoke("ShowGamepadA");
        CancelInvoke("ShowMouseIcon");

        this.HideGamepadA();
		this.HideMouseIcon();
    }


    /// <summary>
    /// Loaded from Resources on first access and cached; if the load gives null, it is tried again
    /// on the next access.
    /// </summary>
    public Sprite SpriteMouseClick 
    {
        get 
        {
            if(spriteMouseClick == null)
                spriteMouseClick = Resources.Load<Sprite>("UI/Buttons/MOUSE_LClick");
            
            return spriteMouseClick;
        }
    }

    public Sprite SpriteTouchClick 
    {
        get 
        {
            if(spriteTouchClick == null)
                spriteTouchClick = Resources.Load<Sprite>("UI/Buttons/TOUCH_Click");
            
            return spriteTouchClick;
        }
    }

    /// <summary>
    /// Acts only in Mouse or Touch mode, with the prompt enabled, the icon assigned and the layout
    /// finished. Under the same input conditions as the gamepad prompt it picks the sprite for the
    /// mode and places the icon at (sizeDelta.x + 13, -8) on the right or (-13, -8) on the left. It
    /// then activates the icon and sets the Visible flag on the icon's Animator. Otherwise it hides
    /// the icon.
    /// </summary>
    public virtual void ShowMouseIcon()
    {
        if(this.buildingBalloon != true && this.showAWhenUsingGamepad == true)
        {
            if(MAUWorld.Instance.InputMode == MAUInputMode.Mouse || MAUWorld.Instance.InputMode == MAUInputMode.Touch)
            {
                if(mouseIcon != null)
                {
                    if(MAUWorld.Instance.LockInput != true && MAUWorld.Instance.InputSemaphoreIsGreen == true && MAUWorld.Instance.UIController.IsStoryBoardOpened == false)
                    {

                        float miniIconSize = 48.0f;
                        if(currentBalloonPosition == BalloonPosition.DOWN_RIGHT
                            || currentBalloonPosition == BalloonPosition.UP_RIGHT)
                        {
                            mouseIcon.rectTransform.anchoredPosition = new Vector2(balloonRectTransform.sizeDelta.x + miniIconSize/2 + mouseIconOffset.x, mouseIconOffset.y);
                        }
                        else
                        {
                            mouseIcon.rectTransform.anchoredPosition = new Vector2(-(miniIconSize/2 + mouseIconOffset.x), mouseIconOffset.y);
                        }

                        switch(MAUWorld.Instance.InputMode)
                        {
                            case MAUInputMode.Mouse:
                                mouseIcon.sprite = SpriteMouseClick;
                            break;
                            case MAUInputMode.Touch:
                                mouseIcon.sprite = SpriteTouchClick;
                            break;
                        }
                        
                        mouseIcon.gameObject.SetActive(true);
                        mouseIcon.GetComponent<Animator>().SetBool("Visible", true);                    
                    }
                    else
                    {
                        HideMouseIcon();
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Inactive icons are skipped, so the Animator is only touched on a live object; Visible is
    /// cleared before the object is deactivated.
    /// </summary>
    public virtual void HideMouseIcon()
    {
        if(this.showAWhenUsingGamepad == true && mouseIcon != null && mouseIcon.isActiveAndEnabled == true)
        {
            this.mouseIcon.GetComponent<Animator>().SetBool("Visible", false);
            this.mouseIcon.gameObject.SetActive(false);
        }
    }

    #endregion
    #region Balloon Size and Position

    /// <summary>
    /// Select the preferred ballon size based on the cast size
    /// </summary>
    /// <param name="dialog">Dialog.</param>
    protected virtual void SelectPreferredBallonSize(string dialog, float fixedWidth)
    {
        // Height is opened to the full reference height so that only width constrains wrapping
        // while measuring; CalculateSize sets the real height later.
        this.layoutElement.preferredHeight = MAUConstants.REFERENCE_RESOLUTION_HEIGHT;

        // A nonzero fixedWidth wins, then 1400 for a long word in a short phrase, then a random
        // width by length band. With limits 30 and 80, a 20-character dialog gets 500–599, a
        // 50-character one 600–899 and one of 80 or more 900–1199; integer Random.Range excludes
        // its upper bound.
        if(fixedWidth != 0)
        {
            this.layoutElement.preferredWidth = fixedWidth;
        }
        else if(this.CheckLongWordInShortPhrase(dialog))
        {
            Debug.LogWarning("[MAUDialogCanvas::SelectPreferredBallonSize] Cuidado! Palabra tocha en frase corta...");
            this.layoutElement.preferredWidth = 1400;
        }
        else
        {
            if(this.limitCharsShortMediumText <= this.limitCharsMediumLongText)
            {
                if(dialog.Length <= this.limitCharsShortMediumText)
                {
                    this.layoutElement.preferredWidth = Random.Range(500, 600);
                }
                else if(dialog.Length >= this.limitCharsMediumLongText)
                {
                    this.layoutElement.preferredWidth = Random.Range(900, 1200);
                }
                else
                {
                    this.layoutElement.preferredWidth = Random.Range(600, 900);
                }
            }
            else
            {
                Debug.LogWarning("[MAUDialogCanvas::SelectPreferredBallonSize] Review the text size limits, they are reversed");
                this.layoutElement.preferredWidth = Random.Range(500, 1200);
            }
        }

        // The minimum width applies over every branch, fixedWidth included.
        this.layoutElement.preferredWidth = Mathf.Max(this.minimumBalloonWidth, this.layoutElement.preferredWidth);
    }

    /// <summary>
    /// Check if the text have a long word in short phrase (phrase small in text but bigger in font)
    /// </summary>
    /// <returns><c>true</c>, if long word in short phrase was checked, <c>false</c> otherwise.</returns>
    /// <param name="phrase">Phrase.</param>
    private bool CheckLongWordInShortPhrase(string phrase)
    {
        // Splits on single spaces only, so repeated spaces give empty words and other whitespace
        // does not separate them. Fewer than 14 pieces with any one of 25 or more characters
        // counts as a long word in a short phrase.
        string[] words = phrase.Split(' ');

        // If this is a short text
        if(words.Length < 14)
        {
            for(int i = 0; i < words.Length; ++i)
            {
                if(words[i].Length >= 25)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Measures each wrapped line by putting it alone into the text and reading preferredWidth; the
    /// widest line plus padding.x, floored at minimumBalloonWidth, becomes the width. Each line
    /// adds fontSize + fontHeightFit + 2 × lineSpacing, so 3 lines at size 40, fit 8 and spacing 1
    /// give 150, plus padding.y. The generator must still hold the full dialog's lines on entry.
    /// </summary>
    protected virtual void CalculateSize(string dialog)
    {
        // Taken once, while the full dialog is laid out, before the loop starts replacing
        // text.text.
        UILineInfo[] linesInfo = this.text.cachedTextGenerator.GetLinesArray();
        Vector2 dialogSize = Vector2.zero;
        
        for(int i = 0; i < linesInfo.Length; ++i)
        {
            // The clamp keeps the substring length from going negative.
            int nextLineStartCharIdx = (i < linesInfo.Length - 1) ? linesInfo[i + 1].startCharIdx : dialog.Length; 
            this.text.text = dialog.Substring(linesInfo[i].startCharIdx, Mathf.Clamp(nextLineStartCharIdx - linesInfo[i].startCharIdx, 0, dialog.Length));
            dialogSize.x = this.text.preferredWidth > dialogSize.x ? this.text.preferredWidth : dialogSize.x;
            dialogSize.y += this.text.fontSize + this.fontHeightFit + this.text.lineSpacing * 2f;
        }
        
        this.balloonRectTransform.SetWidth(Mathf.Max(this.minimumBalloonWidth, dialogSize.x + this.padding.x));
        this.balloonRectTransform.SetHeight(dialogSize.y + this.padding.y);
		// The layout element gets the text height without padding, while the rect gets it with
		// padding.
		this.layoutElement.preferredHeight = dialogSize.y;
    }

    /// <summary>
    /// Takes the top-left corner, with y measured downward and negated for anchoredPosition, from
    /// one of three sources: the fixed position, a corner zone beside the current viewport, or
    /// bottom centre of the reference resolution with the bottom edge 40 above the bottom. The
    /// fixed and fallback cases set the zone to DOWN_RIGHT, so the prompt goes on the right.
    /// </summary>
    public virtual void CalculatePosition(Vector2? fixedPosition)
    {
        if(fixedPosition != null)
        {
            this.balloonRectTransform.anchoredPosition = new Vector2(fixedPosition.Value.x, -fixedPosition.Value.y);
            this.currentBalloonPosition = BalloonPosition.DOWN_RIGHT;
        }
        else if(MAUViewportManager.Instance.CurrentViewport != null)
        {
            float horizontalPosition = this.balloonRectTransform.anchoredPosition.x;
            float verticalPosition = this.balloonRectTransform.anchoredPosition.y;
            // The zone decides both the placement here and, later, the side of the advance prompt.
            this.currentBalloonPosition = this.CalcBalloonZone();
            switch(this.currentBalloonPosition)
            {
                case BalloonPosition.UP_LEFT:
                    horizontalPosition = this.CalcHorizontalLeftPosition(this.balloonRectTransform.rect.width);
                    verticalPosition = this.CalcVerticalUpPosition(this.balloonRectTransform.rect.height);
                    break;
                case BalloonPosition.UP_RIGHT:
                    horizontalPosition = this.CalcHorizontalRightPosition(this.balloonRectTransform.rect.width);
                    verticalPosition = this.CalcVerticalUpPosition(this.balloonRectTransform.rect.height);
                    break;
                case BalloonPosition.DOWN_LEFT:
                    horizontalPosition = this.CalcHorizontalLeftPosition(this.balloonRectTransform.rect.width);
                    verticalPosition = this.CalcVerticalDownPosition(this.balloonRectTransform.rect.height);
                    break;
                case BalloonPosition.DOWN_RIGHT:
                    horizontalPosition = this.CalcHorizontalRightPosition(this.balloonRectTransform.rect.width);
                    verticalPosition = this.CalcVerticalDownPosition(this.balloonRectTransform.rect.height);
                    break;
            }
            this.balloonRectTransform.anchoredPosition = new Vector2(horizontalPosition, -verticalPosition);
        }
        else
        {
            this.balloonRectTransform.anchoredPosition = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH / 2.0f - this.balloonRectTransform.rect.width / 2.0f, - MAUConstants.REFERENCE_RESOLUTION_HEIGHT + this.balloonRectTransform.rect.height + 40.0f);
            this.currentBalloonPosition = BalloonPosition.DOWN_RIGHT;
        }

        // Adjust position to pivot point "center"
        this.balloonRectTransform.anchoredPosition += new Vector2(this.balloonRectTransform.sizeDelta.x / 2, -this.balloonRectTransform.sizeDelta.y / 2);

        // The reference clamp is skipped when the aspect ratio is Other. The safe-area clamp
        // always runs last, so it wins.
        if(MAUResolutionManager.aspectRatio != AspectRatio.Other)
        {
            this.ClampToReferenceResolution(this.balloonRectTransform);
        }
        this.ClampSafetyArea(this.balloonRectTransform);
    }

    public void SetPosition(Vector2 position, float yOffset = 0)
    {
        SetPosition(position.x, position.y, yOffset);
    }

    /// <summary>
    /// Treats (x, y) as the top-left corner measured downward and converts it to the centre pivot.
    /// It then shifts down by half the gap between the whole-screen and reference heights, so a 120
    /// gap moves it 60 down, and clamps to the safe area. yOffset is added after the clamp, so the
    /// clamp does not limit it. The prompt side is reset to right.
    /// </summary>
    public virtual void SetPosition(float x, float y, float yOffset = 0)
    {
        this.balloonRectTransform.anchoredPosition = new Vector2(x, -y);
        this.currentBalloonPosition = BalloonPosition.DOWN_RIGHT;

        // Adjust position to pivot point "center"
        this.balloonRectTransform.anchoredPosition += new Vector2(this.balloonRectTransform.sizeDelta.x / 2, -this.balloonRectTransform.sizeDelta.y / 2);

        this.balloonRectTransform.anchoredPosition = new Vector2(
			this.balloonRectTransform.anchoredPosition.x, 
			this.balloonRectTransform.anchoredPosition.y - (MAUResolutionManager.WholeScreenReferenceResolution.y - MAUConstants.REFERENCE_RESOLUTION_HEIGHT) * 0.5f);
		
        this.ClampSafetyArea(this.balloonRectTransform);
        this.balloonRectTransform.anchoredPosition += new Vector2(0, yOffset);
    }

    /// <summary>
    /// Clamps to reference resolution.
    /// </summary>
    /// <param name="rect">Rect.</param>
    protected virtual void ClampToReferenceResolution(RectTransform rect)
    {
        // Expects a centre pivot with y running from 0 at the top to -REFERENCE_RESOLUTION_HEIGHT
        // at the bottom, and keeps a 48 by 32 margin. Each axis is corrected once, against the
        // first side found out of range. For a 600-wide balloon at x 250, 250 - 300 - 48 < 0, so x
        // becomes 348.
        float halfWidth = rect.GetWidth() * 0.5f;
        float halfHeight = rect.GetHeight() * 0.5f;
        Vector2 safetyMargin = new Vector2(48f, 32f);

        // Horizontal out of screen
        if(rect.anchoredPosition.x - halfWidth - safetyMargin.x < 0)
        {
            rect.anchoredPosition = new Vector2(halfWidth + safetyMargin.x, rect.anchoredPosition.y);
        }
        else if(rect.anchoredPosition.x + halfWidth + safetyMargin.x > MAUConstants.REFERENCE_RESOLUTION_WIDTH)
        {
            rect.anchoredPosition = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH - halfWidth - safetyMargin.x, rect.anchoredPosition.y);
        }

        // Vertical out of screen
        if(rect.anchoredPosition.y + halfHeight + safetyMargin.y > 0)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, - halfHeight - safetyMargin.y);
        }
        else if(rect.anchoredPosition.y - halfHeight - safetyMargin.y < -MAUConstants.REFERENCE_RESOLUTION_HEIGHT)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -MAUConstants.REFERENCE_RESOLUTION_HEIGHT + halfHeight + safetyMargin.y);
        }
    }

    /// <summary>
    /// Clamps to screen area.
    /// </summary>
    /// <param name="rect">Rect.</param>
    protected virtual void ClampSafetyArea(RectTransform rect)
    {
        // Same correction against MAUResolutionManager.safeAreaRect with no margin. Its y is
        // negated, so the area's top is at safetyArea.y and its bottom at safetyArea.y - height.
        float halfWidth = rect.GetWidth() * 0.5f;
        float halfHeight = rect.GetHeight() * 0.5f;
        Rect safetyArea = new Rect(
			MAUResolutionManager.safeAreaRect.x,
			-MAUResolutionManager.safeAreaRect.y,
			MAUResolutionManager.safeAreaRect.width,
			MAUResolutionManager.safeAreaRect.height);

        // Horizontal out of screen
        if(rect.anchoredPosition.x - halfWidth < safetyArea.x)
        {
            rect.anchoredPosition = new Vector2(safetyArea.x + halfWidth , rect.anchoredPosition.y);
        }
        else if(rect.anchoredPosition.x + halfWidth > safetyArea.xMax)
        {
            rect.anchoredPosition = new Vector2(safetyArea.xMax - halfWidth, rect.anchoredPosition.y);
        }

        // Vertical out of screen
        if(rect.anchoredPosition.y + halfHeight > safetyArea.y)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, safetyArea.y - halfHeight);
        }
        else if(rect.anchoredPosition.y - halfHeight < safetyArea.y - safetyArea.height)
        {
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, safetyArea.y - safetyArea.height + halfHeight);
        }
    }

    /// <summary>
    /// Calculate how to show the dialog balloon using the current viewport position
    /// </summary>
    /// <returns>The balloon zone.</returns>
    protected virtual BalloonPosition CalcBalloonZone()
    {
        // Compares the free space around the current viewport inside the reference resolution and
        // picks the roomier horizontal and vertical sides; ties go to RIGHT and DOWN. A viewport
        // at x 200 and 1000 wide in a 1920 width leaves 200 on the left against 720 on the right,
        // so RIGHT. CurrentViewport must not be null, which CalculatePosition checks before
        // calling.
        Rect currentViewportRect = new Rect(MAUViewportManager.Instance.CurrentViewport.OriginalX,
            MAUViewportManager.Instance.CurrentViewport.OriginalY,
            MAUViewportManager.Instance.CurrentViewport.OriginalWidth,
            MAUViewportManager.Instance.CurrentViewport.OriginalHeight);

        float topGap = currentViewportRect.yMin;
        float bottomGap = MAUConstants.REFERENCE_RESOLUTION_HEIGHT - currentViewportRect.yMax;
        float leftGap = currentViewportRect.xMin;
        float rightGap = MAUConstants.REFERENCE_RESOLUTION_WIDTH - currentViewportRect.xMax;

        if(leftGap > rightGap)
        {
            if(topGap > bottomGap)
            {
                return BalloonPosition.UP_LEFT;    
            }
            else
            {
                return BalloonPosition.DOWN_LEFT;
            }
        }
        else
        {
            if(topGap > bottomGap)
            {
                return BalloonPosition.UP_RIGHT;
            }
            else
            {
                return BalloonPosition.DOWN_RIGHT;
            }
        }
    }

    protected virtual float CalcHorizontalLeftPosition(float fRectTransformWidth)
    {
        // The balloon's right edge lands DIALOG_OVERLAP_HORIZONTAL_PERCENTAGE of its width inside
        // the viewport's left edge, but its left edge is kept at least
        // DIALOG_EDGE_MINIMUM_DISTANCE from the screen's left.
        float horizontalPosition = MAUViewportManager.Instance.CurrentViewport.OriginalX - fRectTransformWidth + fRectTransformWidth * MAUConstants.DIALOG_OVERLAP_HORIZONTAL_PERCENTAGE;
        if(horizontalPosition < MAUConstants.DIALOG_EDGE_MINIMUM_DISTANCE)
        {
            horizontalPosition = MAUConstants.DIALOG_EDGE_MINIMUM_DISTANCE;
        }
        return horizontalPosition;
    }

    protected virtual float CalcHorizontalRightPosition(float fRectTransformWidth)
    {
        // The left edge lands the same fraction of the width inside the viewport's right edge. If
        // the right edge would pass the reference width, it is pulled back to end
        // DIALOG_EDGE_MINIMUM_DISTANCE short of it.
        float horizontalPosition = MAUViewportManager.Instance.CurrentViewport.OriginalX + MAUViewportManager.Instance.CurrentViewport.OriginalWidth - fRectTransformWidth * MAUConstants.DIALOG_OVERLAP_HORIZONTAL_PERCENTAGE;
        if(horizontalPosition + fRectTransformWidth > MAUConstants.REFERENCE_RESOLUTION_WIDTH)
        {
            horizontalPosition = MAUConstants.REFERENCE_RESOLUTION_WIDTH - fRectTransformWidth - MAUConstants.DIALOG_EDGE_MINIMUM_DISTANCE;
        }
        return horizontalPosition;
    }

    protected virtual float CalcVerticalUpPosition(float fRectTransformHeight)
    {
        float _bottomSpace = MAUResolutionManager.BottomSpace;
        // The bottom edge overlaps the viewport's top by DIALOG_OVERLAP_VERTICAL_UP. The top is
        // kept no higher than the minimum distance adjusted by BottomSpace and twice
        // ExtraBottomSpace.
        float verticalPosition = MAUViewportManager.Instance.CurrentViewport.OriginalY - fRectTransformHeight + MAUConstants.DIALOG_OVERLAP_VERTICAL_UP;
        if(verticalPosition < MAUConstants.DIALOG_EDGE_MINIMUM_DISTANCE - _bottomSpace + MAUResolutionManager.ExtraBottomSpace * 2.0f)
        {
            verticalPosition = MAUConstants.DIALOG_EDGE_MINIMUM_DISTANCE - _bottomSpace + MAUResolutionManager.ExtraBottomSpace * 2.0f;
        }
        return verticalPosition;
    }

    protected virtual float CalcVerticalDownPosition(float fRectTransformHeight)
    {
        float _bottomSpace = MAUResolutionManager.BottomSpace;
        // The top edge overlaps the viewport's bottom by DIALOG_OVERLAP_VERTICAL_DOWN. If the
        // bottom edge passes the adjusted reference height, the balloon moves up so its bottom
        // sits DIALOG_EDGE_MINIMUM_DISTANCE above that limit.
        float verticalPosition = MAUViewportManager.Instance.CurrentViewport.OriginalY + MAUViewportManager.Instance.CurrentViewport.OriginalHeight - MAUConstants.DIALOG_OVERLAP_VERTICAL_DOWN;
        if(verticalPosition + fRectTransformHeight > MAUConstants.REFERENCE_RESOLUTION_HEIGHT - _bottomSpace + MAUResolutionManager.ExtraBottomSpace * 2.0f)
        {
            verticalPosition = MAUConstants.REFERENCE_RESOLUTION_HEIGHT - fRectTransformHeight - MAUConstants.DIALOG_EDGE_MINIMUM_DISTANCE - _bottomSpace + MAUResolutionManager.ExtraBottomSpace * 2.0f;
        }
        return verticalPosition;
    }
    
    /// <summary>
    /// Returns the layout element's preferred width, not the rect width set in CalculateSize, which
    /// includes padding.
    /// </summary>
    public virtual float GetWidth()
    {
        return this.layoutElement.preferredWidth;
    }

    #endregion
}
