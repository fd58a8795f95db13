/*
 * Runs the title screen's save-slot menu. Initialize waits for the world and the saved-game slots,
 * plays the intro only on the first run, then LaunchShow slides the slot buttons in. The first
 * selection of a slot focuses it and the next one confirms it: an existing save is loaded, while
 * an empty slot leads to the tutorial question, a save warning and the loading scene, where
 * OnLevelWasLoaded builds a fresh game. Deleting, a corrupted slot and quitting each go through a
 * dialog, and m_MSGisShowing makes gamepad presses do nothing while one is open. Plug and unplug
 * events swap the MAUMessaging listeners between gamepad and pointer input, and
 * CheckGamePadButtons draws matching hint labels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton component; Awake stores the most recently awakened instance in the static field behind
/// Instance, isShowing and isEnabled.
/// </summary>
public class MAUMain : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    // Const
    //--------------------------------------------------------------------------------	
    private const int SPACING_BETWEEN_SLOTS = 80;

    //--------------------------------------------------------------------------------
    // Variables
    //--------------------------------------------------------------------------------	

    private static MAUMain instance = null;
    /// <summary>
    /// Set only at the end of Initialize. Because it is static it keeps its value across reloads of
    /// the menu scene, so later runs skip the intro, and ReloadingAccount does nothing until it is
    /// set.
    /// </summary>
    public static bool isInitialized = false;     // Only initialized once!
    /// <summary>
    /// Turned on during the first-run intro, after a half-second wait; nothing here turns it off
    /// again.
    /// </summary>
    public static bool gamepadInputEnabled = false;

    public Text m_warningSaveText1;
    public Text m_warningSaveText2;
    /// <summary>
    /// Full-screen cover image whose alpha is tweened for the intro and dialogs; its raycastTarget
    /// is switched on only in OnFocusedSlot, and off again in OnUnFocusedSlot, Initialize and at
    /// the end of LaunchShow(true).
    /// </summary>
    public Image m_fade;
    public Image m_lorvevikLogo;
    public Image m_melvevioLogo;
    public Image m_stageLogo;
    public Image m_prompt;
    /// <summary>
    /// Indicator that plays for as long as ShowSaveWarning runs.
    /// </summary>
    public MAUUISaveHandler m_saveHandler;

    /// <summary>
    /// Parent for slot buttons while they are not focused; FocusSlot moves the chosen button to
    /// m_selectedRoot, and OnUnFocusedSlot and LaunchShow(false) move buttons back here.
    /// </summary>
    public Transform m_unselectedRoot;
    public Transform m_selectedRoot;

    /// <summary>
    /// Easing for the shrink tween when the buttons are hidden.
    /// </summary>
    public AnimationCurve m_animCurve;
    /// <summary>
    /// Easing for each button's slide-in in LaunchShow.
    /// </summary>
    public AnimationCurve m_animIntro;

    //Prompt
    public bool m_allowToContinuePrompt = false;

    //Platform stuff
    public Text m_GamePadText;
    public Image m_GamePad;

    public GameObject humillo;
    //--------------------------------------------------------------------------------
    // Properties
    //--------------------------------------------------------------------------------		

    public static MAUMain Instance
    {
        get { return instance; }
    }

    public static bool isShowing
    {
        // True only while the menu object is active and the last LaunchShow ran with value true.
        get { return instance != null && instance.gameObject.activeSelf && instance.m_show; }
    }

    public static bool isEnabled
    {
        // Active state alone; OnLevelWasLoaded uses it to decide whether to start a new game.
        get { return instance != null && instance.gameObject.activeSelf; }
    }

    /// <summary>
    /// Slot buttons in inspector order; SelectSlot indexes it with slot - 1, so slot numbers are
    /// one-based and entry 0 is slot 1.
    /// </summary>
    public List<MAUProfileButton> m_buttonSlots = new List<MAUProfileButton>();
    /// <summary>
    /// Mirrors the last LaunchShow argument; OnFocusChange ignores hover events while it is false.
    /// </summary>
    private bool m_show = false;
    /// <summary>
    /// Reset in Initialize, so the first LaunchShow(true) after it registers the input listeners
    /// once.
    /// </summary>
    private bool m_inputSet = false;
    /// <summary>
    /// Set by FocusSlot and cleared only by OnUnFocusedSlot or at the start of LaunchShow, so it
    /// stays true while the unfocus started by UnfocusSlot is still running.
    /// </summary>
    private bool m_slotIsFocused = false;

    public bool SlotIsFocused { get { return m_slotIsFocused; } }

    /// <summary>
    /// True while one of this menu's dialogs (delete, tutorial, corrupted slot or exit) is open;
    /// gamepad presses are ignored while it is set.
    /// </summary>
    private bool m_MSGisShowing = false;
    private int m_corruptedDataIndex;

    /// <summary>
    /// One-based slot number handed to MAUSavedGamesManager for deleting and for reporting a
    /// corrupted slot.
    /// </summary>
    private int m_selectedSlot;
    /// <summary>
    /// Hovered or focused slot button, set by OverElement, by OnFocusChange, or by SelectSlot in
    /// touch mode; it is null when nothing is hovered.
    /// </summary>
    private MAUProfileButton m_currentProfile = null;

    /// <summary>
    /// Hint labels created lazily by CheckGamePadButtons and reused on later calls;
    /// HideGamePadButtons(true) destroys them and nulls these fields so the next check creates new
    /// ones.
    /// </summary>
    private MAUFloatingText m_leftButton = null;
    private MAUFloatingText m_centerButton = null;
    private MAUFloatingText m_rightButton = null;

    private MAUFloatingText m_gamerTag = null;

    public GameObject root;
    private MAUFloatingText ftRestore = null;
    public GameObject buttonExitGame;
    public MAUMenuButtonImage buttonRestorePurchases;
    private RectTransform rectTransform;


    /// <summary>
    /// Builds a new list on every access: all loaded slots in list order, then, if fewer than four
    /// were found, only the first unloaded slot, because of the break. With three slots where only
    /// slot 2 is loaded the result is [slot 2, slot 1]. With no slot buttons assigned the list is
    /// empty, and callers that read element 0 then fail.
    /// </summary>
    private List<MAUProfileButton> buttonsToShow
    {
        get
        {
            List<MAUProfileButton> profileList = new List<MAUProfileButton>();

            for (int i = 0; i < m_buttonSlots.Count; i++)
            {
                if (m_buttonSlots[i].isSlotLoaded)
                {
                    profileList.Add(m_buttonSlots[i]);
                }
            }

            // Because of this cap, an empty slot for a new game is offered only while fewer than
            // four saves are loaded.
            if (profileList.Count < 4)
            {
                for (int i = 0; i < m_buttonSlots.Count; i++)
                {
                    if (!profileList.Contains(m_buttonSlots[i]))
                    {
                        profileList.Add(m_buttonSlots[i]);
                        break;
                    }
                }
            }

            return profileList;
        }
    }

    private Vector3[] cacheSizeButtons;

    //--------------------------------------------------------------------------------
    // Methods
    //--------------------------------------------------------------------------------	

    public void Start()
    {
        // Looked up by its scene path in Start, which runs after Awake has set the singleton.
        root = GameObject.Find("Scene/Root");
    }

    public void Awake()
    {
        instance = this;
        rectTransform = GetComponent<RectTransform>();
    }
    
    /// <summary>
    /// Coroutine entry point; outside the scene named KickStart it only deactivates the menu.
    /// Inside that scene it polls every frame until MAUWorld is initialized and the save slots are
    /// loaded, disables the regular UI controls, and on the first run plays the video and two logos
    /// before it fades in and calls LaunchShow(true).
    /// </summary>
    public IEnumerator Initialize()
    {
        if (SceneManager.GetActiveScene().name == "KickStart")
        {
            Debug.LogError("[MAUMain] Initializing");
            // Either singleton may still be missing on the first frames, so each null check comes
            // before the state check on the same object.
            while (MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized || MAUSavedGamesManager.Instance == null || !MAUSavedGamesManager.Instance.SlotsAreLoaded)
                yield return null;

            //Common init procedure
            MAUWorld.Instance.UIController.Cursor.Hide();
            MAUWorld.Instance.HideVeil(0.1f, true);
            // Turned back on only when the menu hands over to a loaded save (ConfirmSlot) or to
            // the loading scene (OnTutorialTipEnd).
            MAUWorld.Instance.UIController.ControlUIBehaviourEnabled = false;
            MAUMessaging.Send(GameEvent.ShowUIButtons, false);
            MAUWorld.Instance.UIController.UIButtonsLocked = true;
            MAUMessaging.Send(GameEvent.LevelFullyLoaded);
            m_inputSet = false;
            gameObject.SetActive(true);

            // The intro below plays once per process, because isInitialized is static.
            if (!MAUMain.isInitialized)
            {
                // Captured before the waits and enabled again after the logos.
                Camera camera = Camera.main;

                yield return new WaitForSeconds(0.5f);
                MAUMain.gamepadInputEnabled = true;
                // Fades the cover out over 0.1 s for the video, then snaps it back to opaque with
                // a zero-length tween once the video coroutine returns.
                TweenAlphaUI.Begin(m_fade.gameObject, 0.1f, 0f);

                yield return StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VX_LorvevikIntro", true));

                TweenAlphaUI.Begin(m_fade.gameObject, 0f, 1f);

                MAUSL.PlaySound(MAUSoundType.FX, "Choirs");

                yield return new WaitForSeconds(1.0f);
                // Each logo fades in, holds for up to four seconds or until a key is pressed, then
                // fades out; the two logos run one after the other.
                yield return StartCoroutine(ShowLogo(m_melvevioLogo.gameObject));
                yield return StartCoroutine(ShowLogo(m_stageLogo.gameObject));

                if (camera != null) camera.enabled = true;
            }
            else
                MAUSL.PlaySound(MAUSoundType.FX, "Choirs");

            // Clicks must reach the slot buttons, so the cover stops catching rays before the
            // buttons come in.
            m_fade.raycastTarget = false;
            TweenAlphaUI.Begin(m_fade.gameObject, 0.1f, 0f);
            MAUWorld.Instance.Veil.Fade(Color.clear, 1f);

            yield return new WaitForSeconds(1f);
            // Waits for the slide-in and the listener setup before the menu is marked as
            // initialized.
            yield return StartCoroutine(LaunchShow(true));

            UpdateRestorePurchasesButton();
            isInitialized = true;

        }
        else
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes a one-based slot number: the first call focuses the current button, and the next call,
    /// while that slot is focused, confirms the slot. It does nothing while an info dialog is open.
    /// In mouse and gamepad mode m_currentProfile is left as hover set it, and only m_selectedSlot
    /// comes from the argument.
    /// </summary>
    public void SelectSlot(int slot)
    {
        if (MAUDialogCanvasInfo.isShowingInfoDialog)
            return;

        m_selectedSlot = slot;
        if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
        {
            // Touch input has no hover step, so the tapped slot becomes the current button here.
            m_currentProfile = m_buttonSlots[m_selectedSlot - 1];
        }

        if (m_slotIsFocused)
        {
            StartCoroutine(ConfirmSlot(slot));
        }
        else
        {
            FocusSlot();
        }
    }

    /// <summary>
    /// Records the slot and opens the yes/no dialog, which answers through DeleteOk or
    /// DeleteCancel.
    /// </summary>
    public void DeleteSlot(int slot)
    {
        m_selectedSlot = slot;
        ShowDeleteMSG();
    }

    public void DeleteOk()
    {
        StartCoroutine(OnDelete());
    }

    /// <summary>
    /// Fades the button back in. With a gamepad the on-button delete control stays hidden, since
    /// the ViewCharacter button opens the delete dialog instead; in other modes it is shown again.
    /// </summary>
    public void DeleteCancel()
    {
        m_currentProfile.FadeIn(0.2f);
        if (MAUGamePad.Instance.GamepadEnabled)
        {
            m_currentProfile.HideDelete();
        }
        else
        {
            m_currentProfile.ShowDelete(true);
        }

        CheckGamePadButtons();
        m_MSGisShowing = false;
    }

    /// <summary>
    /// Acts only while the menu is shown and no info dialog is open; it unfocuses the current slot
    /// with close left false.
    /// </summary>
    public void OnFadeRaycastHit()
    {
        if (isShowing && !MAUDialogCanvasInfo.isShowingInfoDialog)
        {
            UnfocusSlot(false);
            if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse)
            {
                MAUWorld.Instance.UIController.Cursor.ClickCursorClose();
            }
        }
    }

    public void OnRestorePurchases()
    {
    }
    private bool OnRestorePurchasesDone(GameEvent gameEvent, params object[] param)
    {
        return false;
    }

    /**
	 * Warning about saving
	 */

    private IEnumerator ShowSaveWarning()
    {
        m_saveHandler.Play();
        // Rows are looked up by message key and then by the input mode's name, so the dictionary
        // needs a row for each key and input mode in use.
        MAUScriptRow row1 = MAUInfoMsg.infoMsgRows["SaveWarning1"][MAUWorld.Instance.InputMode.ToString()];

        m_warningSaveText1.text = row1.GetTranslatedText();
        MAUScriptRow row2 = null;
        // Editor and player share one row per desktop platform; mobile, Linux and PSM pick no row
        // and get an empty second line.
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                row2 = MAUInfoMsg.infoMsgRows["SaveWarning2_Mac"][MAUWorld.Instance.InputMode.ToString()];
                break;
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                row2 = MAUInfoMsg.infoMsgRows["SaveWarning2_PC"][MAUWorld.Instance.InputMode.ToString()];
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                break;
            case RuntimePlatform.LinuxPlayer:
                break;
            case RuntimePlatform.PS4: //ps4
                row2 = MAUInfoMsg.infoMsgRows["SaveWarning2_PS4"][MAUWorld.Instance.InputMode.ToString()];
                break;
            case RuntimePlatform.XboxOne: //xbox one
                row2 = MAUInfoMsg.infoMsgRows["SaveWarning2_Xbox"][MAUWorld.Instance.InputMode.ToString()];
                break;
            case RuntimePlatform.PSM:
                break;
        }

        m_warningSaveText2.text = (row2 == null) ? string.Empty : row2.GetTranslatedText();

        // Both texts take the current language's font and small font size.
        m_warningSaveText1.font = MAUWorld.Instance.UIController.GetLanguageFont();
        m_warningSaveText1.fontSize = MAUWorld.Instance.UIController.GetLanguageFontSizeSmall();

        m_warningSaveText2.font = MAUWorld.Instance.UIController.GetLanguageFont();
        m_warningSaveText2.fontSize = MAUWorld.Instance.UIController.GetLanguageFontSizeSmall();

        TweenAlphaUIText ta = TweenAlphaUIText.Begin(m_warningSaveText1.gameObject, 1.5f, 1f);
        TweenAlphaUIText.Begin(m_warningSaveText2.gameObject, 1.5f, 1f);
        // The hold timer starts only once the text is half visible.
        while (ta.value < 0.5f)
            yield return null;

        float counter = 0.0f;
        // Holds for up to eight seconds; any key press ends the hold early.
        while (counter <= 8.0f)
        {
            if (Input.anyKeyDown)
                break;

            counter += Time.deltaTime;
            yield return null;
        }
        m_saveHandler.Stop();
        ta = TweenAlphaUIText.Begin(m_warningSaveText1.gameObject, 1.0f, 0f);
        TweenAlphaUIText.Begin(m_warningSaveText2.gameObject, 1.0f, 0f);
        // Waits until the fade-out tween disables itself, then one more second before returning to
        // OnTutorialTipEnd.
        while (ta.enabled)
            yield return null;

        yield return new WaitForSeconds(1f);
    }

    private IEnumerator ShowGamepadTip()
    {
        yield return null;
    }

    /// <summary>
    /// Same pattern as the save warning, with a four-second hold: fade in over 1.5 s, start the
    /// hold at half alpha, fade out over 1 s, and return once that tween disables itself.
    /// </summary>
    private IEnumerator ShowLogo(GameObject logo)
    {
        TweenAlphaUI ta = TweenAlphaUI.Begin(logo, 1.5f, 1f);
        while (ta.value < 0.5f)
            yield return null;

        float counter = 0.0f;
        while (counter <= 4.0f)
        {
            if (Input.anyKeyDown)
                break;

            counter += Time.deltaTime;
            yield return null;
        }

        ta = TweenAlphaUI.Begin(logo, 1.0f, 0f);
        while (ta.enabled)
            yield return null;
    }

    /// <summary>
    /// Shows the slot row when value is true and hides it when false. A pending corrupted slot
    /// comes first: its dialog opens, the slot number is cleared to -1 so it is reported once, and
    /// nothing else runs. Showing slides the buttons in from the right and registers input on the
    /// first call. Hiding shrinks the buttons, parks them off screen and, when hideFinish is set,
    /// removes all five input listeners.
    /// </summary>
    private IEnumerator LaunchShow(bool value, bool hideFinish = false)
    {
        m_slotIsFocused = false;

        m_show = value;

        // This check runs before any layout, so a corrupted slot is reported even when the row is
        // being hidden.
        if (MAUSavedGamesManager.Instance.m_corruptedSlot >= 0)
        {
            m_selectedSlot = MAUSavedGamesManager.Instance.m_corruptedSlot;
            ShowCorruptedMSG();
            MAUSavedGamesManager.Instance.m_corruptedSlot = -1;
            yield break;
        }

        // Width of one button; only element 0 is measured, so every button is taken to have the
        // same width.
        float sizeX = (float)buttonsToShow[0].m_buttonNormal.x;

        if (value)
        {
            MAUSL.LockInputAndHideCursor();

            foreach (MAUProfileButton button in m_buttonSlots)
                button.Reset();

            // Distance between the centres of the first and last button. With 3 buttons 200 wide:
            // (80 + 200) * 2 = 560, which gives x = -280, 0 and 280, a row centred on zero.
            float totalWidth = (SPACING_BETWEEN_SLOTS + sizeX) * (buttonsToShow.Count - 1);

            int countButtons = 0;
            float duration = 0.5f;
            foreach (MAUProfileButton item in buttonsToShow)
            {
                GameObject go = item.gameObject;
                item.SetEnable();
                // Each button starts at x 2000, off to the right, and slides to its place.
                go.transform.localPosition = new Vector3(2000f, MAUResolutionManager.HalfExtraBottomSpace);
                float posX = -totalWidth / 2f + countButtons * (sizeX + SPACING_BETWEEN_SLOTS);
                Vector3 pos = new Vector3(posX, MAUResolutionManager.HalfExtraBottomSpace);

                TweenPosition t = TweenPositionUI.Begin(go, duration, pos);
                // Staggers the arrivals: the first button takes 0.5 s, the second 0.85 s and the
                // third 1.2 s.
                duration += 0.35f;
                t.animationCurve = m_animIntro;

                ++countButtons;
            }
        }
        else
        {
            HideButtonExit();
            MAUWorld.Instance.HideVeil(0.2f);
            for (int i = 0; i < m_buttonSlots.Count; ++i)
                m_buttonSlots[i].FadeIn(0.2f);

            HideGamePadButtons();

            foreach (MAUProfileButton item in m_buttonSlots)
            {
                GameObject go = item.gameObject;

                item.HideDelete();

                // The label fades almost at once and scales to zero while the button itself
                // shrinks over 0.15 s.
                TweenAlphaUIText.Begin(item.m_text.gameObject, 0.02f, 0f);
                TweenScale.Begin(item.m_text.gameObject, 0.15f, Vector3.zero);
                TweenScale.Begin(go, 0.15f, new Vector3(0f, 0f), true, m_animCurve);
            }
        }

        if (value)
        {
            // Waits only on the first button's tween, which is the shortest, before input is set
            // up; later buttons may still be moving.
            TweenPosition tw = buttonsToShow[0].GetComponent<TweenPosition>();
            while (tw.enabled)
                yield return null;

            // Neither handler reads its event argument, so the same value is passed to both; the
            // branch chosen picks the listener set for the device in use.
            if (!m_inputSet)
            {
                m_inputSet = true;
                if (MAUGamePad.Instance.GamepadEnabled)
                    OnGamePadPluggedIn(GameEvent.GamepadPluggedIn);
                else
                    OnGamePadUnplugged(GameEvent.GamepadPluggedIn);
            }

            yield return new WaitForSeconds(1.0f);
            ShowButtonExit();
 
            if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse)
            {
                MAUWorld.Instance.UIController.Cursor.HideCursorClose();
                MAUMessaging.Send(GameEvent.UIFocusChange, null);
            }
            // Clicks are accepted again only after the first button has arrived and one more
            // second has passed.
            m_fade.raycastTarget = false;
            MAUSL.UnlockInputAndShowCursor();
        }
        else
        {
            // Slightly longer than the 0.15 s shrink, so the buttons are moved only after they
            // have vanished.
            yield return new WaitForSeconds(0.16f);

            foreach (MAUProfileButton item in m_buttonSlots)
            {
                GameObject go = item.gameObject;
                // Parked at x 2000, the same place the show branch slides them in from.
                go.transform.localPosition = new Vector3(2000f, 0f);
            }

            // Destroys the hint labels instead of only hiding them; the next CheckGamePadButtons
            // creates new ones.
            HideGamePadButtons(true);

            // m_slotIsFocused was cleared at the start of this coroutine, so this branch runs only
            // if a slot was focused during the 0.16 s wait.
            if (m_slotIsFocused)
            {
                UnfocusSlot(true);
                yield return new WaitForSeconds(0.5f);
            }

            foreach (MAUProfileButton item in m_buttonSlots)
            {
                item.transform.SetParent(m_unselectedRoot);
            }

            // After these removals no gamepad or hover events reach this menu; LaunchShow
            // registers them again only after Initialize has reset m_inputSet.
            if (hideFinish)
            {
                MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
                MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
                MAUMessaging.RemoveListener(GameEvent.UIFocusChange, OnFocusChange);
                MAUMessaging.RemoveListener(GameEvent.GamepadUnplugged, OnGamePadUnplugged);
                MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, OnGamePadPluggedIn);
            }
        }
    }

    /// <summary>
    /// Clears world state, progress, inventory, hotspots and incidents, and sets
    /// CurrentPlayerControl to 1. It then waits for the progress incidents to reset, announces the
    /// load and opens the first game scene before the menu deactivates.
    /// </summary>
    private IEnumerator LoadNewGameCoroutine()
    {
        Debug.Log("[MAUMain] New game");
        //Clean up all progress incidents!
        MAUWorld.Instance.ResetAll();
        MAUProgress.Instance.CurrentProgress = 0;
        MAUInventoryManager.Instance.Clear();
        MAUHotspotManager.Instance.ResetAll();
        MAUWorld.Instance.RemoveAllIncidents();
        MAUWorld.Instance.CurrentPlayerControl = 1;

        yield return StartCoroutine(MAUProgress.Instance.ResetAllProgressIncidents());

        Debug.Log("[MAUMain] Loaded succesfully!");
        MAUMessaging.Send(GameEvent.LoadedGame);
        MAUWorld.Instance.OpenScene("A01_Cell|1", true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Input stays locked from the delete until ReloadingAccount has rebuilt the row, so no button
    /// can be used while the row still shows the deleted slot.
    /// </summary>
    private IEnumerator OnDelete()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSavedGamesManager.Instance.DeleteSlot(m_selectedSlot);
        yield return new WaitForSeconds(0.1f);
        yield return StartCoroutine(ReloadingAccount());
        m_MSGisShowing = false;
        MAUSL.UnlockInputAndShowCursor();
    }

    /// <summary>
    /// Shared end of both tutorial answers: hides the row, fades to black, fades the choir sound to
    /// zero over 2.2 s, shows the save warning, then opens the loading scene and turns the regular
    /// UI controls back on.
    /// </summary>
    private IEnumerator OnTutorialTipEnd()
    {
        MAUSL.LockInputAndHideCursor();
        yield return new WaitForSeconds(0.3f);
        yield return StartCoroutine(LaunchShow(false));

        TweenAlphaUI.Begin(m_fade.gameObject, 0.2f, 0f);
        MAUWorld.Instance.Veil.Fade(Color.black, 0.5f);

        yield return new WaitForSeconds(0.5f);
        MAUSL.FadeSound(MAUSoundType.FX, "Choirs", 0f, 2.2f);

        yield return StartCoroutine(ShowSaveWarning());

        MAUWorld.Instance.OpenScene("Loading|0", true);
        MAUWorld.Instance.UIController.ControlUIBehaviourEnabled = true;
    }

    /// <summary>
    /// An existing save is loaded, and the menu deactivates behind a black veil; an empty slot
    /// leads to the tutorial question instead. Both paths remove the input listeners through
    /// LaunchShow(false, true).
    /// </summary>
    private IEnumerator ConfirmSlot(int slot)
    {
        bool exist = MAUSavedGamesManager.Instance.GetSlot(slot) != null;
        MAUSavedGamesManager.Instance.SelectSaveSlot(slot);
        if (exist)
        {
            MAUSL.LockInputAndHideCursor();

            yield return new WaitForSeconds(0.3f);
            yield return StartCoroutine(LaunchShow(false, true));
            MAUWorld.Instance.Veil.Fade(Color.black, 0.5f);
            yield return new WaitForSeconds(0.5f);

            // Loading starts behind the black veil that began fading in 0.5 s earlier.
            MAUSavedGamesManager.Instance.LoadAutoSaveGame();
            gameObject.SetActive(false);
            MAUWorld.Instance.UIController.ControlUIBehaviourEnabled = true;
        }
        else
        {
            yield return StartCoroutine(LaunchShow(false, true));
            ShowTutorialMSG();
        }
    }

    /// <summary>
    /// Rebuilds the row after a delete: hide, reload the slots from the save manager, show again.
    /// It does nothing before the first Initialize has finished. With a gamepad and no focused
    /// slot, hover goes to the first button, since the hovered button may no longer be listed.
    /// </summary>
    private IEnumerator ReloadingAccount()
    {
        if (isInitialized)
        {
            yield return StartCoroutine(LaunchShow(false));
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(MAUSavedGamesManager.Instance.LoadSlots());

            //display buttons
            yield return StartCoroutine(LaunchShow(true));

            if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad && !m_slotIsFocused)
            {
                m_currentProfile = buttonsToShow[0];
                m_currentProfile.SetHover(true);
            }

            CheckGamePadButtons();

            Debug.LogError(">>>> m_MSGisShowing=" + m_MSGisShowing + " LockInput=" + MAUWorld.Instance.LockInput);
        }
    }

    private void ShowDeleteMSG()
    {
        StartCoroutine(ShowDeleteMSG_Coroutine());
    }

    /// <summary>
    /// Fades the current button and hides its delete control, then opens the delete dialog. With
    /// mouse or touch, input is locked for 0.4 s first, which lets the 0.2 s fade finish before the
    /// dialog accepts clicks.
    /// </summary>
    private IEnumerator ShowDeleteMSG_Coroutine()
    {
        MAUMessaging.Send(GameEvent.UIFocusChange, null);
        m_currentProfile.FadeOut(0.2f);
        m_currentProfile.HideDelete(true);

        if (MAUWorld.Instance.InputMode != MAUInputMode.GamePad)
        {
            MAUWorld.Instance.UIController.Cursor.HideCursorClose();
            MAUSL.LockInputAndHideCursor();
            yield return new WaitForSeconds(0.4f);
            MAUSL.UnlockInputAndShowCursor();
            yield return null;
        }
        // DeleteOk and DeleteCancel are the dialog's yes and no callbacks; m_selectedSlot decides
        // which slot OnDelete removes.
        MAUInfoMsg.ShowMessage("Delete", MAUDialogCanvasInfo.InfoType.YES_NO, DeleteOk, DeleteCancel);
        HideGamePadButtons();

        m_MSGisShowing = true;
    }

    public void OnDeleteButtonClickLockInput()
    {
        MAUSL.LockInputAndHideCursor();
    }

    /// <summary>
    /// Dims the screen to 0.3 alpha and asks whether to turn on the tutorial; either answer ends in
    /// OnTutorialTipEnd.
    /// </summary>
    private void ShowTutorialMSG()
    {
        m_MSGisShowing = true;
        TweenAlphaUI.Begin(m_fade.gameObject, 0.4f, 0.3f);
        MAUInfoMsg.ShowMessage("Activate", MAUDialogCanvasInfo.InfoType.YES_NO, OnTutorialYes, OnTutorialNo);
    }

    /// <summary>
    /// Unlocks input before opening the one-button dialog, whose only callback deletes the reported
    /// slot; m_selectedSlot is passed to the dialog as an extra argument.
    /// </summary>
    private void ShowCorruptedMSG()
    {
        MAUSL.UnlockInputAndShowCursor();
        m_MSGisShowing = true;
        MAUInfoMsg.ShowMessage("Corrupted", MAUDialogCanvasInfo.InfoType.NORMAL, OnCorruptedYes, null, m_selectedSlot);
    }

    /// <summary>
    /// The corrupted slot is deleted along the same path as a user delete, including the row
    /// rebuild.
    /// </summary>
    private void OnCorruptedYes()
    {
        m_MSGisShowing = false;
        StartCoroutine(OnDelete());
    }

    private void OnTutorialYes()
    {
        m_MSGisShowing = false;
        MAUInfoMsg.TutorialEnabled = true;
        // The choice is stored on the save manager's current slot, the one that ConfirmSlot
        // selected with SelectSaveSlot.
        MAUSavedGamesManager.Instance.currentSlot.UserSettings.tutorialEnabled = MAUInfoMsg.TutorialEnabled;
        StartCoroutine(OnTutorialTipEnd());
    }

    private void OnTutorialNo()
    {
        m_MSGisShowing = false;
        MAUInfoMsg.TutorialEnabled = false;
        MAUSavedGamesManager.Instance.currentSlot.UserSettings.tutorialEnabled = MAUInfoMsg.TutorialEnabled;
        StartCoroutine(OnTutorialTipEnd());
    }

    /// <summary>
    /// Needs a current button; with nothing hovered it returns and no slot is focused. Otherwise
    /// the focused button moves to m_selectedRoot, the veil comes up and every other slot fades
    /// out.
    /// </summary>
    private void FocusSlot()
    {
        if (m_currentProfile == null)
        {
            return;
        }

        m_slotIsFocused = true;
        m_currentProfile.transform.SetParent(m_selectedRoot);
        m_currentProfile.SetFocus(true);
        
        MAUWorld.Instance.ShowVeil(0.2f);
        for (int i = 0; i < m_buttonSlots.Count; ++i)
        {
            if (m_buttonSlots[i] != m_currentProfile)
                m_buttonSlots[i].FadeOut(0.2f);
        }

        HideGamePadButtons();
    }

    /// <summary>
    /// Starts the unfocus, passing close to the button's SetFocus; the focus flag and the button's
    /// parent are reset later, in OnUnFocusedSlot.
    /// </summary>
    private void UnfocusSlot(bool close = false)
    {
        m_currentProfile.SetFocus(false, close);
        MAUWorld.Instance.HideVeil(0.2f);
        for (int i = 0; i < m_buttonSlots.Count; ++i)
        {
            m_buttonSlots[i].FadeIn(0.2f);
        }
        HideGamePadButtons();
    }

    /// <summary>
    /// Lets the cover catch clicks, so a click on the backdrop can reach OnFadeRaycastHit, and
    /// redraws the hints for the focused state.
    /// </summary>
    public void OnFocusedSlot()
    {
        m_fade.raycastTarget = true;
        CheckGamePadButtons();
        HideButtonExit();
    }

    /// <summary>
    /// Undoes FocusSlot and OnFocusedSlot: clears the focus flag, returns the button to
    /// m_unselectedRoot and redraws the hints for the unfocused state.
    /// </summary>
    public void OnUnFocusedSlot()
    {
        m_fade.raycastTarget = false;
        m_slotIsFocused = false;
        if (m_currentProfile != null)
        {
            m_currentProfile.transform.SetParent(m_unselectedRoot);
        }
        MAUWorld.Instance.UIController.Cursor.HideCursorClose();
        CheckGamePadButtons();
        ShowButtonExit();
    }

    /// <summary>
    /// Unity scene-load message; a new game is built only while this menu object is active and the
    /// new active scene is named Loading.
    /// </summary>
    private void OnLevelWasLoaded(int _iLevel)
    {
        if (isEnabled)
        {
            if (SceneManager.GetActiveScene().name.Equals("Loading"))
            {
                StartCoroutine(LoadNewGameCoroutine());
            }
        }
    }

    /// <summary>
    /// Moves the hover along buttonsToShow with wrap-around, for v of 0, 1 or -1; v = 0 selects the
    /// first button. With three buttons and the hover on index 2, v = 1 gives 3, which wraps to 0;
    /// from index 0, v = -1 wraps to 2. If the current button is not in the list, IndexOf gives -1,
    /// so 1 lands on index 0 and -1 wraps to the last button.
    /// </summary>
    private void OverElement(int v)
    {
        List<MAUProfileButton> b = buttonsToShow;
        int i = (v == 0) ? 0 : b.IndexOf(m_currentProfile);
        if (i + v >= b.Count)
        {
            i = 0;
        }
        else if (i + v < 0)
        {
            i = b.Count - 1;
        }
        else
        {
            i += v;
        }

        if (m_currentProfile != null)
        {
            m_currentProfile.SetHover(false);
        }
        m_currentProfile = b[i];
        m_currentProfile.SetHover(true);
    }

    /// <summary>
    /// Registered by OnGamePadPluggedIn. Returns true when input is locked or when the event does
    /// not carry exactly one parameter, and false otherwise; presses are ignored while one of this
    /// menu's dialogs is open.
    /// </summary>
    private bool OnGamepadButtonPressed(GameEvent gameEvent, params System.Object[] param)
    {
        if (MAUWorld.Instance.LockInput)
            return true;

        if (param.Length != 1)
            return true;

        MAUGamePadButton which = (MAUGamePadButton)param[0];
        if (!m_MSGisShowing)
        {
            switch (which)
            {
                // Left and right move the hover only while no slot is focused, so the focused slot
                // stays the same.
                case MAUGamePadButton.DPadRight:
                    if (!m_slotIsFocused)
                    {
                        OverElement(1);
                    }
                    break;

                case MAUGamePadButton.DPadLeft:
                    if (!m_slotIsFocused)
                    {
                        OverElement(-1);
                    }
                    break;

                // Runs the button's own onClick handlers, so a gamepad Accept takes the same path
                // as a click.
                case MAUGamePadButton.Accept:
                    (m_currentProfile.GetComponent<Button>()).onClick.Invoke();
                    break;

                // The delete dialog opens only for a focused slot that holds a save.
                case MAUGamePadButton.ViewCharacter:
                    if (m_slotIsFocused && m_currentProfile.isSlotLoaded)
                    {
                        ShowDeleteMSG();
                    }
                    break;

                // Cancel backs out of a focused slot; with nothing focused it opens the exit
                // dialog.
                case MAUGamePadButton.Cancel:
                    if (m_slotIsFocused)
                    {
                        UnfocusSlot();
                    }
                    else if (!m_MSGisShowing && !MAUWorld.Instance.LockInput)
                    {
                        OnShowExitDialog();
                    }
                    break;
            }
        }
        return false;
    }

    private bool OnGamepadButtonReleased(GameEvent gameEvent, params System.Object[] param)
    {
        if (MAUWorld.Instance.LockInput)
            return true;

        if (param.Length != 1)
            return true;

        MAUGamePadButton which = (MAUGamePadButton)param[0];
        if (!m_MSGisShowing)
        {
            switch (which)
            {
                case MAUGamePadButton.ViewCharacter:
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// Tracks hover for the mouse only. The first parameter is the newly focused GameObject; a null
    /// array means focus left every element. With no slot focused, hover follows the slot buttons
    /// and is cleared when focus leaves them, while a GameObject that is not a slot button leaves
    /// the hover as it was. With a slot focused, the close cursor is shown only for a null event
    /// while no dialog is open.
    /// </summary>
    private bool OnFocusChange(GameEvent gameEvent, params System.Object[] parameters)
    {
        if (MAUWorld.Instance.LockInput || !m_show || MAUWorld.Instance.InputMode != MAUInputMode.Mouse)
            return false;

        if (MAUDialogCanvasInfo.isShowingInfoDialog)
            return false;

        if (!m_slotIsFocused)
        {
            if (parameters != null && parameters.Length > 0)
            {
                GameObject f = (GameObject)parameters[0];
                MAUProfileButton p = f.GetComponent<MAUProfileButton>();
                 if (p != null && m_buttonSlots.Contains(p))
                {
                    if (m_currentProfile != null)
                    {
                        m_currentProfile.SetHover(false);
                        m_currentProfile = null;
                    }
                    m_currentProfile = f.GetComponent<MAUProfileButton>();
                    m_currentProfile.SetHover(true);
                }
            }
            else if (m_currentProfile != null)
            {
                m_currentProfile.SetHover(false);
                m_currentProfile = null;
            }
        }
        else if (m_currentProfile != null)
        {
            if (parameters == null && !m_MSGisShowing)
            {
                MAUWorld.Instance.UIController.Cursor.ShowCursorClose();
            }
            else
            {
                MAUWorld.Instance.UIController.Cursor.HideCursorClose();
            }
        }
        return false;
    }
    
    public void ShowButtonExit()
    {
    }

    /// <summary>
    /// Slides the exit button over 0.5 s to an x equal to this menu's rect width, at a fixed y of
    /// 96.
    /// </summary>
    public void HideButtonExit()
    {
        Vector3 pos = new Vector3(rectTransform.GetWidth(), 96f, 0);
        TweenPositionUI.Begin(buttonExitGame, 0.5f, pos);

    }

    /// <summary>
    /// Dims to 0.3 alpha, fades out every slot and opens the quit dialog; m_MSGisShowing blocks
    /// gamepad navigation until OnExitGameNo clears it or the game quits.
    /// </summary>
    public void OnShowExitDialog()
    {
        HideGamePadButtons();
        HideButtonExit();
        m_MSGisShowing = true;

        TweenAlphaUI.Begin(m_fade.gameObject, 0.4f, 0.3f);
        for (int i = 0; i < m_buttonSlots.Count; ++i)
            m_buttonSlots[i].FadeOut(0.2f);

        MAUInfoMsg.ShowMessage("ExitGame", MAUDialogCanvasInfo.InfoType.YES_NO, OnExitGameYes, OnExitGameNo);
    }

    private void OnExitGameYes()
    {
        StartCoroutine(ExitGameCorroutine());
    }

    /// <summary>
    /// Reverses OnShowExitDialog: clears the dim, fades the slots back in and redraws the hints.
    /// </summary>
    private void OnExitGameNo()
    {
        TweenAlphaUI.Begin(m_fade.gameObject, 0.2f, 0f);
        for (int i = 0; i < m_buttonSlots.Count; ++i)
            m_buttonSlots[i].FadeIn(0.2f);

        ShowButtonExit();
        CheckGamePadButtons();
        m_MSGisShowing = false;
    }

    /// <summary>
    /// Locks input, hides every floating text and fades the veil and the cover to black together;
    /// the application quits once the cover's 0.4 s tween disables itself.
    /// </summary>
    private IEnumerator ExitGameCorroutine()
    {
        MAUSL.LockInputAndHideCursor();

        MAUFloatingTextManager.Instance.HideAll(0.05f);

        MAUWorld.Instance.Veil.Fade(Color.black, 0.4f);
        TweenAlphaUI t = TweenAlphaUI.Begin(m_fade.gameObject, 0.4f, 1.0f);

        while (t.enabled)
            yield return null;

        Application.Quit();
    }

    /// <summary>
    /// Switches to gamepad input. Each handler is removed before it is added, so repeated plug
    /// events do not stack registrations. The UIFocusChange listener used for mouse hover is
    /// dropped, the first button gets hover, the hints are drawn and the exit button slides away.
    /// </summary>
    private bool OnGamePadPluggedIn(GameEvent gameEvent, params System.Object[] parameters)
    {
        MAUMessaging.RemoveListener(GameEvent.GamepadUnplugged, OnGamePadUnplugged);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.RemoveListener(GameEvent.UIFocusChange, OnFocusChange);

        MAUMessaging.AddListener(GameEvent.GamepadUnplugged, OnGamePadUnplugged, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased, MAUMessaging.Priority.Highest);
        OverElement(0);
        CheckGamePadButtons();
        HideButtonExit();
        return false;
    }

    /// <summary>
    /// Switches to pointer input, the reverse of OnGamePadPluggedIn: the press and release
    /// listeners are removed, UIFocusChange and the plug-in listener are added back, and the hint
    /// labels are destroyed.
    /// </summary>
    private bool OnGamePadUnplugged(GameEvent gameEvent, params System.Object[] parameters)
    {
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, OnGamePadPluggedIn);
        MAUMessaging.RemoveListener(GameEvent.UIFocusChange, OnFocusChange);

        MAUMessaging.AddListener(GameEvent.GamepadPluggedIn, OnGamePadPluggedIn, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.UIFocusChange, OnFocusChange);
        HideGamePadButtons(true);
        ShowButtonExit();
        
        return false;
    }

    /// <summary>
    /// Draws three hint labels, but only while a gamepad is in use. With a slot focused they read
    /// Back, Continue and Delete for a saved slot, or Back, Begin and a dimmed Delete for an empty
    /// one. With no slot focused, Xbox One and PS4 get no labels; elsewhere the labels offer exit,
    /// select and navigation.
    /// </summary>
    private void CheckGamePadButtons()
    {
        if (MAUGamePad.Instance.GamepadEnabled)
        {
            // Label y is the reference height minus 50, for example 1030 for a reference height of
            // 1080.
            int height = MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50;
            if (m_slotIsFocused)
            {
                // m_currentProfile is set here, because FocusSlot returns before focusing when it
                // is null.
                if (m_currentProfile.isSlotLoaded)
                {
                    //Button A
                    if (m_leftButton == null)
                        m_leftButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Back"), 0, height, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, 0.5f);
                    else
                        m_leftButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Back"), 0, height, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, 0.5f);

                    //Button B
                    {
                        if (m_centerButton == null)
                            m_centerButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Continue"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.5f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                        else
                            m_centerButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Continue"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.5f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    }

                    //Button X
                    if (m_rightButton == null)
                        m_rightButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Delete"), (int)MAUResolutionManager.WholeScreenReferenceResolution.x, height, MAUFloatingText.TextPivot.RightDown, TextAlignment.Right, 0.5f);
                    else
                        m_rightButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Delete"), (int)MAUResolutionManager.WholeScreenReferenceResolution.x, height, MAUFloatingText.TextPivot.RightDown, TextAlignment.Right, 0.5f);
                }
                else
                {
                    //Button A
                    if (m_leftButton == null)
                        m_leftButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Back"), 0, height, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, 0.5f);
                    else
                        m_leftButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Back"), 0, height, MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, 0.5f);

                    //Button B
                    if (m_centerButton == null)
                        m_centerButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Begin"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.5f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    else
                        m_centerButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Begin"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.5f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);

                    //Button X
                    if (m_rightButton == null)
                        m_rightButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Delete"), Color.white * 0.5f, (int)MAUResolutionManager.WholeScreenReferenceResolution.x, height, MAUFloatingText.TextPivot.RightDown, TextAlignment.Right, 0.5f);
                    else
                        m_rightButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Delete"), Color.white * 0.5f, (int)MAUResolutionManager.WholeScreenReferenceResolution.x, height, MAUFloatingText.TextPivot.RightDown, TextAlignment.Right, 0.5f);
                }
            }
            else
            {
                // These consoles return before any label is drawn, so the unfocused hints never
                // appear there.
                if (Application.platform == RuntimePlatform.XboxOne || Application.platform == RuntimePlatform.PS4)
                {
                    UpdateRestorePurchasesButton();
                    return;
                }

                // The <ButtonCancel> tag travels inside the label text, ahead of the localized
                // exit string.
                string strButtonB = "<ButtonCancel> " + MAUWorld.Instance.Script.GetGeneralStringText("Menu_Main_ExitGame", MAUWorld.Instance.LanguageManager.CurrentLanguage);
                // With two or more buttons the labels go to the left edge, the centre and the
                // right edge: for a 1920-wide reference, x is 0, 960 and 1920.
                if (buttonsToShow.Count > 1)
                {
                    //Button A
                    if (m_leftButton == null)
                        m_leftButton = MAUFloatingTextManager.Instance.ShowText(strButtonB, 0, height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    else
                        m_leftButton.ShowText(strButtonB, 0, height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);

                    //Button B
                    if (m_centerButton == null)
                        m_centerButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Select"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.5f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    else
                        m_centerButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Select"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.5f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);

                    //Button X
                    if (m_rightButton == null)
                        m_rightButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Navigation"), (int)MAUResolutionManager.WholeScreenReferenceResolution.x, height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    else
                        m_rightButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Navigation"), (int)MAUResolutionManager.WholeScreenReferenceResolution.x, height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                }
                else
                {
                    //Button A
                    if (m_leftButton == null)
                        m_leftButton = MAUFloatingTextManager.Instance.ShowText(strButtonB, (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.33f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    else
                        m_leftButton.ShowText(strButtonB, (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.33f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);

                    // With one button there is nothing to navigate, so the centre label is
                    // removed, and the exit and select labels move to 33% and 66% of the width: x
                    // 633 and 1267 for a 1920-wide reference, after truncation to int.
                    if (m_centerButton != null)
                        m_centerButton.HideText(0.2f, true);

                    //Button X
                    if (m_rightButton == null)
                        m_rightButton = MAUFloatingTextManager.Instance.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Select"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.66f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                    else
                        m_rightButton.ShowText(MAUWorld.Instance.Script.GetGeneralStringText("Select"), (int)(MAUResolutionManager.WholeScreenReferenceResolution.x * 0.66f), height, MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.5f);
                }
            }
        }

        UpdateRestorePurchasesButton();
    }

    private void UpdateRestorePurchasesButton()
    {
    }

    private IEnumerator ShowRestorePurchasesButton()
    {
        string gap = "                 ";
        string textRestore = gap + MAUWorld.Instance.Script.GetGeneralStringText("Menu_LiteVersion_RestorePurchase");
        ftRestore = MAUFloatingTextManager.Instance.ShowText(textRestore, (int)(MAUConstants.REFERENCE_RESOLUTION_WIDTH * 0.5f), (int)(MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 100f), MAUFloatingText.TextPivot.Center, TextAlignment.Center, 0.3f);

        yield return null;
        yield return null;

        buttonRestorePurchases.GetComponent<RectTransform>().anchoredPosition = new Vector2(
                                                                                            ftRestore.Rect.anchoredPosition.x + 40f,
                                                                                            ftRestore.Rect.anchoredPosition.y - MAUResolutionManager.TopSpace - (ftRestore.Rect.sizeDelta.y * 0.5f * ((MAUResolutionManager.aspectRatio == AspectRatio._4_3) ? 2.8f : 1f)));
        //We adjust the Height to have the label float by the botton right corner of the box.
        buttonRestorePurchases.gameObject.SetActive(true);

        TweenAlphaUI.Begin(buttonRestorePurchases.gameObject, 0.3f, 1f);
    }

    private void HideRestorePurchasesButton()
    {
    }

    /// <summary>
    /// Hides every label over 0.2 s; with destroy the fields are nulled as well, so the next
    /// CheckGamePadButtons creates new labels instead of reusing these.
    /// </summary>
    private void HideGamePadButtons(bool destroy = false)
    {
        if (m_leftButton != null)
            m_leftButton.HideText(0.2f, destroy);
        if (m_centerButton != null)
            m_centerButton.HideText(0.2f, destroy);
        if (m_rightButton != null)
            m_rightButton.HideText(0.2f, destroy);
        if (m_gamerTag != null)
            m_gamerTag.HideText(0.2f, destroy);

        if (destroy)
        {
            m_leftButton = null;
            m_centerButton = null;
            m_rightButton = null;
            m_gamerTag = null;
        }

        HideRestorePurchasesButton();
    }

}
