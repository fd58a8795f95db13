/*
 * Drives the pair of player buttons shown in the inventory, turning mouse hover, touch taps and
 * clicks into highlighting, opening a player's viewport, or swapping the controlling player. In
 * mouse mode, OnPointerEnter sets a flag so Update calls FindFocused each frame; FindFocused
 * hit-tests circular button areas and passes the result to FocusPlayer, and a click then runs
 * DoClick on that focus. In touch mode, taps go through FindFocused into the FocusPlayerTouch
 * coroutine, where a first tap on the other player only previews the swap and a second tap
 * confirms it. A confirmed swap runs SwapPlayers, which raises input and cursor semaphores and
 * disables interaction; a later ChangePlayer message lays the buttons out again in OnChangePlayer,
 * and RestoreAfterGrow lowers the semaphores. The focused index, the touch swapped flag and the
 * alpha animation that Update applies to the canvas group are shared across these paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.EventSystems;

public class MAUInventoryPlayers : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public MAUInventory Inventory;
    /// <summary>
    /// Both arrays are sized from this count, and several steps also assume exactly two buttons:
    /// the two-entry distances array in FindFocused, the (selected + 1) % 2 pairing in
    /// FocusPlayerTouch and the literal loop bound in SwapPlayers.
    /// </summary>
    const int totalPlayerButtons = 2;
    public MAUPlayerButton[] playerButton = new MAUPlayerButton[totalPlayerButtons];
    /// <summary>
    /// Index into playerButton of the button holding pointer focus, or -1 for none; FocusPlayer,
    /// FocusPlayerTouch and SwapPlayers write it and DoClick acts on it.
    /// </summary>
    public int focused = -1;
    /// <summary>
    /// Hit-circle geometry captured once in Awake; OnChangePlayer then gives slot 0 to whichever
    /// button is selected and slot 1 to the other, so the selected button always takes slot 0's
    /// center and radius.
    /// </summary>
    Vector3[] playerCenter = new Vector3[totalPlayerButtons];
    float[] playerRadius = new float[totalPlayerButtons];
    
    RectTransform rect;

    bool cursorInsidePlayersArea = false;
    public PlayerButtonsMode ButtonsMode = PlayerButtonsMode.Double;

    public bool Interactable { get; set; }

    CanvasGroup canvasGroup;
    MAUAnimatedFloat alphaAnimation;
    
    /// <summary>
    /// swap holds the last Double-mode decision of FocusPlayer; inventorySwappingPlayer is true
    /// from SwapPlayers until RestoreAfterGrow and guards the semaphore decrements; swapped marks a
    /// touch preview swap waiting for a confirming tap.
    /// </summary>
    bool swap, inventorySwappingPlayer;
    bool swapped = false;

    public bool SwappingPlayer { get { return inventorySwappingPlayer; } }


    /// <summary>
    /// True while any assigned button reports running animations; null entries are skipped.
    /// </summary>
    public bool ButtonsAnimationRunning
    {
        get
        {
            for (int i = 0; i < playerButton.Length; i++)
            {
                if (playerButton[i] != null && playerButton[i].AnimationsRunning)
                {
                    return true;
                }
            }

            return false;
        }
    }

    void Awake()
    {
        MAUMessaging.AddListener(GameEvent.ChangePlayer, OnChangePlayer, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.ShowInventory, OnShowInventory, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.Medium);

        rect = GetComponent<RectTransform>();

        // Center of this rect measured from its bottom-left corner; adding each button's anchored
        // position gives the button center in that same space. Example: a 400 by 200 rect and a
        // button at (-100, 0) give center (100, 100, 0), and a button 120 wide gets radius 60.
        Vector3 playersCenterFromBottomLeftCorner = new Vector3(rect.GetWidth() * 0.5f, rect.GetHeight() * 0.5f, 0);

        for (int i = 0; i < totalPlayerButtons; i++)
        {
            RectTransform playerRect = playerButton[i].GetComponent<RectTransform>();

            // PlayerCenter (if it changes, Center variable is set in each player button when OnChangePlayer() is called).
            playerCenter[i] = playersCenterFromBottomLeftCorner + playerRect.anchoredPosition3D;
            
            playerRadius[i] = playerRect.GetWidth() * 0.5f;

            playerButton[i].Center = playerCenter[i];
            playerButton[i].Radius = playerRadius[i];
        }

        canvasGroup = GetComponent<CanvasGroup>();
        Interactable = true;

        // Applies the inspector-chosen mode to both buttons, animated, at startup.
        SetButtonsMode(ButtonsMode, true);
    }

    /// <summary>
    /// Touch-only handler for the global Click message: while a preview swap is pending, a tap
    /// outside the horizontal band of this rect calls FocusPlayer with an index picked from
    /// CurrentPlayerControl (1 gives index 1, anything else index 0), which FocusPlayerTouch then
    /// handles through its swapped branch.
    /// </summary>
    bool OnClick(GameEvent gameEvent, params object[] param)
    {
        if (MAUWorld.Instance.InputMode == MAUInputMode.Touch && ButtonsMode == PlayerButtonsMode.Double && swapped)
        {
            Vector3 mouse = MAUResolutionManager.GetMousePositionUsingReferenceResolution();

            if (mouse.x < rect.offsetMin.x || mouse.x > rect.offsetMax.x)
            {
                FocusPlayer(MAUWorld.Instance.CurrentPlayerControl == 1 ? 1 : 0);
            }
        }

        return false;
    }

    /// <summary>
    /// Pairs with the three AddListener calls in Awake.
    /// </summary>
    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ChangePlayer, OnChangePlayer);
        MAUMessaging.RemoveListener(GameEvent.ShowInventory, OnShowInventory);
        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
    }

    void Update()
    {
        // For the 4:3 UI behaviour, the inventory's ForceShow flag, not Inventory.State, decides
        // whether hover tracking runs.
        if (MAUWorld.Instance.UIController.CurrentUIBehaviour == UIBehaviour.Mouse_Touch_4_3)
        {
            if (cursorInsidePlayersArea && (Inventory as MAUInventory_4_3).ForceShow)
                FindFocused();
        }
        else
        {
            if (cursorInsidePlayersArea && Inventory.State == UIElementState.Visible)
                FindFocused();
        }
        // Applies the running alpha fade to the canvas group each frame; nothing is written once
        // the fade is done.
        if (alphaAnimation != null && !alphaAnimation.IsDone)
        {
            canvasGroup.alpha = alphaAnimation.Value;
        }
    }
    /// <summary>
    /// Resolves which button is under the pointer and hands the result to FocusPlayer. Leaving the
    /// horizontal band clears focus and also clears cursorInsidePlayersArea, so Update stops
    /// calling this until the next pointer enter.
    /// </summary>
    private void FindFocused()
    {
        Vector3 mouse = MAUResolutionManager.GetMousePositionUsingReferenceResolution();

        // Check if cursor is inside players area
        if (mouse.x < rect.offsetMin.x || mouse.x > rect.offsetMax.x)
        {
            FocusPlayer(-1);
            cursorInsidePlayersArea = false;
            return;
        }

        // Single mode does no hit test: focus goes to the Selected button if it is not already
        // focused.
        if (ButtonsMode == PlayerButtonsMode.Single)
        {
            for (int i = 0; i < totalPlayerButtons; i++)
            {
                if (playerButton[i].Selected && focused != i)
                {
                    FocusPlayer(i);
                }
            }
        }
        else if (ButtonsMode == PlayerButtonsMode.Double)
        {
            float[] distances = { float.MaxValue, float.MaxValue };

            // Keeps the current focus while the pointer stays inside its circle, so focus does not
            // flicker where circles overlap. Distances add rect.anchoredPosition3D to the stored
            // center to put it in the same space as the mouse position.
            if (focused != -1)
            {
                distances[focused] = Vector3.Distance(mouse, rect.anchoredPosition3D + playerButton[focused].Center);

                if (distances[focused] < playerButton[focused].Radius)
                {
                    return;
                }
            }

            // On this mode, selected player is the biggest button, highlight it first, it it's not focused yet
            if (MAUWorld.Instance.CurrentPlayerControl == 2)
            {
                // When CurrentPlayerControl is 2 the scan runs from index 0 up, otherwise from
                // index 1 down (below); the first button whose circle contains the pointer is
                // focused and the scan stops.
                for (int i = 0; i < totalPlayerButtons; i++)
                {
                    if (i != focused)
                    {
                        distances[i] = Vector3.Distance(mouse, rect.anchoredPosition3D + playerButton[i].Center);
                        if (distances[i] < playerButton[i].Radius)
                        {
                            FocusPlayer(i);
                            return;
                        }
                    }
                }
            }
            else
            {
                for (int i = totalPlayerButtons - 1; i >= 0; i--)
                {
                    if (i != focused)
                    {
                        distances[i] = Vector3.Distance(mouse, rect.anchoredPosition3D + playerButton[i].Center);
                        if (distances[i] < playerButton[i].Radius)
                        {
                            FocusPlayer(i);
                            return;
                        }
                    }
                }
            }

            // If cursor is not over any player




            if (focused == -1)
            {
                // Fallback when no circle was hit and nothing is focused: the loops filled every
                // distance, so the nearer button is focused, with ties going to index 0. Example:
                // distances 150 and 90 focus index 1.
                FocusPlayer(distances[0] <= distances[1] ? 0 : 1);
            }
        }
    }

    /// <summary>
    /// Moves focus to index i, or -1 to clear it. Touch input is delegated to the FocusPlayerTouch
    /// coroutine; Single mode only toggles the button's hover state; Double mode also decides
    /// whether both buttons play the swap animation.
    /// </summary>
    public void FocusPlayer(int i)
    {
        if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
        {
            StartCoroutine(FocusPlayerTouch(i));

        }
        else if (ButtonsMode == PlayerButtonsMode.Single)
        {
            if (i == -1)
            {
                if (focused != -1)
                {
                    playerButton[focused].OnPointerExit();
                }

                focused = -1;
            }
            else
            {
                focused = i;
                playerButton[focused].OnPointerEnter();
            }
        }
        else
        {
            // The swap animation plays when focus moves between buttons, lands on a non-selected
            // button, or leaves a non-selected one for none. Example: focused -1 with i on the
            // selected button gives false; focused -1 with i on the other button gives true.
            swap = focused != -1 && i != -1 || i != -1 && !playerButton[i].Selected || i == -1 && focused != -1 && !playerButton[focused].Selected;


            // The old button gets its exit before focused is overwritten, and the new one gets its
            // enter after.
            if (focused != -1)
            {
                playerButton[focused].OnPointerExit();
            }

            focused = i;

            if (focused != -1)
                playerButton[focused].OnPointerEnter();



            if (swap)
            {
                for (int i2 = 0; i2 < totalPlayerButtons; i2++)
                {
                    playerButton[i2].LaunchSwapAnimation();
                }
            }
        }
    }

    /// <summary>
    /// Touch counterpart of FocusPlayer, run as a coroutine so a highlight can play before the
    /// click. In Single mode button 0 is highlighted for its highlightAniTimeIn whatever i is, then
    /// DoClick runs with focused set to i, and focus is cleared.
    /// </summary>
    public IEnumerator FocusPlayerTouch(int i)
    {
        if (ButtonsMode == PlayerButtonsMode.Single)
        {
            if (i != -1)
            {
                focused = i;
                playerButton[0].OnPointerEnter();

                yield return new WaitForSeconds(playerButton[0].highlightAniTimeIn);

                playerButton[0].OnPointerExit();
                DoClick();
                focused = -1;
            }
        }
        else
        {
            // selected is the index of the Selected button, notSelected the other one (0 pairs
            // with 1).
            int selected = playerButton[0].Selected ? 0 : 1;
            int notSelected = (selected + 1) % 2;

            focused = i;

            // Without a pending preview, tapping the selected button highlights it and clicks;
            // tapping the other one only flips the Focused flags, plays the swap animation and
            // sets swapped, so a second tap is needed.
            if (!swapped)
            {
                if (focused == selected)
                {
                    playerButton[selected].OnPointerEnter();

                    yield return new WaitForSeconds(playerButton[focused].highlightAniTimeIn);

                    playerButton[selected].OnPointerExit();
                    DoClick();
                }
                else
                {
                    // Animate cursors to swap players
                    playerButton[selected].Focused = false;
                    playerButton[notSelected].Focused = true;

                    for (int i2 = 0; i2 < totalPlayerButtons; i2++)
                    {
                        playerButton[i2].LaunchSwapAnimation();
                    }

                    swapped = true;
                }
            }
            else
            {
                // With a preview pending, tapping the selected button undoes it; tapping the other
                // one confirms through DoClick, which reads the focused value set above.
                if (focused == selected)
                {
                    playerButton[selected].Focused = true;
                    playerButton[notSelected].Focused = false;

                    for (int i2 = 0; i2 < totalPlayerButtons; i2++)
                    {
                        playerButton[i2].LaunchSwapAnimation();
                    }

                    swapped = false;
                }
                else
                {
                    playerButton[selected].Focused = false;
                    playerButton[notSelected].Focused = true;

                    DoClick();
                }
            }

            // Focus is cleared only after DoClick has read it; every Double-mode path ends here.
            focused = -1;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (MAUWorld.Instance.LockInput) return;
        if (!Interactable) return;
        // Hover tracking applies only to the Mouse input mode; touch goes through
        // OnPointerClick and FindFocused.
        if (MAUWorld.Instance.InputMode != MAUInputMode.Mouse) return;

        // Starts per-frame hover tracking in Update.
        cursorInsidePlayersArea = true;
    }

    /// <summary>
    /// Clears focus and stops hover tracking; eventData is not read, so SetInteractable can call
    /// this with null.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (MAUWorld.Instance.LockInput) return;
        if (!Interactable) return;
        if (MAUWorld.Instance.InputMode != MAUInputMode.Mouse) return;

        FocusPlayer(-1);
        cursorInsidePlayersArea = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Locked input and any open viewport swallow the click entirely.
        if (MAUWorld.Instance.LockInput) return;

        if (MAUViewportManager.Instance.HasViewportsOpened) return;

        // While disabled (except on gamepad), the click is re-sent as a global Click message so
        // its listeners, including OnClick here, can react instead.
        if (Interactable == false && MAUWorld.Instance.InputMode != MAUInputMode.GamePad)
        {
            MAUMessaging.Send(GameEvent.Click, null);
            return;
        }

        // On touch input, FocusPlayer function makes the rest
        // Let's use it for clicks and for players highlight
        if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
        {
            FindFocused();
        }
        else
        {
            // Mouse clicks act on the focus that hover tracking already set.
            DoClick();
        }
    }

    /// <summary>
    /// Does nothing without a focus. CurrentPlayerControl is compared 1-based, so player 1 matches
    /// index 0. Example: CurrentPlayerControl 2 with focused 1 opens that button's player viewport;
    /// focused 0 starts a swap instead.
    /// </summary>
    private void DoClick()
    {
        if (focused != -1)
        {
            // If Mode is Single or user clicked directly over current active player

            if (ButtonsMode == PlayerButtonsMode.Single || focused == MAUWorld.Instance.CurrentPlayerControl - 1)
            {
                MAUWorld.Instance.SoundController.PlayOpenViewport();

                MAUWorld.Instance.OpenPlayerViewport(playerButton[focused].playerId, false);

                // Delay inventory close so player can see changes on the cursors
                Invoke("HideInventoryDelayed", 0.2f);
            }
            else
            {
                SwapPlayers(.2f);           // Delay inventory close so player can see changes on the cursors
            }

            MAUWorld.Instance.UIController.InventoryOpenedButUserHasNotInteractedWith = false;
        }
    }

    /// <summary>
    /// Starts switching to the non-selected player: focuses it, raises the input-lock and cursor
    /// semaphores, starts the grow animation on both buttons and disables interaction. The matching
    /// decrements happen only in RestoreAfterGrow, which OnChangePlayer starts, so a ChangePlayer
    /// message must follow or both semaphores stay raised. A hideDelayed of 0 leaves the inventory
    /// open.
    /// </summary>
    public void SwapPlayers(float hideDelayed = 0)
    {
        for (int i = 0; i < 2; i++)
        {
            if (!playerButton[i].Selected)
            {
                focused = i;
                playerButton[i].Focused = true;
            }
        }

        MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement, null);
        MAUMessaging.Send(GameEvent.CursorSemaphoreIncrement);

        for (int i2 = 0; i2 < totalPlayerButtons; i2++)
        {
            playerButton[i2].OnChangeGrowAnimation();
        }

        Interactable = false;

        if (hideDelayed > 0)
        {
            Invoke("HideInventoryDelayed", hideDelayed);
        }

        // Set last so RestoreAfterGrow knows this swap raised the semaphores and lowers them
        // exactly once.
        inventorySwappingPlayer = true;
    }

    /// <summary>
    /// Called by name through Invoke from DoClick and SwapPlayers and cancelled by name in
    /// OnShowInventory, so renaming it breaks those strings.
    /// </summary>
    void HideInventoryDelayed()
    {
        MAUMessaging.Send(GameEvent.ShowInventory, false, 0f, Inventory.PlayerNumber);
    }


    /// <summary>
    /// _iPlayer is 1-based: player 1 sets the sprite on playerButton[0].
    /// </summary>
    public void SetPlayerButtonSprite(int _iPlayer, Sprite _sprite)
    {
        playerButton[_iPlayer - 1].GetComponent<Image>().sprite = _sprite;
    }

    /// <summary>
    /// param[0] is the new controlling player id; each button becomes Selected when its playerId
    /// matches, then takes slot 0 geometry if selected and slot 1 otherwise.
    /// </summary>
    bool OnChangePlayer(GameEvent gameEvent, params object[] param)
    {
        int currentPlayerControl = (int)param[0];

        for (int i = 0; i < totalPlayerButtons; i++)
        {
            playerButton[i].Selected = playerButton[i].playerId == currentPlayerControl;

            playerButton[i].Center = playerButton[i].Selected ? playerCenter[0] : playerCenter[1];
            playerButton[i].Radius = playerButton[i].Selected ? playerRadius[0] : playerRadius[1];
        }

        MAUWorld.Instance.HideVeil(.2f, false);

        StartCoroutine(RestoreAfterGrow());

        return false;
    }

    /// <summary>
    /// Fades the buttons out over 0.2 s, waits 0.3 s so the fade has finished before the mode is
    /// reapplied without animation, then snaps alpha back to 1, re-enables input and, if a swap
    /// raised them, lowers both semaphores.
    /// </summary>
    IEnumerator RestoreAfterGrow()
    {
        // Restore after players are shown in new positions

        alphaAnimation = new MAUAnimatedFloat(canvasGroup.alpha, 0, .2f, MAUEasingType.Linear);

        yield return new WaitForSeconds(.3f);

        SetButtonsMode(ButtonsMode, false);

        canvasGroup.alpha = 1;

        MAUWorld.Instance.UIController.Cursor.currentFocusedUIGameObject = null;

        Interactable = true;

        if (inventorySwappingPlayer == true)
        {
            MAUMessaging.Send(GameEvent.CursorSemaphoreDecrement);
            MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement, null);
            inventorySwappingPlayer = false;
        }

        RestoreButtonsMode();
    }

    /// <summary>
    /// Stores the mode that RestoreButtonsMode returns to, then forwards it to each button.
    /// </summary>
    public void SetButtonsMode(PlayerButtonsMode mode, bool animate = true)
    {
        ButtonsMode = mode;

        for (int i = 0; i < totalPlayerButtons; i++)
        {
            playerButton[i].SetButtonMode(mode, animate);
        }
    }

    /// <summary>
    /// Shows mode for now with highlightPlayer's button Selected, leaving ButtonsMode unchanged;
    /// does nothing when mode already equals ButtonsMode. RestoreButtonsMode undoes it.
    /// </summary>
    public void SetTempButtonsMode(PlayerButtonsMode mode, int highlightPlayer)
    {
        if (ButtonsMode != mode)
        {
            for (int i = 0; i < totalPlayerButtons; i++)
            {
                playerButton[i].Selected = playerButton[i].playerId == highlightPlayer;
                playerButton[i].SetButtonMode(mode, false);
            }

            alphaAnimation = new MAUAnimatedFloat(canvasGroup.alpha, 1, .15f, MAUEasingType.Linear);
        }
    }

    /// <summary>
    /// Returns to the stored ButtonsMode: fades alpha toward 1 or 0 by Interactable, marks Selected
    /// again from CurrentPlayerControl, reapplies the mode on each button after 0.1 s, and drops
    /// any touch preview and focus.
    /// </summary>
    public void RestoreButtonsMode()
    {
        AlphaAnimation();

        for (int i = 0; i < totalPlayerButtons; i++)
        {
            playerButton[i].Selected = playerButton[i].playerId == MAUWorld.Instance.CurrentPlayerControl;
            StartCoroutine(playerButton[i].SetButtonModeDelayed(ButtonsMode, .1f));
        }

        swapped = false;
        focused = -1;
    }

    /// <summary>
    /// Disabling calls OnPointerExit before Interactable becomes false, because OnPointerExit
    /// returns early when not interactable. Enabling schedules CheckIfCursorInsideControl after the
    /// buttons' highlight time, so hover tracking resumes when the pointer already sits over the
    /// area.
    /// </summary>
    public void SetInteractable(bool interactable)
    {
        if (interactable == false)
        {
            OnPointerExit(null);
        }
        else
        {
            Invoke("CheckIfCursorInsideControl", playerButton[0].highlightAniTimeIn);
        }

        Interactable = interactable;

        if (MAUWorld.Instance.IsPlayerViewport)
        {
            for (int i = 0; i < totalPlayerButtons; i++)
            {
                playerButton[i].Show(interactable);
            }
        }

        // Disabling snaps alpha to 0 through a zero-length animation; enabling fades to 1 over
        // 0.15 s, delayed by the inventory hide time while the inventory manager is hiding.
        if (!Interactable)
        {
            alphaAnimation = new MAUAnimatedFloat(canvasGroup.alpha, Interactable ? 1 : 0, 0, MAUEasingType.Linear);
        }
        else
        {
            Invoke("AlphaAnimation", MAUInventoryManager.Instance.State == UIElementState.Hidding? MAUInventoryManager.Instance.animationInventoryHideTime : 0);
        }
    }

    void AlphaAnimation()
    {
        alphaAnimation = new MAUAnimatedFloat(canvasGroup.alpha, Interactable ? 1 : 0, .15f, MAUEasingType.Linear);
    }

    /// <summary>
    /// Full rectangle test on both axes with strict bounds, where FindFocused tests only x; a hit
    /// goes through OnPointerEnter, so its lock, interactable and mouse-mode checks still apply.
    /// </summary>
    void CheckIfCursorInsideControl()
    {
        Vector3 mouse = MAUResolutionManager.GetMousePositionUsingReferenceResolution();

        if (mouse.x > rect.offsetMin.x && mouse.x < rect.offsetMax.x && mouse.y > rect.offsetMin.y && mouse.y < rect.offsetMax.y)
        {
            OnPointerEnter(null);
        }
    }

    /// <summary>
    /// Reopening the inventory cancels a pending delayed hide from DoClick or SwapPlayers so it
    /// cannot close the new display. Every ShowInventory message, even one without parameters,
    /// schedules a pointer check after the show animation time.
    /// </summary>
    bool OnShowInventory(GameEvent gameEvent, params object[] param)
    {
        if (param != null && param.Length > 0)
        {
            bool show = (bool)param[0];

            if (show == true)
                CancelInvoke("HideInventoryDelayed");
        }

        Invoke("CheckIfCursorInsideControl", MAUInventoryManager.Instance.animationInventoryShowTime);

        return false;
    }

}
