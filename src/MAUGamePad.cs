/*
 * Runs gamepad play: while the input mode is GamePad, each frame it counts down the vibration
 * state, turns the left stick into camera-relative movement for the current player, and polls the
 * button mapping. Switching into GamePad mode, either from a message or replayed after a level
 * loads, gathers the scene's top-level hotspots once and starts a 0.1 s poll. That poll shows the
 * markers of hotspots within the player's angle and distance and keeps one of them focused.
 * Button-press messages then act on that focus: Accept opens, walks to or turns toward it, Cancel
 * closes item windows or the viewport, and the D-pad moves the focus. LateUpdate compares gamepad
 * presence with the previous frame and sends plug and input-mode messages when it changes. Awake
 * sets one static instance and adds the listeners, which OnDestroy removes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MAUGamePad : MonoBehaviour
{
    /// <summary>
    /// Rebuilt from zero on every movement frame, so it only holds the last computed stick
    /// direction.
    /// </summary>
    public Vector3 moveThrottle = Vector3.zero;
    public bool GamepadEnabled;
    public float rotationSpeed = 6.0f;
    public float moveSpeedMultiplier = 1.2f;
    public float targetDistanceMultiplier = 1.0f;
    /// <summary>
    /// Filled only by GetHotspots, and only while empty, so it keeps the first gathered set unless
    /// emptied from outside; entries can later be destroyed, which is why the poll skips nulls.
    /// </summary>
    public List<MAUHotspot> hotspots = new List<MAUHotspot>();
    private static MAUGamePad instance;
    /// <summary>
    /// When false, Vibrate and StopVibrate return without touching the current vibration state.
    /// </summary>
    public static bool vibrationEnabled = true;
    /// <summary>
    /// Starts as NaN so the first distance test in CheckFocousedHotspot yields NaN, which fails the
    /// &gt; epsilon comparison and keeps the existing focus on the first poll.
    /// </summary>
    private float m_XBOXVibrationMultiplier = 0.5f; private Vector3 lastPlayerPosition = new Vector3(float.NaN, float.NaN, float.NaN);
    public enum MAUGamePadType { None, Xbox, PS4, Steampad }
    public enum VibrationMotor { Left, Right, LTrigger, RTrigger, Larger, Small, All }
    private Color m_currentPadColor;
    private Vector3 lastPosition;
    private bool mainScreenHotspotsAvailable;
    /// <summary>
    /// Seconds left on the current vibration request, counted down by Vibration().
    /// </summary>
    private float m_vibrationTimer;
    private float m_vibrationIntensity;
    private VibrationMotor m_vibrationMotor;
    /// <summary>
    /// True while Vibration() still has a request to process; cleared once the intensity reaches
    /// zero.
    /// </summary>
    private bool m_vibrating;

    public static bool isLoaded
    {
        get { return instance != null; }
    }
    public static MAUGamePad Instance
    {
        get { return instance; }
    }

    public static bool isGamePadPresent
    {
        get
        {
            bool result = false;
            return result;
        }
    }

    /// <summary>
    /// Only records the request; Vibration() counts it down from Update. For example, Vibrate(Left,
    /// 0.5, 1) keeps intensity 0.5 until the summed frame times pass 1 s.
    /// </summary>
    public void Vibrate(VibrationMotor motor, float intensity = 0.5f, float duration = 1f)
    {
        if (vibrationEnabled)
        {
            m_vibrationMotor = motor;
            m_vibrationIntensity = intensity;
            m_vibrationTimer = duration;
            m_vibrating = true;
        }
    }

    /// <summary>
    /// Zero intensity makes the next Vibration() pass clear m_vibrating at once, so the 0.1 s timer
    /// never has to run out.
    /// </summary>
    public void StopVibrate()
    {
        if (vibrationEnabled)
        {
            m_vibrationMotor = VibrationMotor.All;
            m_vibrationIntensity = 0.0f;
            m_vibrationTimer = 0.1f;
            m_vibrating = true;
        }
    }

    private void Vibration()
    {
        if (m_vibrating)
        {
            m_vibrationTimer -= Time.deltaTime;

            // Checked before the timer, so a zero-intensity request ends on its first processed
            // frame.
            if (m_vibrationIntensity == 0f)
            {
                m_vibrating = false;
            }

            // On expiry the state drops to motor All with intensity 0; because the zero test above
            // has already run this frame, m_vibrating is cleared on the following frame.
            if (m_vibrationTimer < 0.0f)
            {
                m_vibrationMotor = VibrationMotor.All;
                m_vibrationIntensity = 0.0f;
            }
        }
    }

    public void PlayAudioSpeaker(MAUChannel channel)
    {
        channel.Play();
    }

    /// <summary>
    /// A duration of zero or less applies the colour at once; a positive one hands it to the
    /// coroutine instead.
    /// </summary>
    public void PadColor(int padIndex, Color color, float duration = 0.0f)
    {
        if (duration <= 0.0f)
        {
            SetPadColor(padIndex, color);
        }
        else
        {
            StartCoroutine(LerpPadColor(padIndex, color, duration));
        }
    }

    private void SetPadColor(int padIndex, Color color)
    {
    }

    private IEnumerator LerpPadColor(int padIndex, Color color, float duration = 1f)
    {
        yield return null;
    }

    /// <summary>
    /// A second component logs an error and leaves instance pointing at the first, but still
    /// registers its own listeners below.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogError("[MAUGamepad] Ya existe una instancia de MAUGamePad");
        }

        // Registered at highest priority, so this handler runs early among the input-mode
        // listeners.
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.AddListener(GameEvent.ChangePlayer, OnChangePlayer);
        MAUMessaging.AddListener(GameEvent.LevelFullyLoaded, OnLevelFullyLoaded);
    }

    /// <summary>
    /// Seeds the previous-presence flag so the first LateUpdate sees no change and sends no plug
    /// message for a pad that is already present.
    /// </summary>
    void Start()
    {
        lastUpdateGamepadPresent = isGamePadPresent;
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChange);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
        MAUMessaging.RemoveListener(GameEvent.ChangePlayer, OnChangePlayer);
        MAUMessaging.RemoveListener(GameEvent.LevelFullyLoaded, OnLevelFullyLoaded);
    }

    /// <summary>
    /// Expects exactly one parameter holding an MAUInputMode; any other count is ignored, and a
    /// value of another type makes the cast throw.
    /// </summary>
    private bool OnInputModeChange(GameEvent gameEvent, object[] param)
    {
        if (param.Length == 1)
        {
            MAUInputMode inputMode = (MAUInputMode)param[0];
            bool gamePadEnabled = (inputMode == MAUInputMode.GamePad);
            // Acts only on a real change, so repeating the current mode does nothing.
            if (GamepadEnabled != gamePadEnabled)
            {
                Debug.Log("[MAUGamePad] " + inputMode.ToString() + " enabled");
                GamepadEnabled = gamePadEnabled;

                if (GamepadEnabled)
                {
                    GetHotspots();
                    // Invoked by name, so renaming CheckFocousedHotspot silently stops the poll;
                    // it runs immediately and then every 0.1 s.
                    InvokeRepeating("CheckFocousedHotspot", 0f, 0.1f);
                }
                else
                {
                    MAUWorld.Instance.UIController.GamePadUI.HideAll();
                    // Stops the focus poll that the enabling branch started, after hiding every
                    // gamepad marker.
                    CancelInvoke("CheckFocousedHotspot");
                }
            }
        }

        return false;
    }

    private bool OnChangePlayer(GameEvent gameEvent, object[] param)
    {
        // Records the new player's position only when scene settings exist and a player is set;
        // otherwise it logs an error.
        if (MAUSceneSettings.Instance != null)
        {
            if (MAUWorld.Instance.CurrentPlayer != null)
            {
                lastPosition = MAUWorld.Instance.CurrentPlayerGameObject.transform.position;
            }
        }
        else
        {
            Debug.LogError("[MAUGamePad] No se encuentra MAUSceneSettings, se va a ir todo al carajo");
        }
        return false;
    }

    private bool OnLevelFullyLoaded(GameEvent gameEvent, object[] param)
    {
        // Replays the world's current mode through the change handler; because of its change
        // check, this only has an effect when GamepadEnabled differs from that mode.
        OnInputModeChange(GameEvent.InputModeChange, new object[] { MAUWorld.Instance.InputMode });
        return false;
    }

    /// <summary>
    /// Runs once per component while the list is empty: later calls return at once, even after a
    /// level change.
    /// </summary>
    void GetHotspots()
    {
        if (hotspots.Count > 0)
        {
            return;
        }

        // Clears the gamepad UI first so its markers match the list being built.
        MAUWorld.Instance.UIController.GamePadUI.Clear();

        foreach (KeyValuePair<string, Dictionary<string, MAUHotspot>> hotspotsOwner in MAUHotspotManager.Instance.HotspotsDictionary)
        {
            foreach (KeyValuePair<string, MAUHotspot> hot in hotspotsOwner.Value)
            {
                // Sub-hotspots are left out here; the Accept handler picks them from the open 3D
                // viewport instead.
                if (!hot.Value.IsSubHotspot)
                {
                    hotspots.Add(hot.Value);

                    MAUWorld.Instance.UIController.GamePadUI.AddHotspot(hot.Value);
                }
            }
        }
    }

    void Update()
    {
        if (MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized)
        {
            return;
        }

        // Gamepad handling runs only while MAUMain is neither showing nor enabled; otherwise only
        // the button polling at the end runs.
        if (!MAUMain.isShowing && !MAUMain.isEnabled)
        {
            if (!GamepadEnabled)
            {
                return;
            }

            Vibration();
              
            // A control value of -1 returns before movement and also before the button mapping is
            // polled.
            if (MAUWorld.Instance.CurrentPlayerControl == -1)
            {
                return;
            }

            // Movement needs the input semaphore green, a current player, input unlocked, and no
            // dialog, inventory, viewport, storyboard or menu window open.
            bool shouldUpdateMovement = (MAUWorld.Instance.InputSemaphoreIsGreen &&
                        !MAUDialogManager.Instance.IsShowingDialog &&
                        !MAUInventoryManager.Instance.IsShowing &&
                        !MAUWorld.Instance.LockInput &&
                        !MAUViewportManager.Instance.HasViewportsOpened &&
                        MAUWorld.Instance.CurrentPlayer != null &&
                        !MAUWorld.Instance.UIController.IsStoryBoardOpened &&
                        !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing);

            if (shouldUpdateMovement)
            {
                UpdateMovement();
            }
        }
        // Reached when MAUMain is showing or enabled, or after the movement step, but never after
        // the early returns above.
        MAUButtonsMapping.CheckGamepadButtons();
    }

    private bool lastUpdateGamepadPresent;

    //new gamePad connected
    void LateUpdate()
    {
        // Plug detection is skipped entirely until the world is initialised and gamepad input is
        // enabled in MAUMain.
        if (MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized || !MAUMain.gamepadInputEnabled)
        {
            return;
        }

        // Fires only on a change in presence, so a pad that stays plugged in sends one plug
        // message, not one per frame.
        if (lastUpdateGamepadPresent != isGamePadPresent)
        {
            if (isGamePadPresent)
            {
                OnGamePadPluggedIn();
            }
            else if(!isGamePadPresent)
            {
                OnGamePadUnplugged();
            }
        }
        lastUpdateGamepadPresent = isGamePadPresent;
    }

    void UpdateMovement()
    {
        // This rotation stays the identity, so the camera's forward and right vectors are used
        // with their vertical parts.
        Quaternion verticalOffset = Quaternion.identity;
        var verticalRotEuler = verticalOffset.eulerAngles;
        verticalRotEuler.z = verticalRotEuler.x = 0f;
        verticalOffset = Quaternion.Euler(verticalRotEuler);

        // The Vector3 is stored in a Vector2, so the zero z is dropped.
        Vector2 rawThrottle = new Vector3(Input.GetAxis(MAUButtonsMapping.Mapping.AxisLeftHorizontal), Input.GetAxis(MAUButtonsMapping.Mapping.AxisLeftVertical), 0f);

        Camera camera = MAUWorld.Instance.GetLogicCamera();

        moveThrottle = Vector3.zero;

        // Forward is scaled by stick y and right by stick x. For example, stick full up (x 0, y 1)
        // gives the camera's forward vector, and a half-right push adds half of its right vector.
        moveThrottle += (verticalOffset * camera.transform.forward) * rawThrottle.y;
        moveThrottle += (verticalOffset * camera.transform.right) * rawThrottle.x;

        // Dead zone: throttles of magnitude 0.1 or less send no movement.
        if (moveThrottle.magnitude > 0.1f)
        {
            if(!JoystickIsBouncing(moveThrottle))
            {
                MAUWorld.Instance.CurrentPlayer.GamePadMoveTo(moveThrottle, moveSpeedMultiplier, targetDistanceMultiplier);
            }
        }
    }

    /// <summary>
    /// Ring-buffer slot for the next sample; it advances on every call.
    /// </summary>
    int throttleIndex = 0;
    /// <summary>
    /// Last three throttle samples; null slots, not yet written, are ignored in the comparison.
    /// </summary>
    Vector3?[] lastThrottles = new Vector3?[3];

    /// <summary>
    /// Writes current into the slot at throttleIndex, compares it with the other two, and reports a
    /// bounce if either differs by more than 40°. Trace: with [F, F, F] at index 0 and the stick
    /// turned right, R into slot 0 vs F bounces; R into slot 1 vs slot 2 F bounces; R into slot 2
    /// matches both. A sharp turn is therefore skipped for two frames.
    /// </summary>
    bool JoystickIsBouncing(Vector3 current)
    {
        lastThrottles[throttleIndex] = current;

        for(int i = 0; i < lastThrottles.Length; i++)
        {
            if (i == throttleIndex)
            {
                continue;
            }

            if (lastThrottles[i].HasValue)
            {
                if(Mathf.Abs(Vector3.Angle(current, lastThrottles[i].Value)) > 40.0f)
                {
                    throttleIndex = (throttleIndex + 1) % lastThrottles.Length;
                    return true;
                }
            }
        }

        throttleIndex = (throttleIndex + 1) % lastThrottles.Length;

        return false;
    }     

    public MAUHotspot focousedHotspot;

    public bool noPlayerScene;

    void CheckFocousedHotspot()
    {
        // && binds tighter than ||: it returns when a player scene has no player, or when the
        // player already has a hotspot target.
        if (!noPlayerScene && MAUWorld.Instance.CurrentPlayer == null ||
            (MAUWorld.Instance.CurrentPlayer != null && MAUWorld.Instance.CurrentPlayer.HotspotTarget != null))
        {
            return;
        }

        Vector3 lastPlayer = Vector3.zero;

        if (!noPlayerScene && MAUWorld.Instance.CurrentPlayer != null)
        {
            // The height is flattened to 0 before the angle and distance are computed.
            lastPlayer = new Vector3(MAUWorld.Instance.CurrentPlayerGameObject.transform.position.x, 0f, MAUWorld.Instance.CurrentPlayerGameObject.transform.position.z);
        }

        // Reset before the loop so it ends true only if at least one marker was shown on this
        // pass.
        mainScreenHotspotsAvailable = false;

        foreach (MAUHotspot hotspot in hotspots)
        {
            if (hotspot == null)
            {
                continue;
            }

            if (hotspot.IsHiddenOnUI)
            {
                continue;
            }

            // Only hotspots owned by Both or by the controlled player are considered; all others
            // keep their marker state as it was.
            if (hotspot.hotspotOwner == MAUSceneObjectOwner.Both ||
                hotspot.hotspotOwner == (MAUSceneObjectOwner)MAUWorld.Instance.CurrentPlayerControl)
            {
                bool isFocused = false;

                if (!noPlayerScene)
                {
                    hotspot.CalculateAngleAndDistance(lastPlayer);

                    // Focused means inside both the hotspot's activation angle and its maximum
                    // gamepad distance.
                    if (hotspot.CurrentAngle < hotspot.CurrentActivateAngle && hotspot.CurrentDistance < hotspot.gamePadActivateMaxDistance)
                    {
                        isFocused = true;
                    }
                    else
                    {
                        isFocused = false;
                    }
                }

                // In a scene without a player every listed hotspot is a candidate, with no angle
                // or distance test.
                if (noPlayerScene || isFocused)
                {
                    if (hotspot.gameObject.activeInHierarchy &&
                        MAUWorld.Instance.InputSemaphoreIsGreen &&
                        MAUViewportManager.Instance.CurrentViewport == null &&
                        !MAUDialogManager.Instance.IsShowingDialog &&
                        MAUWorld.Instance.Veil.State == UIElementState.Hidden &&
                        !MAUWorld.Instance.LockInput &&
                        !MAUWorld.Instance.UIController.IsStoryBoardOpened &&
                        !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing)
                    {
                        // The continue skips the hide call below, so only candidates that pass
                        // every UI-state check stay visible.
                        MAUWorld.Instance.UIController.GamePadUI.GetHotspot(hotspot).Show(true);
                        mainScreenHotspotsAvailable = true;
                        continue;
                    }
                }

                MAUWorld.Instance.UIController.GamePadUI.GetHotspot(hotspot).Show(false);
            }
        }

        // With no marker shown, the focused hotspot keeps its previous value.
        if (!mainScreenHotspotsAvailable)
        {
            return;
        }

        if (!noPlayerScene)
        {
            // If the player moved more than float.Epsilon since the last poll, the focus is
            // cleared so that ActiveDefault receives null rather than the old selection.
            if (checkPlayerDistance && Vector3.Distance(lastPlayerPosition, MAUWorld.Instance.CurrentPlayerGameObject.transform.position) > float.Epsilon)
            {
                focousedHotspot = null;
            }

            // ActiveDefault receives the current focus, possibly null, and its result becomes the
            // new focus.
            focousedHotspot = MAUWorld.Instance.UIController.GamePadUI.ActiveDefault(focousedHotspot);

            // Stored only after a successful pass, so the movement test compares against the last
            // poll that showed markers.
            lastPlayerPosition = MAUWorld.Instance.CurrentPlayerGameObject.transform.position;
        }
        else
        {
            focousedHotspot = MAUWorld.Instance.UIController.GamePadUI.ActiveDefaultNoPlayer(focousedHotspot);
        }
    }
    /// <summary>
    /// Lets one poll keep the current focus even if the player has moved.
    /// </summary>
    private bool checkPlayerDistance = true;

    /// <summary>
    /// Turns the movement reset off for one poll and restores it afterward, so pressing Accept
    /// refreshes markers without dropping the selection.
    /// </summary>
    void CheckFocousedHotspotWithoutPlayerDistance()
    {
        checkPlayerDistance = false;
        CheckFocousedHotspot();
        checkPlayerDistance = true;
    }

    private bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param)
    {
        // Ignores presses with other than one parameter, while the player is heading to a hotspot
        // target, or while players are being swapped.
        if (param.Length != 1 ||
           (MAUWorld.Instance.CurrentPlayer != null && MAUWorld.Instance.CurrentPlayer.HotspotTarget != null) ||
            MAUInventoryManager.Instance.SwappingPlayers)
        {
            return false;
        }

        MAUGamePadButton gamePadButton = (MAUGamePadButton)param[0];

        switch (gamePadButton)
        {
            case MAUGamePadButton.Accept:

                // Refreshes markers and focus just before acting, without clearing the selection
                // because of player movement.
                CheckFocousedHotspotWithoutPlayerDistance();

                if (mainScreenHotspotsAvailable && focousedHotspot != null &&
                    MAUViewportManager.Instance.CurrentViewport == null &&
                    !MAUDialogManager.Instance.IsShowingDialog &&
                    !MAUWorld.Instance.UIController.IsStoryBoardOpened &&
                    !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing)
                {
                    // Records the screen anchor of the active marker as the last click position.
                    MAUUtils.LastClickPosition =
                        MAUWorld.Instance.UIController.GamePadUI.ActiveUIHotspot.GetComponent<RectTransform>()
                            .anchoredPosition;

                    Vector3 lastPlayer = Vector3.zero;

                    if (!noPlayerScene && MAUWorld.Instance.CurrentPlayer != null)
                    {
                        lastPlayer = new Vector3(MAUWorld.Instance.CurrentPlayerGameObject.transform.position.x, 0f, MAUWorld.Instance.CurrentPlayerGameObject.transform.position.z);
                    }

                    // Recomputes angle and distance so the branch below uses values for the
                    // player's present position.
                    focousedHotspot.CalculateAngleAndDistance(lastPlayer);
                    // The callback object gets a SendMessage with the configured method name and
                    // the hotspot, before the open, walk or turn step.
                    if (focousedHotspot.m_callbackOnClick != null &&
                        focousedHotspot.m_onClickSendMessage != null)
                    {
                        focousedHotspot.m_callbackOnClick.SendMessage(focousedHotspot.m_onClickSendMessage, focousedHotspot);
                    }

                    // Without a player, or with a static one, the hotspot opens directly. Exits
                    // and hotspots flagged for walking make the player walk to them. Otherwise it
                    // opens only while inside the angle and distance limits; if neither case
                    // holds, nothing opens.
                    if (noPlayerScene || MAUWorld.Instance.CurrentPlayer.IsStatic)
                    {
                        MAUHotspotManager.Instance.OpenHotspot(focousedHotspot);
                    }
                    else if (focousedHotspot.IsExit || focousedHotspot.gamepadGoToHotspot)
                    {
                        MAUWorld.Instance.CurrentPlayer.GoToHotspot(focousedHotspot);
                    }
                    else if (focousedHotspot.CurrentAngle < focousedHotspot.CurrentActivateAngle && focousedHotspot.CurrentDistance < focousedHotspot.gamePadActivateMaxDistance)
                    {
                        // Beyond this angle the player first turns toward the hotspot and the open
                        // waits for the turn to finish in OnFinishLookingAt.
                        if (focousedHotspot.CurrentAngle > focousedHotspot.gamePadRotateIfAngleBiggerThan)
                        {
                            MAUWorld.Instance.CurrentPlayer.LookAtHotspot(focousedHotspot, OnFinishLookingAt);
                        }
                        else
                        {
                            MAUHotspotManager.Instance.OpenHotspot(focousedHotspot);
                        }
                    }
                }

                // With a viewport open and no dialog, conversation or storyboard, Accept works on
                // its sub-hotspots; the web menu window does not block this.
                if (MAUViewportManager.Instance.CurrentViewport != null &&
                   !MAUDialogManager.Instance.IsShowingDialog &&
                   !MAUDialogManager.Instance.IsShowingConversation &&
                   !MAUWorld.Instance.UIController.IsStoryBoardOpened &&
                   (!MAUWorld.Instance.UIController.MenuWindowManager.IsShowing ||
                   MAUWorld.Instance.UIController.MenuWindowManager.CurrentWindow == MAUMenuWindowManager.Window.Web))
                {
                    // Skipped while a trigger button is recorded as pressed.
                    if (MAUButtonsMapping.triggerButtonPressed == MAUGamePadButton.None)
                    {
                        // The open viewport is used through its 3D type here.
                        MAUViewport3D vp3d = (MAUViewportManager.Instance.CurrentViewport as MAUViewport3D);
                        if (vp3d.Subhotspots != null)
                        {
                            for (int i = 0; i < vp3d.Subhotspots.Count; i++)
                            {
                                // Only enabled, active sub-hotspots whose name lacks "OnOpen"
                                // count; the first one that is focused opens, and the loop stops
                                // there.
                                if (vp3d.Subhotspots[i] != null && vp3d.Subhotspots[i].enabled &&
                                    vp3d.Subhotspots[i].gameObject.activeInHierarchy &&
                                    vp3d.Subhotspots[i].IsSubHotspot &&
                                    !vp3d.Subhotspots[i].Name.Contains("OnOpen"))
                                {
                                    if (vp3d.Subhotspots[i].IsFocused)
                                    {
                                        MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
                                        MAUHotspotManager.Instance.OpenHotspot(vp3d.Subhotspots[i]);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                break;
            case MAUGamePadButton.Cancel:

                // Cancel does nothing while a dialog is showing.
                if (!MAUDialogManager.Instance.IsShowingDialog)
                {
                    // Open use-with item windows take priority: they close first, and the viewport
                    // stays open.
                    if (MAUInventoryManager.Instance.UseWindowController.ShowingItems)
                    {
                        MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
                        if (MAUViewportManager.Instance.CurrentViewportSettings != null &&
                            MAUViewportManager.Instance.CurrentViewportSettings.IsCharacterViewport)
                        {
                            MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.Show(false);
                        }
                    }
                    else if (MAUViewportManager.Instance.CurrentViewport != null &&
                       !MAUViewportManager.Instance.AvoidCloseViewportWithClick &&
                        !MAUWorld.Instance.LockInput &&
                        MAUWorld.Instance.InputSemaphoreIsGreen &&
                        !MAUDialogManager.Instance.IsShowingConversation)
                    {
                        MAUViewportManager.Instance.CloseCurrentViewport();
                    }
                }

                break;
            case MAUGamePadButton.ViewCharacter:
				if (MAUViewportManager.Instance.CurrentViewport == null && 
					!MAUDialogManager.Instance.IsShowingDialog &&
					!MAUWorld.Instance.UIController.IsStoryBoardOpened &&
					!MAUWorld.Instance.UIController.MenuWindowManager.IsShowing)
                {
                    // Hides the gamepad markers only when no viewport, dialog, storyboard or menu
                    // window is open.
                    MAUWorld.Instance.UIController.GamePadUI.HideAll();
                }

                break;
            case MAUGamePadButton.DPadUp:
            case MAUGamePadButton.DPadRight:
            case MAUGamePadButton.DPadDown:
            case MAUGamePadButton.DPadLeft:
                // D-pad focus moves only while at least one marker is visible; ActiveNext gets the
                // direction and the current focus.
                if (mainScreenHotspotsAvailable)
                {
                    focousedHotspot = MAUWorld.Instance.UIController.GamePadUI.ActiveNext(gamePadButton, focousedHotspot);
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Opens whichever hotspot is focused when the turn completes.
    /// </summary>
    private void OnFinishLookingAt()
    {
        MAUHotspotManager.Instance.OpenHotspot(focousedHotspot);
    }

    private bool OnGamepadButtonReleased(GameEvent gameEvent, object[] param)
    {
        // Unlike the press handler, the hotspot-target guard here applies only when scene settings
        // exist.
        if (param.Length != 1 ||
           (MAUSceneSettings.Instance != null && MAUWorld.Instance.CurrentPlayer != null && MAUWorld.Instance.CurrentPlayer.HotspotTarget != null))
        {
            return false;
        }

        MAUGamePadButton gamePadButton = (MAUGamePadButton)param[0];

        if (gamePadButton == MAUGamePadButton.DPadDown ||
            gamePadButton == MAUGamePadButton.DPadRight ||
            gamePadButton == MAUGamePadButton.DPadUp ||
            gamePadButton == MAUGamePadButton.DPadLeft)
        {
            // Releasing any D-pad direction stops both pending repeat invocations by name.
            CancelInvoke("ActivateRepeatingMove");

            CancelInvoke("RepeatingMove");
        }

        return false;
    }

    /// <summary>
    /// Starts RepeatingMove at once and then every 0.3 s.
    /// </summary>
    void ActivateRepeatingMove()
    {
        InvokeRepeating("RepeatingMove", 0f, 0.3f);
    }

    /// <summary>
    /// Right-stick magnitude above 0.5 sends a synthetic D-pad press along the larger axis; for
    /// example (0.3, -0.7) sends DPadDown. Below 0.2 the repeat stops, and between the two it keeps
    /// running without sending anything.
    /// </summary>
    void RepeatingMove()
    {
        Vector2 vec = new Vector2(Input.GetAxis(MAUButtonsMapping.Mapping.AxisRightHorizontal), Input.GetAxis(MAUButtonsMapping.Mapping.AxisRightVertical));
        if (vec.magnitude > 0.5f)
        {
            if (Mathf.Abs(vec.x) > Mathf.Abs(vec.y))
            {
                MAUMessaging.Send(GameEvent.GamepadButtonPressed, vec.x > 0 ? MAUGamePadButton.DPadRight : MAUGamePadButton.DPadLeft);
            }
            else
            {
                MAUMessaging.Send(GameEvent.GamepadButtonPressed, vec.y > 0 ? MAUGamePadButton.DPadUp : MAUGamePadButton.DPadDown);
            }
        }
        else if (vec.magnitude < 0.2f)
        {
            CancelInvoke("RepeatingMove");
        }
    }


    void OnGamePadPluggedIn()
    {
        // The mode message reaches OnInputModeChange, which enables gamepad handling if it was
        // off.
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.GamePad);

        MAUMessaging.Send(GameEvent.GamepadPluggedIn);

        // Clears the console message flag so a later unplug can show the disconnect message again.
        if (m_showMessage)
        {
            m_showMessage = false;
        }
    }

    bool m_showMessage = false;

    void OnGamePadUnplugged()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                // On desktop the game falls back to mouse mode.
                MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Mouse);
                MAUMessaging.Send(GameEvent.GamepadUnplugged);
                break;

            case RuntimePlatform.PS4:
            case RuntimePlatform.XboxOne:
                // On consoles the disconnect message is shown once until the pad is plugged back
                // in.
                if (!m_showMessage)
                {
                    MAUMessaging.Send(GameEvent.GamepadUnplugged);

                    MAUInfoMsg.ShowGamepadDisconnected();

                    // The flag is set directly rather than by an input-mode message, so a later
                    // GamePad mode message counts as a change.
                    GamepadEnabled = false;

                    m_showMessage = true;
                }
                break;
        }
    }

    /// <summary>
    /// Static, and not assigned anywhere in this class.
    /// </summary>
    public static MAUGamePadType currentGamepadType = MAUGamePadType.None;
}
