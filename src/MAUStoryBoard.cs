// Unity
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
// ZenbeNor

public class MAUStoryBoard : MonoBehaviour {

	/// <summary>
	/// Scroll view whose content receives one instantiated element per savegame; elements are
	/// parented to scroll.content in ShowElements and destroyed in HideElements.
	/// </summary>
	public ScrollRect scroll;
	/// <summary>
	/// Cached in Awake; ShowElements always sizes it to gamepadScrollSize, so the viewport has the
	/// same size whatever the input mode.
	/// </summary>
	private RectTransform scrollRect;
	public RectTransform ScrollRect { get { return scrollRect; } }
	/// <summary>
	/// The order matters: checkpoints first, the autosave (if any) last. An element's index alone
	/// gives its grid cell, as column = index % totalColumns and row = index / totalColumns.
	/// </summary>
	private List<MAUStoryBoardElement> storyBoardElements = new List<MAUStoryBoardElement>();
	public int TotalElements { get { return storyBoardElements.Count; } }
	/// <summary>
	/// Also picks the visible grid button: gridButtons[totalColumns - 2], so 2 columns maps to
	/// button 0. The gamepad shoulder buttons keep it between 2 and 6. HideCoroutine compares it
	/// with the saved user setting.
	/// </summary>
	public int totalColumns = 2;
	/// <summary>
	/// Both sizes are overwritten by Layout as gamepadScrollSize divided by the column count. With
	/// 3 columns that is 528.67 by 297.33.
	/// </summary>
	public float elementWidth = 960.0f;
	public float elementHeight = 540.0f;
	/// <summary>
	/// Non-null while an element is brought to the front. Accept, Cancel, Escape and clicks then
	/// act on it instead of on the grid.
	/// </summary>
	public MAUStoryBoardElement selectedElement;
	/// <summary>
	/// The grid element that currently has focus and is left unshadowed. It is null when nothing is
	/// focused.
	/// </summary>
	public MAUStoryBoardElement nextFocusedElement;
	public Color shadowedElementsColor = new Color(0.0f, 0.0f, 0.0f, 0.66f);
	public float aniShadowTime = 0.1f;
	public float bringToFrontTime = 0.15f;
	public MAUEasingType bringToFrontEase = MAUEasingType.CubicEaseInOut;
	public float dialogWidth = 1000.0f;
	public Image viewportFrame;
	private MAUAnimatedColor aniFrameColor;
	private MAUAnimatedVector2 aniFrameSize;
	private MAUAnimatedVector2 aniFramePosition;
	private Vector2 fameOrigin;
	/// <summary>
	/// When true, UnselectElement closes the storyboard once the element is back in the grid.
	/// </summary>
	private bool closeStoryBoardAfterMinimizeElement;
	/// <summary>
	/// Set while elements are being laid out, faded or hidden. It makes OnGamepadButtonPressed
	/// ignore input and hides the final row shadow; Unlock clears it.
	/// </summary>
	public bool locked = false;
	/// <summary>
	/// When true, GamePadFocusElement attaches the frame to the focused element. BringToFront and
	/// BackToGrid only shade or unshade the other elements when it is false.
	/// </summary>
	public bool highlightSelectedElement = false;
	/// <summary>
	/// True from the end of ShowElements until HideCoroutine finishes; OnLevelWasLoaded and
	/// OnApplicationFocus act only while it is set.
	/// </summary>
	private bool showing = false;
	/// <summary>
	/// Set once a savegame load starts, so HideCoroutine does not reopen the main menu; it is reset
	/// at the end of HideCoroutine.
	/// </summary>
	private bool loading = false;
	/// <summary>
	/// Scroll animation target; Update copies its value into scroll.content until it reports
	/// IsDone.
	/// </summary>
	private MAUAnimatedVector2 aniScrollPosition;
	/// <summary>
	/// Index into storyBoardElements of the gamepad focus, or -1 for none; GetNextElement returns
	/// -1 while it is -1.
	/// </summary>
	private int gamepadFocusedElement = -1;
	private Vector2 gamepadScrollSize = new Vector2(1586.0f, 892.0f);
	private float gamepadAnimationTime = 0.2f;
	public AnimationCurve buttonsAnimationIn;
	public AnimationCurve buttonsAnimationOut;
	public GameObject gridButtonsGO;
	public GameObject closeButtonGO;
	public GameObject[] gridButtons;
	/// <summary>
	/// Built in Awake, one entry per gridButtons entry at the same index.
	/// </summary>
	private RectTransform[] gridButtonsRect;
	private Image[] gridButtonsOff;
	private bool showingGridButtons = false;
	/// <summary>
	/// Guards ShowControls and HideControls so repeated calls do not restart their tweens.
	/// </summary>
	private bool showingControls = false;
	public RectTransform finalRowShadow;
	/// <summary>
	/// Four hint texts in fixed slots: back, select, navigation and grid change.
	/// ShowGamepadControls creates them on its first call and reuses them afterwards.
	/// </summary>
	private MAUFloatingText[] gamepadTexts;
	public MAUStoryBoardFrame frame;
	public RectTransform frameMask;

	#region Life Cycle Methods
	/// <summary>
	/// Each grid button must have a child named "ImageOff" with an Image, because the fade-in and
	/// fade-out tweens act on that child.
	/// </summary>
	void Awake() {
		if (gridButtons != null) {
			gridButtonsOff = new Image[gridButtons.Length];
			gridButtonsRect = new RectTransform[gridButtons.Length];
			for (int i = 0; i < gridButtons.Length; i++) {
				gridButtonsOff[i] = gridButtons[i].transform.Find("ImageOff").GetComponent<Image>();
				gridButtonsRect[i] = gridButtons[i].GetComponent<RectTransform>();
			}
		}
		scrollRect = scroll.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Must be paired with Hide. Show registers four message listeners at the highest priority and
	/// locks input, inventory and UI buttons; HideCoroutine removes the same four listeners.
	/// </summary>
	public void Show() {

		MAUSL.LockInputAndHideCursor();

		MAUHotspotManager.Instance.DisableAllMainHotspots();

		MAUInventoryManager.Instance.CurrentInventory.Show(false, 0.0f);
		MAUInventoryManager.Instance.Lock = true;

		MAUSL.HideUI();
		MAUWorld.Instance.UIController.UIButtonsLocked = true;

		MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.Highest);
		MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed, MAUMessaging.Priority.Highest);

		MAUMessaging.AddListener(GameEvent.GamepadPluggedIn, OnGamepadPluggedIn, MAUMessaging.Priority.Highest);
		MAUMessaging.AddListener(GameEvent.GamepadUnplugged, OnGamepadUnplugged, MAUMessaging.Priority.Highest);
		
		ShowElements();
	}

	/// <summary>
	/// Builds the elements, collapses the grid buttons and calls Layout, which later schedules
	/// Unlock. It also runs again from OnInputModeChanged after HideElements, so it must not rely
	/// on state left over from an earlier showing.
	/// </summary>
	private void ShowElements() {
		highlightSelectedElement = false;
		scrollRect.sizeDelta = gamepadScrollSize;
		// Vertical offset in gamepad mode: half the reference height, minus half the viewport
		// height, minus 54, plus HalfExtraBottomSpace. Other input modes keep only the
		// HalfExtraBottomSpace offset.
		float positionY = MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f - scrollRect.GetHeight() * 0.5f - 54.0f + MAUResolutionManager.HalfExtraBottomSpace;
		scrollRect.anchoredPosition = new Vector2(0.0f, MAUWorld.Instance.InputMode == MAUInputMode.GamePad ? 
			positionY : MAUResolutionManager.HalfExtraBottomSpace);
		// The mask copies the viewport's size and is placed from the same sizeDelta and
		// anchoredPosition, so it covers the same area.
		if (frameMask != null) {
			frameMask.sizeDelta = scrollRect.sizeDelta;
			frameMask.anchoredPosition = new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.5f - scrollRect.sizeDelta.x * 0.5f,
			MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f - scrollRect.sizeDelta.y * 0.5f + scrollRect.anchoredPosition.y);
		}

		// One element per checkpoint. A checkpoint without its own screenshot gets the Default
		// sprite, and the GameObject then takes that sprite's name.
		string[] checkpointNames = MAUSavedGamesManager.Instance.GetCheckpointNames();
		for (int i = 0; i < checkpointNames.Length; i++) {
			Sprite screenshotSprite = Resources.Load<Sprite>("SavegamesScreenshots/" + checkpointNames[i]);
			if (screenshotSprite == null) {
				screenshotSprite = Resources.Load<Sprite>("SavegamesScreenshots/Default");
			}
			GameObject storyBoardElementGO = Instantiate(Resources.Load<GameObject>("UI/StoryBoardElement"));
			storyBoardElementGO.name = screenshotSprite.name;
			storyBoardElementGO.transform.SetParent(scroll.content);
			MAUStoryBoardElement storyBoardElement = storyBoardElementGO.GetComponent<MAUStoryBoardElement>();
			storyBoardElement.image.sprite = screenshotSprite;
			storyBoardElement.storyBoard = this;
			storyBoardElement.dialogRow = MAUWorld.Instance.Script.GeneralStringsDictionary[checkpointNames[i]];
			storyBoardElement.savegameFile = checkpointNames[i];
			storyBoardElements.Add(storyBoardElement);
		}

		// The autosave is appended last, so it gets the highest index; in gamepad mode Unlock
		// focuses that last element.
		if (MAUSavedGamesManager.Instance.HasAutoSave()) {
			Sprite autoSaveSS = MAUSavedGamesManager.Instance.currentSlot.GetScreenshotSprite();
			GameObject storyBoardElementGO = Instantiate(Resources.Load<GameObject>("UI/StoryBoardElement"));
			storyBoardElementGO.name = MAUSavedGamesManager.Instance.autoSaveGameTag;
			storyBoardElementGO.transform.SetParent(scroll.content);
			MAUStoryBoardElement storyBoardElement = storyBoardElementGO.GetComponent<MAUStoryBoardElement>();
			storyBoardElement.image.sprite = autoSaveSS;
			storyBoardElement.storyBoard = this;
			storyBoardElement.dialogRow = MAUWorld.Instance.Script.GeneralStringsDictionary[MAUSavedGamesManager.Instance.autoSaveGameTag];
			storyBoardElement.savegameFile = MAUSavedGamesManager.Instance.autoSaveGameTag;
			storyBoardElements.Add(storyBoardElement);
		}

		// Resets every grid button to its collapsed position, inactive and fully transparent. Only
		// the button for the current column count is then shown again; with 4 columns that is
		// gridButtons[2].
		for (int buttonsIter = 0; buttonsIter < gridButtonsOff.Length; buttonsIter++) {
			gridButtonsRect[buttonsIter].anchoredPosition = Vector2.zero;
			gridButtons[buttonsIter].SetActive(false);
			gridButtonsOff[buttonsIter].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		}
		gridButtons[totalColumns - 2].SetActive(true);
		TweenAlphaUI.Begin(gridButtonsOff[totalColumns - 2].gameObject, 0.15f, 1.0f);
		HideControls(0.0f);
		Layout(totalColumns);
		showing = true;
		// Paired with the unsubscribe at the start of HideElements.
		SubscribeContinuousDisplacement();
	}

	public void Hide(bool shouldGoToInGameMenu = true) {
		StartCoroutine(HideCoroutine(shouldGoToInGameMenu));
	}
	
	/// <summary>
	/// The grid setting is saved, and the coroutine waits for that save, before the elements are
	/// torn down. The listeners are removed only after the elements have faded out.
	/// </summary>
	private IEnumerator HideCoroutine(bool shouldGoToInGameMenu = true) {

		HideControls(0.3f);
		HideGamepadControls();

		MAUSL.LockInputAndHideCursor();
		locked = true;

		if (totalColumns != MAUSavedGamesManager.Instance.currentSlot.UserSettings.storyBoardGrid) {
			MAUSavedGamesManager.Instance.SaveUserSettings();
			while (MAUSavedGamesManager.Instance.isSavingGame) { yield return null; }
		}

		yield return StartCoroutine(HideElements());

		// Runs after the elements are destroyed, so the screenshot sprites they referenced are no
		// longer held by them.
		Resources.UnloadUnusedAssets();

		MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);

		MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, OnGamepadPluggedIn);
		MAUMessaging.RemoveListener(GameEvent.GamepadUnplugged, OnGamepadUnplugged);

		gameObject.SetActive(false);
		// The main menu is reopened only if no savegame load was started and the caller asked for
		// it.
		if (!loading && shouldGoToInGameMenu) {
			MAUWorld.Instance.UIController.MenuWindowManager.Show(MAUMenuWindowManager.Window.Main);
			MAUSL.UnlockInputAndShowCursor();
		}
		loading = false;
		showing = false;
		locked = false;
	}

	/// <summary>
	/// Fades the frame in and every element out over 0.5 seconds, then destroys the elements. The
	/// grid selector is collapsed first if it is open.
	/// </summary>
	private IEnumerator HideElements() {

		UnsubscribeContinuousDisplacement();

		if (showingGridButtons) {
			yield return StartCoroutine(HideGridSelector(-1));
		}

		// In gamepad mode this fade is skipped.
		if (MAUWorld.Instance.InputMode != MAUInputMode.GamePad) {
			TweenAlphaUI alphaTween = TweenAlphaUI.Begin(gridButtonsOff[totalColumns - 2].gameObject, 0.15f, 0.0f);
			while (alphaTween.enabled) { yield return null; }
		}

		viewportFrame.color = Color.clear;
		frame.FadeIn(0.5f);
		foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
			storyBoardElement.FadeOut();
		}
		yield return new WaitForSeconds(0.5f);

		frame.Dettach();
		foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
			// DestroyImmediate removes the elements from scroll.content within this frame, before
			// ShowElements may fill it again from OnInputModeChanged.
			DestroyImmediate(storyBoardElement.gameObject);
		}
		storyBoardElements.Clear();
	}

	/// <summary>
	/// Does nothing in gamepad mode. Otherwise it slides the grid buttons bar and the close button
	/// onto the screen; HideControls moves them to y = 100.
	/// </summary>
	private void ShowControls(float delay = 0.3f) {

		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad) {
			return;
		}

		if (!showingControls) {
			TweenPosition tTop = TweenPositionUI.Begin(gridButtonsGO, delay, new Vector3(8.0f, -8.0f, 0.0f));
			tTop.animationCurve = buttonsAnimationIn;
			tTop = TweenPositionUI.Begin(closeButtonGO, delay, new Vector3(MAUConstants.REFERENCE_RESOLUTION_WIDTH, 0.0f, 0.0f));
			tTop.animationCurve = buttonsAnimationIn;
			showingControls = true;
		}
	}

	private void HideControls(float delay = 0.3f) {
		if (showingControls) {
			TweenPosition tTop = TweenPositionUI.Begin(gridButtonsGO, delay, new Vector3(8.0f, 100.0f, 0.0f));
			tTop.animationCurve = buttonsAnimationIn;
			tTop = TweenPositionUI.Begin(closeButtonGO, delay, new Vector3(MAUConstants.REFERENCE_RESOLUTION_WIDTH, 100.0f, 0.0f));
			tTop.animationCurve = buttonsAnimationIn;
			showingControls = false;
		}
	}

	/// <summary>
	/// Only in gamepad mode. When an element is selected, the select hint reads LoadGame, and the
	/// navigation and grid hints are drawn with Color.white * 0.5, which also halves their alpha.
	/// </summary>
	private void ShowGamepadControls(bool selectedElement, bool animated = false) {
		if (MAUWorld.Instance.InputMode != MAUInputMode.GamePad) {
			return;
		}
		string back = MAUWorld.Instance.Script.GetGeneralStringText("Back");
		string select = MAUWorld.Instance.Script.GetGeneralStringText(selectedElement ? "LoadGame" : "Select");
		string nav = MAUWorld.Instance.Script.GetGeneralStringText("NavigationR");
		string gridChange = MAUWorld.Instance.Script.GetGeneralStringText("ChangeGrid");
		Color textColor = !selectedElement ? Color.white: Color.white * 0.5f;
		if (gamepadTexts == null) {
			gamepadTexts = new MAUFloatingText[4];
			gamepadTexts[0] = MAUFloatingTextManager.Instance.ShowText(back, 0, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, animated ? gamepadAnimationTime : 0.0f);
			gamepadTexts[1] = MAUFloatingTextManager.Instance.ShowText(select, 600, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Center, animated ? gamepadAnimationTime : 0.0f);
			gamepadTexts[2] = MAUFloatingTextManager.Instance.ShowText(nav, textColor, 1150, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.Center, TextAlignment.Center, animated ? gamepadAnimationTime : 0.0f);
			gamepadTexts[3] = MAUFloatingTextManager.Instance.ShowText(gridChange, textColor, MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.RightDown, TextAlignment.Left, animated ? gamepadAnimationTime : 0.0f);
		} else {
			gamepadTexts[0].ShowText(back, 0, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, animated ? gamepadAnimationTime : 0.0f);
			gamepadTexts[1].ShowText(select, 600, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Center, animated ? gamepadAnimationTime : 0.0f);
			gamepadTexts[2].ShowText(nav, textColor, 1150, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.Center, TextAlignment.Center, animated ? gamepadAnimationTime : 0.0f);
			gamepadTexts[3].ShowText(gridChange, textColor, MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, MAUFloatingText.TextPivot.RightDown, TextAlignment.Left, animated ? gamepadAnimationTime : 0.0f);
		}
	}
	
	private void HideGamepadControls() {
		MAUFloatingTextManager.Instance.HideAll(gamepadAnimationTime);
	}

	/// <summary>
	/// The first click opens the selector. A click while it is open closes it and applies gridSize
	/// as the new column count.
	/// </summary>
	public void OnClickGridElement(int gridSize) {

		if (showingGridButtons) {
			StartCoroutine(HideGridSelector(gridSize));
		} else {
			ShowGridSelector();
		}
	}

	/// <summary>
	/// Locks the board, disables scrolling and unshadows every element. It then spreads the grid
	/// buttons 84 units apart: with 4 buttons they land at x = 0, 84, 168 and 252.
	/// </summary>
	private void ShowGridSelector() {

		showingGridButtons = true;
		locked = true;
		highlightSelectedElement = false;

		scroll.enabled = false;
		frame.Dettach();

		foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
			storyBoardElement.Shadow(false);
		}

		for (int buttonsIter = 0; buttonsIter < gridButtonsOff.Length; buttonsIter++) {
			TweenPositionUI.Begin(gridButtons[buttonsIter], 0.15f, new Vector3(84 * buttonsIter, 0, 0));
			TweenAlphaUI.Begin(gridButtonsOff[buttonsIter].gameObject, 0.15f, 1);
			gridButtons[buttonsIter].SetActive(true);
		}
	}

	/// <summary>
	/// A selected value of 0 or less closes the selector without changing columns; -1 is passed for
	/// that. totalColumns is updated before the collapse loop, so the button kept visible is the
	/// one for the new count.
	/// </summary>
	private IEnumerator HideGridSelector(int selected, bool gamepad = false) {

		int oldColumns = totalColumns;

		if (selected > 0) {
			if (totalColumns != selected) {
				MAUSL.LockInputAndHideCursor();
				totalColumns = selected;
			}
		}

		// The gamepad path skips the button tweens and leaves showingGridButtons untouched.
		if (!gamepad) {
			TweenAlphaUI tween = null;
			for (int buttonsIter = 0; buttonsIter < gridButtonsOff.Length; buttonsIter++) {
				TweenPositionUI.Begin(gridButtons[buttonsIter], 0.15f, Vector3.zero);
				if (buttonsIter != totalColumns - 2) {
					tween = TweenAlphaUI.Begin(gridButtonsOff[buttonsIter].gameObject, 0.15f, 0);
				}
			}

			// Waits only on the last tween started. All of them last 0.15 seconds, so that is
			// enough for the others.
			if (tween != null) {
				while (tween.enabled) { yield return null; }
			}

			for (int buttonsIter = 0; buttonsIter < gridButtons.Length; buttonsIter++) {
				if (buttonsIter != totalColumns - 2) {
					gridButtons[buttonsIter].SetActive(false);
				}
			}
		}

		// A real column change fades the elements out and calls Layout, which schedules Unlock.
		// Otherwise Unlock runs at once.
		if (selected > 0 && oldColumns != totalColumns) {
			locked = true;
			foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
				storyBoardElement.FadeOut();
			}
			yield return new WaitForSeconds(0.5f);
			Layout(totalColumns);
		} else {
			Unlock();
		}

		if (!gamepad) {
			showingGridButtons = false;
		}
	}

	/// <summary>
	/// With an element selected, a click inside its rect loads its savegame and any other click
	/// sends it back to the grid. The bounds are strict, so a click exactly on the edge counts as
	/// outside.
	/// </summary>
	private bool OnClick(GameEvent gameEvent, object[] param) {

		if (selectedElement != null) {
			Vector3 mousePosition = MAUResolutionManager.GetMousePositionFromTopLeftUsingReferenceResolution();
			// The top-left based mouse position is shifted by twice TopSpace before it is compared
			// with the element's rect.
			mousePosition.y += MAUResolutionManager.TopSpace * 2.0f;
			Rect rect = selectedElement.CalculateMouseRect();
			if (mousePosition.x > rect.xMin && mousePosition.x < rect.xMax && mousePosition.y > rect.yMin && mousePosition.y < rect.yMax) {
				MAUWorld.Instance.UIController.Cursor.ForceState(MAUCursor.CursorState.None);
				MAUSL.LockInputAndHideCursor();
				loading = true;
				MAUSavedGamesManager.Instance.LoadGame(selectedElement.savegameFile);
			} else {
				selectedElement.BackToGrid();
				MAUMessaging.Send(GameEvent.UIFocusChange, nextFocusedElement == null ? null : nextFocusedElement.gameObject);
				MAUWorld.Instance.UIController.Cursor.ClickCursorClose();
			}

		} else if (showingControls && showingGridButtons) {
			// Clicks farther than 90 reference units below WholeScreenReferenceResolution.y close
			// the selector without changing the grid.
			Vector2 mousePositionUsingReferenceResolution = MAUResolutionManager.GetMousePositionUsingReferenceResolution();
			if (mousePositionUsingReferenceResolution.y < MAUResolutionManager.WholeScreenReferenceResolution.y - 90.0f) {
				// Cerrar el selector de Grid si clicamos fuera
				StartCoroutine(HideGridSelector(-1));
			}
		}

		return true;
	}

	/// <summary>
	/// Ignored while locked or unless exactly one parameter is sent. The D-pad cases move focus
	/// only when GetNextElement returns a different index; at an edge it returns the same one.
	/// </summary>
	private bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param) {

		if (param.Length != 1 || locked) {
			return true;
		}

		MAUGamePadButton button = (MAUGamePadButton)param[0];

		switch (button) {
			// With nothing selected, Accept brings the focused element to the front. With an
			// element selected, it loads that savegame.
			case MAUGamePadButton.Accept:
				if (selectedElement == null) {
					if (nextFocusedElement != null) {
						MAUSL.LockInputAndHideCursor();
						nextFocusedElement.SelectElement();
					}
				} else {
					MAUSL.LockInputAndHideCursor();
					loading = true;
					MAUSavedGamesManager.Instance.LoadGame(selectedElement.savegameFile);
				}
				break;
			case MAUGamePadButton.Cancel:
				if (selectedElement == null) {
					Hide();
				} else {
					selectedElement.BackToGrid();
					MAUMessaging.Send(GameEvent.UIFocusChange, nextFocusedElement == null ? null : nextFocusedElement.gameObject);
				}
				break;
			case MAUGamePadButton.DPadDown: {
				if (selectedElement == null) {
					int nextElement = GetNextElement(Direction.DOWN);
					if (nextElement != gamepadFocusedElement) {
						GamePadFocusElement(nextElement);
					}
				}
				}
				break;
			case MAUGamePadButton.DPadRight: {
				if (selectedElement == null) {
					int nextElement = GetNextElement(Direction.RIGHT);
					if (nextElement != gamepadFocusedElement) {
						GamePadFocusElement(nextElement);
					}
				}
				}
				break;
			case MAUGamePadButton.DPadUp: {
				if (selectedElement == null) {
					int nextElement = GetNextElement(Direction.UP);
					if (nextElement != gamepadFocusedElement) {
						GamePadFocusElement(nextElement);
					}
				}
				}
				break;
			case MAUGamePadButton.DPadLeft: {
				if (selectedElement == null) {
					int nextElement = GetNextElement(Direction.LEFT);
					if (nextElement != gamepadFocusedElement) {
						GamePadFocusElement(nextElement);
					}
				}
				}
				break;
			// LB removes a column and RB adds one, within 2 to 6: at 2 columns LB does nothing,
			// and at 6 RB does nothing. gamepad = true skips the grid button tweens.
			case MAUGamePadButton.LB:
				if (selectedElement == null && totalColumns > 2) {
					HideControls(0.3f);
					HideGamepadControls();
					frame.Dettach();
					StartCoroutine(HideGridSelector(totalColumns - 1, true));
				}
				break;
			case MAUGamePadButton.RB:
				if (selectedElement == null && totalColumns < 6) {
					HideControls(0.3f);
					HideGamepadControls();
					frame.Dettach();
					StartCoroutine(HideGridSelector(totalColumns + 1, true));
				}
				break;
		}

		return true;
	}

	/// <summary>
	/// Places each element in its cell, sizes the content and schedules Unlock by name through
	/// Invoke, so renaming Unlock breaks this.
	/// </summary>
	private void Layout(int columns) {

		totalColumns = columns;

		int rowPosition = 0;
		int columnPosition = 0;
		int elementIndex = 0;
		locked = true;

		// Calcular el tamaño de los elementos
		elementWidth = gamepadScrollSize.x / columns;
		elementHeight = gamepadScrollSize.y / columns;

		foreach (MAUStoryBoardElement element in storyBoardElements) {
			columnPosition = elementIndex % columns;
			rowPosition = elementIndex / columns;
			element.Configure(columnPosition, rowPosition);
			elementIndex++;
		}

		// rowPosition holds the row of the last element. With 7 elements and 3 columns the last
		// index is 6, so the row is 2 and the height is 3 * 297.33 = 892. An empty list still gets
		// one row of height.
		scroll.content.SetHeight((rowPosition + 1) * elementHeight);
		// A vertical normalized position of 0 is the bottom end of the content in a ScrollRect.
		scroll.normalizedPosition = new Vector2(1.0f, 0);

		// The unlock delay grows with the number of elements in the last screenful of rows. With 7
		// elements and 2 columns there are 4 rows, so the count is 7 - (4 - 2) * 2 = 3 and the
		// delay is 0.875 s. With 7 elements and 3 columns there are only 3 rows, so all 7 count
		// and the delay is 1.375 s.
		int totalRows = TotalElements / totalColumns;

		int totalRowsIncludingLast = totalRows + (TotalElements % totalColumns == 0 ? 0 : 1);
		int elementsInLastRow = TotalElements - (totalRowsIncludingLast - totalColumns) * totalColumns;
		if (totalRowsIncludingLast > totalColumns) {
			elementsInLastRow = TotalElements - (totalRowsIncludingLast - totalColumns) * totalColumns;
		} else {
			elementsInLastRow = TotalElements;
		}

		Invoke("Unlock", elementsInLastRow * 0.125f + 0.5f);
	}

	/// <summary>
	/// Also reached by name from Invoke in Layout. It shades every element except the focused one,
	/// restores the focus for the current input mode and brings the controls back.
	/// </summary>
	private void Unlock() 
	{
		locked = false;
		MAUSL.UnlockInputAndShowCursor();

		highlightSelectedElement = true;
		foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
			if (storyBoardElement != nextFocusedElement) {
				storyBoardElement.Shadow(true);
			}
		}
		
		switch (MAUWorld.Instance.InputMode) {
			case MAUInputMode.Mouse: {
				if (nextFocusedElement != null) {
					nextFocusedElement.Shadow(false, -1);
					MAUMessaging.Send(GameEvent.UIFocusChange, nextFocusedElement == null ? null : nextFocusedElement.gameObject);
					frame.AttachTo(nextFocusedElement);
				}
				break;
			}

			case MAUInputMode.GamePad:
				if (storyBoardElements.Count > 0) {
					GamePadFocusElement(storyBoardElements.Count - 1);
				}
				break;
		}

		scroll.enabled = true;
		ShowGamepadControls(false, true);
		ShowControls(0.3f);

		// Placed like frameMask, at the viewport's lower-left position, but 12 units lower.
		finalRowShadow.anchoredPosition = new Vector2(
			MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.5f - scrollRect.sizeDelta.x * 0.5f,
			MAUConstants.REFERENCE_RESOLUTION_HEIGHT * 0.5f - scrollRect.sizeDelta.y * 0.5f + scrollRect.anchoredPosition.y - 12.0f
		);
	}

	/// <summary>
	/// Applies the running scroll animation, treats Escape like the gamepad Cancel button and
	/// refreshes the final row shadow every frame.
	/// </summary>
	private void Update() {

		if (aniScrollPosition != null && !aniScrollPosition.IsDone) {
			scroll.content.anchoredPosition = aniScrollPosition.Value;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (selectedElement == null) {
				Hide();
			} else {
				selectedElement.BackToGrid();
				MAUMessaging.Send(GameEvent.UIFocusChange, nextFocusedElement == null ? null : nextFocusedElement.gameObject);
				MAUWorld.Instance.UIController.Cursor.HideCursorClose();
			}
		}

		UpdateFinalRowShadow();
	}

#endregion

#region Miscelanea

	/// <summary>
	/// An index at or past the end logs an error and changes nothing; a negative index clears the
	/// focus. The old focus is shaded before the new one is lit. The frame follows only while
	/// highlightSelectedElement is true.
	/// </summary>
	public void GamePadFocusElement(int elementIndex) {

		if (elementIndex >= storyBoardElements.Count) {
			Debug.LogError("[MAUStoryBoard][GamePadFocusElement] Estas intentando focusear un elemento que no existe [" + elementIndex + "]");
			return;
		}
		
		if (nextFocusedElement != null) {
			nextFocusedElement.Shadow(true, -1);
		}

		if (elementIndex >= 0) {

			gamepadFocusedElement = elementIndex;
			nextFocusedElement = storyBoardElements[gamepadFocusedElement];
			nextFocusedElement.Shadow(false, -1);

			GamePadUpdateScrollPosition();

		} else {
			gamepadFocusedElement = -1;
			nextFocusedElement = null;
		}

		MAUMessaging.Send(GameEvent.UIFocusChange, nextFocusedElement == null ? null : nextFocusedElement.gameObject);

		if (nextFocusedElement != null && highlightSelectedElement) {
			frame.AttachTo(nextFocusedElement);
		}
	}

	private enum Direction { LEFT, RIGHT, UP, DOWN };
	/// <summary>
	/// Left, right and up stop at the grid edge by returning the current index. Down has no row
	/// check and is clamped to the last element. With 7 elements in 3 columns, down from index 5
	/// gives 8, which is clamped to 6, and right from index 6 gives 7, which is also clamped to 6.
	/// </summary>
	private int GetNextElement(Direction direction) {
		if (gamepadFocusedElement == -1) {
			return -1;
		}
		int nextIndex = -1;
		int currentColumn = gamepadFocusedElement % totalColumns;
		int currentRow = gamepadFocusedElement / totalColumns;
		switch (direction) {
			case Direction.LEFT: {
				if (currentColumn == 0) {
					return gamepadFocusedElement;
				}
				nextIndex = gamepadFocusedElement - 1;
				break;
			}

			case Direction.RIGHT: {
				if (currentColumn == totalColumns - 1) {
					return gamepadFocusedElement;
				}
				nextIndex = gamepadFocusedElement + 1;
				break;
			}

			case Direction.UP: {
				if (currentRow == 0) {
					return gamepadFocusedElement;
				}
				nextIndex = (currentRow - 1) * totalColumns + currentColumn;
				break;
			}

			case Direction.DOWN: {
				nextIndex = (currentRow + 1) * totalColumns + currentColumn;
				break;
			}
		}

		return nextIndex >= storyBoardElements.Count ? storyBoardElements.Count - 1 : nextIndex;
	}

	/// <summary>
	/// Scrolls only when there are more rows than columns; the viewport shows exactly totalColumns
	/// rows, because element height is the viewport height divided by columns.
	/// </summary>
	private void GamePadUpdateScrollPosition() {

		int totalRows = storyBoardElements.Count / totalColumns + (storyBoardElements.Count % totalColumns == 0 ? 0 : 1);

		int focusedRow = gamepadFocusedElement / totalColumns;

		int currentRow = 0;

		if (totalRows > totalColumns) {
			int halfColumns = totalColumns / 2;
			// Picks the top visible row near the focus and clamps it to [0, totalRows -
			// totalColumns]. With 3 columns, 5 rows and focus in row 3 it gives 3 - 1 = 2, which
			// is within the limit of 2. With 2 columns the focused row becomes the top row.
			currentRow = focusedRow - halfColumns + (totalColumns % 2 == 0 ? 1 : 0);
			if (currentRow < 0) {
				currentRow = 0;
			} else if (currentRow > totalRows - totalColumns) {
				currentRow = totalRows - totalColumns;
			}

			float newScrollValue = storyBoardElements[gamepadFocusedElement].Rect.sizeDelta.y * currentRow;

			// The initializer replaces Linear with bringToFrontEase.
			aniScrollPosition = new MAUAnimatedVector2(scroll.content.anchoredPosition, new Vector2(scroll.content.anchoredPosition.x, newScrollValue), 0.15f, MAUEasingType.Linear) 
				{ EasingType = bringToFrontEase };
		}

	}

	/// <summary>
	/// Stops inertia and does nothing while the content is overscrolled past 0 or 1. Otherwise it
	/// rounds the content y to the nearest row: with row height 297.33, y = 400 gives row 1 with a
	/// remainder of 102.67, which is below half a row, so the target is 297.33.
	/// </summary>
	public void SnapScrollToElements() {

		scroll.StopMovement();

		if (scroll.verticalNormalizedPosition < 0 || scroll.verticalNormalizedPosition > 1) {
			return;
		}

		float currentY = scroll.content.anchoredPosition.y;
		
		int currentRow = (int)(currentY / elementHeight);
		float relativeY = currentY % elementHeight;
		float newHeight = 0.0f;
		if (relativeY > elementHeight * 0.5f) {
			newHeight = (currentRow + 1) * elementHeight;
		} else {
			newHeight = currentRow * elementHeight;
		}
		
		newHeight = Mathf.Clamp(newHeight, 0, scroll.content.sizeDelta.y);

		aniScrollPosition = new MAUAnimatedVector2(scroll.content.anchoredPosition, new Vector2(scroll.content.anchoredPosition.x, newHeight), 0.15f, MAUEasingType.Linear) 
			{ EasingType = bringToFrontEase };
	}

	/// <summary>
	/// Hidden while locked, when there are fewer rows than columns, or when the content is pulled
	/// below its bottom end.
	/// </summary>
	public void UpdateFinalRowShadow() {

		int totalRows = storyBoardElements.Count / totalColumns + (storyBoardElements.Count % totalColumns == 0 ? 0 : 1);

		if (locked || totalRows < totalColumns || scroll.verticalNormalizedPosition < -0.001f) {
			finalRowShadow.gameObject.SetActive(false);
			return;
		}

		Vector2 size = new Vector2(scrollRect.sizeDelta.x / totalColumns, scrollRect.sizeDelta.y / totalColumns);
		// The fraction of the content lying below the viewport's bottom edge.
		float scrollPosition = 1.0f - (scroll.content.anchoredPosition.y + scrollRect.sizeDelta.y) / scroll.content.sizeDelta.y;
		float rowSizeYNormalized = 1.0f / totalRows;
		// While more than about one row remains below the viewport, the shadow spans the full
		// width. Otherwise it spans only the elements in the last row: with 7 elements in 3
		// columns that is 7 - 2 * 3 = 1 cell.
		if (scrollPosition > rowSizeYNormalized - rowSizeYNormalized * 0.01f) {
			finalRowShadow.sizeDelta = new Vector2(size.x * totalColumns, size.y - 12);
		} else {
			int remainder = TotalElements - ((totalRows - 1) * totalColumns);
			finalRowShadow.sizeDelta = new Vector2(size.x * remainder, size.y - 12);
		}

		finalRowShadow.gameObject.SetActive(true);
	}

#endregion

#region StoryBoardElement Control

	/// <summary>
	/// Called with the element to enlarge. The others are shaded here only while
	/// highlightSelectedElement is false, because Unlock has already shaded them otherwise.
	/// ShowDescription runs by name after bringToFrontTime.
	/// </summary>
	public void BringToFront(MAUStoryBoardElement element) {

		HideControls(0.3f);
		selectedElement = element;
		scroll.enabled = false;

		if (!highlightSelectedElement) {
			foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
				if (storyBoardElement != selectedElement) {
					storyBoardElement.Shadow(true, -1);
				}
			}
		}

		Invoke("ShowDescription", bringToFrontTime);
	}

	/// <summary>
	/// Centres the dialog on dialogWidth at 70% of the element's width and plays the element's text
	/// row. The coroutine then re-centres the balloon once it is built.
	/// </summary>
	private void ShowDescription() {

		ShowGamepadControls(true);

		MAUScriptGeneralString row = selectedElement.dialogRow;

		MAUDialogManager.Instance.FixedPosition = new Vector2((MAUConstants.REFERENCE_RESOLUTION_WIDTH - dialogWidth) / 2.0f, GetBallonHeigthAccordingAspectRatio());
		MAUDialogManager.Instance.FixedWidth = selectedElement.Rect.sizeDelta.x * 0.7f;
		MAUDialogManager.Instance.PlayGeneralRow(row, BallonPeakPosition.NoPeak);

		if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse) {
			MAUWorld.Instance.UIController.Cursor.ForceState(MAUCursor.CursorState.Visible);
		}

		StartCoroutine(ShowDescription_Coroutine());
	}

	private IEnumerator ShowDescription_Coroutine() {

		// The balloon's real width and height are known only after it has been built, so the
		// position is computed again here and input is unlocked last.
		while (MAUWorld.Instance.UIController.godDialogCanvas.BuildingBalloon) { yield return null; }

		float positionY = GetBallonHeigthAccordingAspectRatio();

		MAUWorld.Instance.UIController.godDialogCanvas.SetPosition((MAUConstants.REFERENCE_RESOLUTION_WIDTH - MAUWorld.Instance.UIController.godDialogCanvas.balloonRectTransform.sizeDelta.x) / 2.0f, -positionY + 32, 0.0f);
		MAUSL.UnlockInputAndShowCursor();
	}

	/// <summary>
	/// Starts from the element's bottom edge, adds half the balloon height and scales by the
	/// resolution ratio. It then adds BottomSpace minus 1.5 times ExtraBottomSpace and truncates
	/// the result to an int.
	/// </summary>
	private int GetBallonHeigthAccordingAspectRatio() {

		float positionY = selectedElement.Rect.anchoredPosition.y - selectedElement.Rect.sizeDelta.y;
		positionY += MAUWorld.Instance.UIController.godDialogCanvas.balloonRectTransform.sizeDelta.y * 0.5f;
		positionY *= MAUResolutionManager.aspectRatioFromCurrentResolutionToReference.y;
		positionY += MAUResolutionManager.BottomSpace - MAUResolutionManager.ExtraBottomSpace * 1.5f;

		return (int)positionY;
	}

	/// <summary>
	/// Undoes BringToFront, unshading the others only while highlightSelectedElement is false.
	/// UnselectElement runs by name after bringToFrontTime.
	/// </summary>
	public void BackToGrid() {

		if (!highlightSelectedElement) {
			foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
				if (storyBoardElement != selectedElement) {
					storyBoardElement.Shadow(false, -1);
				}
			}
		}

		if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse) {
			MAUWorld.Instance.UIController.Cursor.ForceState(MAUCursor.CursorState.None);
		}

		Invoke("UnselectElement", bringToFrontTime);
	}

	private void UnselectElement() {

		ShowGamepadControls(false);
		ShowControls(0.3f);

		// selectedElement is cleared before the pointer calls below. The old element gets a
		// pointer exit and the focused one a pointer enter, so hover states match the focus again.
		selectedElement.RestoreSiblingPosition();
		MAUStoryBoardElement backElement = selectedElement;
		selectedElement = null;

		if (nextFocusedElement != null) {
			if (backElement != null) {
				backElement.OnPointerExit(null);
			}
			nextFocusedElement.OnPointerEnter(null);
		}

		scroll.enabled = true;
		if (closeStoryBoardAfterMinimizeElement) {
			closeStoryBoardAfterMinimizeElement = false;
			Hide();
		}
	}

	/// <summary>
	/// During a drag every element is unshadowed, the frame is detached and the focus message
	/// carries null. EndDrag shades all but the focused element again.
	/// </summary>
	public void BeginDrag() {
		MAUSL.CursorHide();
		frame.Dettach();
		highlightSelectedElement = false;
		MAUMessaging.Send(GameEvent.UIFocusChange, null);
		foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
			storyBoardElement.Shadow(false, 0.2f);
		}
	}

	public void EndDrag() {
		foreach (MAUStoryBoardElement storyBoardElement in storyBoardElements) {
			if (storyBoardElement != nextFocusedElement) {
				storyBoardElement.Shadow(true);
			}
		}
		highlightSelectedElement = true;
		MAUSL.CursorShow();
	}

#endregion

#region SavingGame / SceneManager

	private void OnLevelWasLoaded(int level) {
		if (SceneManager.GetActiveScene().name.Equals("Loading") && showing) {
			// Se ha pulsado el botón después de acabar de cargar una savegame
			Hide();
		}
	}

#endregion

#region Continuous Displacement

	/// <summary>
	/// The displacement component is optional. This subscription happens at the end of
	/// ShowElements, and the matching unsubscribe at the start of HideElements.
	/// </summary>
	private void SubscribeContinuousDisplacement() {
		MAUGamepadContinuousDisplacement continuousDisplacement = GetComponent<MAUGamepadContinuousDisplacement>();
		if (continuousDisplacement != null) {
			continuousDisplacement.AddListener(DisplacementUpdateCondition, DisplacementCallback);
		}
	}

	private void UnsubscribeContinuousDisplacement() {
		MAUGamepadContinuousDisplacement continuousDisplacement = GetComponent<MAUGamepadContinuousDisplacement>();
		if (continuousDisplacement != null) {
			continuousDisplacement.RemoveListener(DisplacementUpdateCondition, DisplacementCallback);
		}
	}

	/// <summary>
	/// Repeated movement is allowed only while the UI controller reports the storyboard as open and
	/// no element is brought to the front.
	/// </summary>
	private bool DisplacementUpdateCondition() {
		return MAUWorld.Instance.UIController.IsStoryBoardOpened && selectedElement == null;
	}

	private void DisplacementCallback(MAUGamePadButton dir) {
		int nextElement = -1;
		switch (dir) {
			case MAUGamePadButton.DPadUp:
				nextElement = GetNextElement(Direction.UP);
				break;
			case MAUGamePadButton.DPadRight:
				nextElement = GetNextElement(Direction.RIGHT);
				break;
			case MAUGamePadButton.DPadDown:
				nextElement = GetNextElement(Direction.DOWN);
				break;
			case MAUGamePadButton.DPadLeft:
				nextElement = GetNextElement(Direction.LEFT);
				break;
		}

		if (selectedElement == null && nextElement != gamepadFocusedElement) {
			GamePadFocusElement(nextElement);
		}
	}

#endregion

#region Gamepad - PlugIn Detection

	private bool OnGamepadPluggedIn(GameEvent gameEvent, object[] param) {
		StartCoroutine(OnInputModeChanged());
		return false;
	}
	
	private bool OnGamepadUnplugged(GameEvent gameEvent, object[] param) {
		StartCoroutine(OnInputModeChanged());
		return false;
	}

	/// <summary>
	/// Rebuilds the grid for the new input mode. A selected element is sent back first, and the
	/// coroutine waits until UnselectElement has cleared selectedElement before tearing the
	/// elements down and recreating them.
	/// </summary>
	private IEnumerator OnInputModeChanged() {
		MAUSL.LockInputAndHideCursor();
		locked = true;
		MAUFloatingTextManager.Instance.HideAll(0.05f);
		if (selectedElement != null) {
			selectedElement.BackToGrid();
			while (selectedElement != null) { yield return null; }
		}
		yield return StartCoroutine(HideElements());
		ShowElements();
	}

#endregion

#region Pause / Focus

	/// <summary>
	/// On losing focus while showing, the current EventSystem is disabled and re-enabled, and the
	/// gamepad scroll target is applied again.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus && showing) {
			EventSystem system = UnityEngine.EventSystems.EventSystem.current;
			system.enabled = false;
			system.enabled = true;
			GamePadUpdateScrollPosition();
		}
	}

#endregion

}
