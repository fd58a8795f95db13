/*
 * Animates the size and position of a player portrait button by replacing two MAUAnimatedVector2
 * animators, whose current values Update applies to the Image's RectTransform each frame. Pointer
 * enter and exit broadcast HighlightInventoryItem, and each listening button works out its own
 * target from Selected, Focused and whether the sender is itself, another player button or
 * something else. The swap and grow coroutines run animations in stages and set flags that
 * suppress highlight reactions while they run. Show(false) locks the visual status, so highlight
 * events and mode changes are ignored until Show(true). The grow animation ends by playing a
 * dialog line, and when that dialog ends, control passes to this button's player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MAUPlayerButton : MonoBehaviour {

	private Image playerImage;
	
	/// <summary>
	/// Selected sizes apply while this button is the selected player: "big" when it is the
	/// highlight source, "small" when a non-player item is highlighted.
	/// </summary>
	public Vector2 normalSizeSelected = new Vector2(168f, 177f);
	public Vector2 bigSizeSelected = new Vector2(212f, 223f);
	public Vector2 smallSizeSelected = new Vector2(118f, 124f);
	public Vector2 normalSizeUnselected = new Vector2(96f, 101f);
	public Vector2 bigSizeUnselected = new Vector2(128f, 134f);
	public Vector2 smallSizeUnselected = new Vector2(72f, 76f);
	
    /// <summary>
    /// Each animation picks the Out time and ease when the width shrinks (current x greater than
    /// target x) and the In ones otherwise.
    /// </summary>
    public float highlightAniTimeOut = 0.15f;
    public float highlightAniTimeIn = 0.15f;

	public MAUEasingType highlightAniEaseOut = MAUEasingType.SineEaseInOut;
	public MAUEasingType highlightAniEaseIn = MAUEasingType.SineEaseInOut;
	public MAUEasingType growToCenterEase = MAUEasingType.SineEaseInOut;

    /// <summary>
    /// Animators are replaced rather than edited, so starting a new one cancels the old one
    /// mid-way, beginning from the rect's current value.
    /// </summary>
    private MAUAnimatedVector2 itemSizeAnimator;
    private MAUAnimatedVector2 itemPositionAnimator;

	public bool SwapAnimationRunning { get { return swapAnimationRunning; } }
	public bool GrowAnimationRunning { get { return growAnimationRunning; } }

	public bool AnimationsRunning { get { return swapAnimationRunning || growAnimationRunning; } }

    public int playerId = 1;

	public bool Selected;
	public bool Focused;
    public Vector3 Center;
    public float Radius;
	
    private bool swapAnimationRunning = false;
	private bool growAnimationRunning = false;
    /// <summary>
    /// Set by Show(false); while true, OnHighlightInventoryItem and SetButtonMode return at once.
    /// </summary>
    private bool visualStatusLocked = false;


    void Start () {

		playerImage = GetComponent<Image>();

		// Registered here and removed in OnDestroy, so a destroyed button stops receiving
		// highlight broadcasts.
		MAUMessaging.AddListener(GameEvent.HighlightInventoryItem, OnHighlightInventoryItem);
	}

	void OnDestroy(){

		MAUMessaging.RemoveListener(GameEvent.HighlightInventoryItem, OnHighlightInventoryItem);
	}
	
	void Update () {
		
		if (itemSizeAnimator != null) {

            if(!itemSizeAnimator.IsDone) {
                playerImage.rectTransform.SetSize(itemSizeAnimator.Value);

                // On touch, a selected button that is focused while an animation heads anywhere
                // other than bigSizeSelected is retargeted toward big from its current size.
                if(Focused && Selected && itemSizeAnimator.EndValue != bigSizeSelected && MAUWorld.Instance.InputMode == MAUInputMode.Touch) {
                    itemSizeAnimator = new MAUAnimatedVector2(playerImage.rectTransform.GetSize(), bigSizeSelected, highlightAniTimeIn, highlightAniEaseIn);
                }

            }
            else {
                // A finished size animator is dropped; the position animator below is kept but no
                // longer applied once done.
                itemSizeAnimator = null;
            }
		}

        if (itemPositionAnimator != null && !itemPositionAnimator.IsDone) {
            playerImage.rectTransform.anchoredPosition = itemPositionAnimator.Value;
        }
	}

	public void OnPointerEnter(){
		
		// Hover is ignored while a dialog is working or an item is being dragged, so Focused does
		// not change then.
		if (MAUDialogManager.Instance.IsWorking) {
			return;
		}
		
		if (MAUInventoryManager.Instance.IsDragging){
			return;
		}

		Focused = true;

		// The highlight message carries this button as its source, which is how listeners tell
		// "source == this".
		MAUMessaging.Send(GameEvent.UIFocusChange, new object[] {this.gameObject});
        MAUMessaging.Send(GameEvent.HighlightInventoryItem, new object[] {this});

        ShowA();
    }
	
	//  PLAYER GROW ANIMATIONS ============================================================
    IEnumerator SwapAnimation() {
		// Stage one shrinks the button for 0.15 s (selected to 144x151 at (-24,28), unselected to
		// 86x90 at (53,-57)). Stage two moves it to its resting layout. The flag is cleared right
		// after stage two starts, not when it finishes.
		swapAnimationRunning = true;

		Vector2 currentSize = playerImage.rectTransform.GetSize();
		
		if (Selected) {
            itemSizeAnimator = new MAUAnimatedVector2(currentSize, new Vector2(144, 151), 0.15f, highlightAniEaseIn);
			itemPositionAnimator = new MAUAnimatedVector2(playerImage.rectTransform.anchoredPosition, new Vector2(-24f, 28f), 0.15f, MAUEasingType.Linear) { EasingType = highlightAniEaseIn };
		} else {
            itemSizeAnimator = new MAUAnimatedVector2(currentSize, new Vector2(86, 90), 0.15f, highlightAniEaseIn);
			itemPositionAnimator = new MAUAnimatedVector2(playerImage.rectTransform.anchoredPosition, new Vector2(53f, -57f), 0.15f, MAUEasingType.Linear) { EasingType = highlightAniEaseIn };
		}
		
		// The wait matches the stage-one duration, so stage two starts from the size stage one
		// reached.
		yield return new WaitForSeconds(0.15f);
		
		currentSize = playerImage.rectTransform.GetSize();
		
		if (Selected) {

            // On touch, a selected button settles at normal size regardless of focus; with other
            // input, focus makes it big.
            if(MAUWorld.Instance.InputMode == MAUInputMode.Touch) {
                itemSizeAnimator = new MAUAnimatedVector2(currentSize, normalSizeSelected, 0.15f, highlightAniEaseOut);
            }
            else {
                itemSizeAnimator = new MAUAnimatedVector2(currentSize, Focused ? bigSizeSelected : normalSizeSelected, 0.15f, highlightAniEaseOut);
            }

            itemPositionAnimator = new MAUAnimatedVector2(playerImage.rectTransform.anchoredPosition, new Vector2(-12f, 8f), 0.15f, MAUEasingType.Linear) { EasingType = highlightAniEaseOut };
        } else {
			
			// A later sibling draws on top, so a focused unselected button is brought forward and
			// an unfocused one is sent behind.
			if (Focused) {
				transform.SetAsLastSibling();
			} else {
				transform.SetAsFirstSibling();
			}

			itemSizeAnimator = new MAUAnimatedVector2(currentSize, Focused ? bigSizeUnselected : normalSizeUnselected, 0.15f, highlightAniEaseOut);
			itemPositionAnimator = new MAUAnimatedVector2(playerImage.rectTransform.anchoredPosition, new Vector2(44, -36), 0.15f, MAUEasingType.Linear) { EasingType = highlightAniEaseOut };
		}
		
		swapAnimationRunning = false;
	}


    public void LaunchSwapAnimation(){

		// A swap is not started while the grow animation runs.
		if (!growAnimationRunning) {
			StartCoroutine(SwapAnimation());
		}
	}
    
    public void OnPointerExit(){
		
		if (MAUInventoryManager.Instance.IsDragging){
			return;
		}

        Focused = false;
        
        // A null parameter means nothing is highlighted, and listeners return to their normal
        // sizes.
        MAUMessaging.Send(GameEvent.UIFocusChange, null);
        MAUMessaging.Send(GameEvent.HighlightInventoryItem, null);

        HideA();
    }
    
    private bool OnHighlightInventoryItem(GameEvent gameEvent, params object[] param) {
		
		if (visualStatusLocked)
			return false;
		
		// Simple mode changes only size; Double mode also moves the button and is skipped while a
		// swap animates.
		if (MAUInventoryManager.Instance.playerButtonsMode == PlayerButtonsMode.Simple) {
			SinglePlayerHighlightAnimation(param);
		} else if (!swapAnimationRunning) { // if they are animating, forget it
            DoublePlayerHighlightAnimation(param);
		}

		return false;
	}
	
	/// <summary>
	/// Only the selected button reacts. Example: the pointer enters this button, so source == this
	/// gives bigSizeSelected 212x223; the width goes from 168 up to 212, so the In time and ease
	/// apply.
	/// </summary>
	private void SinglePlayerHighlightAnimation(object[] param) {
		
		if (Selected) {
			
            Vector2 currentSize = playerImage.rectTransform.GetSize();
            Vector2 size = currentSize;

            if(param == null) {
                size = normalSizeSelected;
            }
            else {
                Object source = (Object)param[0];
                if (source is MAUPlayerButton && source != this) {
                    size = normalSizeSelected;
                }
                else {
                    size = source == this ? bigSizeSelected : smallSizeSelected;
                }
            }

			itemSizeAnimator = new MAUAnimatedVector2(currentSize, size, 
				currentSize.x > size.x ? highlightAniTimeOut : highlightAniTimeIn, 
				currentSize.x > size.x ? highlightAniEaseOut : highlightAniEaseIn);
		}
	}
	
	/// <summary>
	/// Resting offsets are (-12,8) when selected and (44,-36) when not. A highlight from a
	/// non-player source shrinks both buttons and slides them to (0,8) or (24,-20).
	/// </summary>
	private void DoublePlayerHighlightAnimation(object[] param) {
		
		if (growAnimationRunning)
			return;

        Vector2 currentSize = playerImage.rectTransform.GetSize();
        Vector2 size = currentSize;
        Vector2 currentPosition = playerImage.rectTransform.anchoredPosition;
        Vector2 position = currentPosition;

        if (param == null) {
			size = Selected ? normalSizeSelected : normalSizeUnselected;
            position = Selected ? new Vector2(-12f, 8f) : new Vector2(44f, -36f);
		} else {
            Object source = (UnityEngine.Object)param[0];
			if (source is MAUPlayerButton && source != this) {
                size = Selected ? normalSizeSelected : normalSizeUnselected;
                position = Selected ? new Vector2(-12f, 8f) : new Vector2(44f, -36f);
			} else if (source == this) {			
                // A hovered unselected button keeps its normal size here; it grows only in
                // SwapAnimation's second stage.
                size = Selected ? bigSizeSelected : normalSizeUnselected;
                position = Selected ? new Vector2(-12f, 8f) : new Vector2(44f, -36f);
			} else {			
                size = Selected ? smallSizeSelected : smallSizeUnselected;
                position = Selected ? new Vector2(0f, 8f) : new Vector2(24f, -20f);
			}
		}

        itemSizeAnimator = new MAUAnimatedVector2(currentSize, size, 
			currentSize.x > size.x ? highlightAniTimeOut : highlightAniTimeIn, 
			currentSize.x > size.x ? highlightAniEaseOut : highlightAniEaseIn);

        // The width comparison also drives the position animator, so size and position share one
        // duration and ease.
        itemPositionAnimator = new MAUAnimatedVector2(currentPosition, position,
            currentSize.x > size.x ? highlightAniTimeOut : highlightAniTimeIn,
            MAUEasingType.Linear) { EasingType = currentSize.x > size.x ? highlightAniEaseOut : highlightAniEaseIn };
    }

	/// <summary>
	/// Simple mode puts the selected button at the origin and collapses the unselected one to zero
	/// size. Double mode uses the resting offsets. With animate false, the values are written
	/// directly.
	/// </summary>
	public void SetButtonMode(PlayerButtonsMode mode, bool animate = true){
		
		if (visualStatusLocked)
			return;

        // Before Start assigns playerImage, the animation start values fall back to zero.
        Vector2 currentSize = playerImage != null ? playerImage.rectTransform.GetSize() : Vector2.zero;
        Vector2 size = currentSize;
        Vector2 currentPosition = playerImage != null ? playerImage.rectTransform.anchoredPosition : Vector2.zero;
        Vector2 position = currentPosition;

        if (mode == PlayerButtonsMode.Simple) {

            if (Selected) {
                size = Focused ? bigSizeSelected : normalSizeSelected;
                position = Vector2.zero;
            }
            else {
                size = Vector2.zero;
                position = Vector2.zero;
            }

        } else if (mode == PlayerButtonsMode.Double) {
			
			if (Selected) {
				
				size = Focused ? bigSizeSelected : normalSizeSelected;
                position = new Vector2(-12f, 8f);
                // Moves the selected portrait last among its siblings, so it draws above the
                // unselected one.
                transform.SetAsLastSibling();
                
            }
            else {
			
                size = normalSizeUnselected;
                position = new Vector2(44f, -36f);
            }
		}

        if (animate) {

            itemSizeAnimator = new MAUAnimatedVector2(currentSize, size, 
				currentSize.x > size.x ? highlightAniTimeOut : highlightAniTimeIn, 
				currentSize.x > size.x ? highlightAniEaseOut : highlightAniEaseIn);

            itemPositionAnimator = new MAUAnimatedVector2(currentPosition, position, 
				currentSize.x > size.x ? highlightAniTimeOut : highlightAniTimeIn, 
				MAUEasingType.Linear) { EasingType = currentSize.x > size.x ? highlightAniEaseOut : highlightAniEaseIn };
		
		} else {

            playerImage.rectTransform.SetSize(size);
            playerImage.rectTransform.anchoredPosition = position;
        }
	}
    
    public IEnumerator SetButtonModeDelayed(PlayerButtonsMode mode, float delay) {

        yield return new WaitForSeconds(delay);
		
		SetButtonMode(mode, true);
	}
	
	public void Show (bool show){
		
		// Show(true) unlocks the button, then reapplies the inventory's current mode after the
		// inventory hide time if the inventory is hiding, or with no delay otherwise.
		visualStatusLocked = !show;
		
		if (show) {
			StartCoroutine(SetButtonModeDelayed(MAUInventoryManager.Instance.playerButtonsMode, MAUInventoryManager.Instance.State == UIElementState.Hidding ? MAUInventoryManager.Instance.animationInventoryHideTime : 0.0f));
		} else {

            // Hiding animates only the position, toward zero. Any positive width exceeds the
            // target 0, so the Out time and ease are used.
            float currentSize = playerImage.rectTransform.GetWidth();
            float size = 0.0f;

            Vector2 currentPosition = playerImage.rectTransform.anchoredPosition;
            Vector2 position = Vector2.zero;

            itemPositionAnimator = new MAUAnimatedVector2(currentPosition, position, 
                currentSize > size ? highlightAniTimeOut : highlightAniTimeIn, 
                MAUEasingType.Linear) { EasingType = currentSize > size ? highlightAniEaseOut : highlightAniEaseIn };
        }
    }
    
    public void OnChangeGrowAnimation(){
		StartCoroutine(OnChangeGrowAnimationCoroutine());
	}
	
	public IEnumerator OnChangeGrowAnimationCoroutine(){
			
		growAnimationRunning = true;
		// Focus is captured once, so a pointer exit during the 0.45 s sequence does not change
		// which branch runs.
		bool IsThisButtonFocused = Focused;

		HideA();

        // On 4:3 screens with the special flag set, a 0.3 veil is shown first.
        if (MAUResolutionManager.aspectRatio == AspectRatio._4_3 && MAUConstants.SPECIAL_BEHAVIOUR_4_3) {
            MAUWorld.Instance.ShowVeil(0.3f);
        }

        Vector2 currentSize = playerImage != null ? playerImage.rectTransform.GetSize() : Vector2.zero;
		Vector2 currentPosition = playerImage != null ? playerImage.rectTransform.anchoredPosition : Vector2.zero;
		Vector2 targetSize = bigSizeSelected;
		Vector2 targetPosition = Vector2.zero;
        float aniTime = 0.15f;

		if (IsThisButtonFocused) {
			itemSizeAnimator = new MAUAnimatedVector2(currentSize, targetSize, aniTime, highlightAniEaseIn);
			itemPositionAnimator = new MAUAnimatedVector2(currentPosition, targetPosition, aniTime, MAUEasingType.Linear) { EasingType = highlightAniEaseIn };
		}
		else {
			// Buttons that are not focused collapse to zero at the origin and take no part in
			// stage two.
			itemSizeAnimator = new MAUAnimatedVector2(currentSize, Vector2.zero, aniTime, highlightAniEaseOut);
			itemPositionAnimator = new MAUAnimatedVector2(currentPosition, Vector2.zero, aniTime, MAUEasingType.Linear) { EasingType = highlightAniEaseOut };
		}
		
		yield return new WaitForSeconds(aniTime);
		
		// Stage two starts from stage one's targets rather than from the measured rect.
		currentSize = targetSize;
		currentPosition = targetPosition;
		targetSize = new Vector2(270f, 284f);
        RectTransform container = transform.parent.GetComponent<RectTransform>();
		// x is half the reference width minus half the container width minus the container's x.
		// For example, width 1000 with a container 400 wide at x 100 gives 500-200-100=200. y is
		// 65% of the whole-screen reference height.
		targetPosition = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.5f - container.GetWidth() * 0.5f - container.anchoredPosition.x, MAUResolutionManager.WholeScreenReferenceResolution.y * 0.65f);
        aniTime = 0.3f;

        if (IsThisButtonFocused){
            itemSizeAnimator = new MAUAnimatedVector2(currentSize, targetSize, aniTime, highlightAniEaseIn);
			itemPositionAnimator = new MAUAnimatedVector2(currentPosition, targetPosition, aniTime, MAUEasingType.Linear){ EasingType = growToCenterEase };
		}

		yield return new WaitForSeconds(aniTime);

        growAnimationRunning = false;
		
		if (IsThisButtonFocused) {
			// Only the focused button continues. It plays the line keyed for the other player id
			// (player 1 uses "_2"). If that key is missing, no dialog plays and no handover is
			// registered.
			MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement, null);
			
			string key = (playerId == 1) ? "I90_ChangePlayer_2" : "I90_ChangePlayer_1";
			if (MAUWorld.Instance.Script.GeneralStringsDictionary.ContainsKey(key)) {
				MAUDialogManager.Instance.PlayGeneralRow(MAUWorld.Instance.Script.GeneralStringsDictionary[key], BallonPeakPosition.NoPeak);	
				MAUMessaging.AddListener(GameEvent.DialogEnds, OnMessageSkip, true);
			}
		}
	}

	/// <summary>
	/// Runs when the dialog ends: it sends the semaphore increment and gives control to this
	/// button's player.
	/// </summary>
	private bool OnMessageSkip(GameEvent gameEvent, params object[] param) {
		MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement, null);
		MAUWorld.Instance.ChangePlayerControl(playerId);
		return false;
	}

    private void ShowA() {
        
        // The A prompt is shown only for gamepad input with no viewport open. It is reparented
        // under this button and placed higher on the larger selected button.
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad && MAUViewportManager.Instance.CurrentViewport == null) {
            MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(gameObject.transform);
            if (Selected) {
                MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(106, 245));
            }
            else {
                MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(64, 150));
            }
            MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(true);
        }
    }

    private void HideA() {

        // The prompt is hidden only while this button still parents it, so leaving one button does
        // not hide a prompt another button has claimed.
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad &&
            MAUViewportManager.Instance.CurrentViewport == null &&
            MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == gameObject.transform) {

            MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
        }
    }
}
