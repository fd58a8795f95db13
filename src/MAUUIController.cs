/*
 * Runs the on-screen overlay UI. It slides the options, hotspots and inventory buttons in and out,
 * shows and hides the full-screen video pause/skip controls, opens the main menu and the
 * storyboard, and serves per-language font settings. Awake records the buttons' rest positions,
 * parks the buttons off-screen and builds the font table; Awake and Start together register eight
 * message listeners, and OnDestroy removes them. Each played frame, ControlUIButtons advances the
 * button slide and any video-skip input, then ControlUIBehaviour decides, by input mode and aspect
 * ratio, whether the buttons should be shown. The slide state is shared through buttonsState and
 * m_fButtonsOffsetY. Deferred-action flags let an inventory opening wait for the buttons to finish
 * hiding, and let the buttons wait for the inventory to close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MAUUIController : MonoBehaviour {

    public UnityEngine.RuntimePlatform m_overridePlatformDebug = RuntimePlatform.WindowsEditor;
	private bool m_overridePlatform = false;

	#region Exposed variables
	/// <summary>
	/// Options and hotspots move up by the slide offset to hide and the inventory button moves
	/// down. SetUIBehaviour decides which of the three are active.
	/// </summary>
	public GameObject m_OptionsButton;
    public GameObject m_HotspotsButton;
    public GameObject m_InventoryButton;
	public GameObject m_ConversationButton;
	public GameObject m_ViewCharacterButton;
    /// <summary>
    /// Holds children named SkipVideoButton, PauseVideoButton and ResumeVideoButton, which are
    /// looked up by name. It is activated only outside gamepad mode, when a key is pressed during a
    /// skippable full-screen video.
    /// </summary>
    public GameObject m_skipVideoRoot;

    public MAUCursor Cursor;
    public MAUViewportUI ViewportUI;
    public MAUMain main;
    public MAUMenuWindowManager MenuWindowManager;
    public MAUConversationController ConversationController;    
    public MAUDialogCanvas defaultDialogCanvas;
    public MAUDialogCanvas godDialogCanvas;
    public MAUDialogCanvasInfo infoDialogCanvas;
    public MAUDialogCanvasInfoGamepad infoGamepadDialogCanvas;
    public MAUStoryBoard StoryBoard;
    public MAUGamePadUI GamePadUI;
    public MAUHotspotHelperManager HelperManager;

    /// <summary>
    /// Rest (fully shown) anchored positions, captured in Awake. Every placement adds the current
    /// offset to these. OnResolutionChange later overwrites the options and hotspots values with
    /// fixed coordinates; the inventory value keeps its Awake reading.
    /// </summary>
    private Vector2 m_DefaultOptionsButtonPostion;
    private Vector2 m_DefaultHotspotsButtonPostion;
    private Vector2 m_DefaultInventoryButtonPostion;

    /// <summary>
    /// Letterbox bars. OnResolutionChange sizes them from the resolution manager's top and bottom
    /// spaces.
    /// </summary>
    public RectTransform UpperStrip;
    public RectTransform LowerStrip;
    public RectTransform TextCanvas;

    /// <summary>
    /// The pause image flashes when a video is paused. The two input images flash when the input
    /// mode changes.
    /// </summary>
    public UnityEngine.UI.Image m_pauseGraph;
    public UnityEngine.UI.Image m_inputMouseGraph;
    public UnityEngine.UI.Image m_inputGamepadGraph;
    /// <summary>
    /// Gamepad prompt text. It is created lazily by ShowGamepadSkipButtons and reused after that.
    /// </summary>
    public MAUFloatingText m_videoButtonsGamepad;

    // Controlar el texto de la Time Machine
    public RectTransform LoadingImage;
    public RectTransform LoadingText;

    // FPS Counter
    public GameObject fpsCounter;

    // Para el efecto de encender y apagar...
    public GameObject fullFade;
    #endregion

    #region MAUUIController Public Methods
    /// <summary>
    /// Current slide distance: 0 means the buttons are at rest, buttonsHiddenOffsetY means they are
    /// fully hidden. Options and hotspots get +offset and the inventory button gets -offset. For
    /// example, with 150 and a value of 75, options sits 75 units above rest and inventory 75 units
    /// below.
    /// </summary>
    private float m_fButtonsOffsetY = 0.0f;
    /// <summary>
    /// Assigned only when SetUIButtonsState enters Hidding or Showing. ControlUIButtons reads it
    /// only in those two states, so it is always set before it is read.
    /// </summary>
    private MAUAnimatedFloat animationUIButtons;
    public MAUEasingType buttonsHideEase;
    public MAUEasingType buttonsShowEase;
    /// <summary>
    /// Starts Hidden to match the positions Awake parks the buttons at.
    /// </summary>
    private UIElementState buttonsState = UIElementState.Hidden;
    public float buttonsHiddenOffsetY = 150.0f;
    public float buttonsHideTime = 0.5f;
    public float buttonsShowTime = 0.5f;
    /// <summary>
    /// Set when a request to show the buttons arrives while the inventory is closing.
    /// OnInventoryStatusChange consumes it once the inventory reports Hidden.
    /// </summary>
    private bool showUIButtonsAfterHideInventory;
    /// <summary>
    /// Set when the inventory must open only after the buttons finish hiding. ControlUIButtons
    /// consumes it at the end of the hide animation.
    /// </summary>
    private bool showInventoryAfterHideButtons;
    /// <summary>
    /// Stores the optional delay and player index from a ShowInventory message, so a deferred
    /// opening forwards the same values. After use they are reset to 0 and -1.
    /// </summary>
    private float timeBeforeHideInventory = 0.0f;
    private int openInventoryOfPlayer = -1;
    /// <summary>
    /// Turned on when a full-screen video starts playing, unless the viewport manager forbids
    /// closing by click. Turned off on video end, on skip, and when a pause request finds no
    /// viewport. It gates both keyboard and gamepad video handling.
    /// </summary>
    private bool m_skipVideoInputEnable = false;
    public bool m_skipVideoButtonsShowing = false;
    /// <summary>
    /// Toggled by OnPauseVideoButton. It picks the Pause/Resume label, decides which button sits at
    /// the skip row, and freezes the auto-hide countdown.
    /// </summary>
    private bool m_pausedVideo = false;
    public float m_hideSkipVideosTime = 5.0f;   // Tiempo tras el cual se esconden los skip video buttons si el usuario no hace nada.
    /// <summary>
    /// Auto-hide countdown for the video buttons. Every key press reloads it to
    /// m_hideSkipVideosTime.
    /// </summary>
    private float m_timerVideo = 0.0f; 

    private RectTransform optionsButtonRect;
    private RectTransform hotspotsButtonRect;
    private RectTransform inventoryButtonRect;

    public Vector2 touchCursorHotspot;
    public Texture2D touchCursorTexture;

    /// <summary>
    /// Set by ShowLowerUI when hovering at the bottom edge opens the inventory. In Mouse_Non_4_3,
    /// while it is true, moving the cursor above 200 reference units closes the inventory again.
    /// </summary>
    public bool InventoryOpenedButUserHasNotInteractedWith;

    /// <summary>
    /// Recomputed by SetUIBehaviour whenever the input mode or the resolution changes.
    /// </summary>
    private UIBehaviour uiBehaviour = UIBehaviour.Mouse_Non_4_3;
    public bool IsStoryBoardOpened {
        get {
            return StoryBoard.isActiveAndEnabled;
        }
    }
    public UIElementState ButtonsState
    {
        get
        {
            return buttonsState;
        }
    }
    /// <summary>
    /// While true, SetUIButtonsState and OnShowUIButtons do nothing. Full-screen cinematic mode
    /// sets it.
    /// </summary>
    public bool UIButtonsLocked { get; set; }
    /// <summary>
    /// In the Touch_Non_4_3 and Mouse_Touch_4_3 behaviours, this is ORed into the show condition.
    /// The buttons can still be hidden while UIButtonsLocked is set.
    /// </summary>
    public bool UIButtonsForceShow { get; set; }   
    public UIBehaviour CurrentUIBehaviour { get { return uiBehaviour; } }    

    /// <summary>
    /// While true, the Touch_Non_4_3 and Mouse_Touch_4_3 behaviours treat play as non-interactive
    /// and keep the buttons hidden.
    /// </summary>
    private bool showingLoadingMessage = false;

    /// <summary>
    /// Per-language text settings, read through the GetLanguageFont* methods. When the current
    /// language has no entry, those methods fall back field by field to defaultFont.
    /// </summary>
    [System.Serializable]
    public class MAULanguageFont
    {
        [SerializeField]
        public MAULanguage language;

        [SerializeField]
        public Font font;

        [SerializeField]
        public int sizeBig = 42;

        [SerializeField]
        public int sizeSmall = 32;

        [SerializeField]
        public int sizeFloatingTexts = 34;

        [SerializeField]
        public int sizeInfoItem = 50;

        [SerializeField]
        public Vector2 offset = new Vector2(0, 0);

        [SerializeField]
        public Vector2 conversationOffset = new Vector2(0, 0);

        [SerializeField]
        [Range(0.0f, 1.0f)]
        public float textIconsYPos = 0.25f;

        [SerializeField]
        public Vector2 padding = new Vector2(64, 64);

        [SerializeField]
        public float lineSpacing = 1.25f;
    }

    /// <summary>
    /// Built in Awake from fonts. For a repeated language, the first entry wins.
    /// </summary>
    private Dictionary<MAULanguage, MAULanguageFont> fontDictionary = new Dictionary<MAULanguage, MAULanguageFont>();

    public MAULanguageFont defaultFont;
    public MAULanguageFont[] fonts;

    /// <summary>
    /// Centred rectangle with quarter-screen margins, taken from the screen size when the component
    /// is created. For example, 1920x1080 gives x 480, y 270, width 960, height 540.
    /// </summary>
    private Rect winRect = new Rect(Screen.width * 0.25f, Screen.height * 0.25f, Screen.width * 0.5f, Screen.height * 0.5f);
    private int opcSelected = -1;

    /// <summary>
    /// Covers the screen from Awake until SetDepthCameraMobile sees the world initialised.
    /// </summary>
    public GameObject initBlackScreen;

    #endregion

    #region MAUUIController private methods
    /// <summary>
    /// Uses GetComponent on all three buttons, so they must exist before any other method moves
    /// them.
    /// </summary>
    void Awake()
    {
        inventoryButtonRect = m_InventoryButton.GetComponent<RectTransform>();
        optionsButtonRect = m_OptionsButton.GetComponent<RectTransform>();
        hotspotsButtonRect = m_HotspotsButton.GetComponent<RectTransform>();
        m_DefaultInventoryButtonPostion = inventoryButtonRect.anchoredPosition;
        m_DefaultOptionsButtonPostion = optionsButtonRect.anchoredPosition;
        m_DefaultHotspotsButtonPostion = hotspotsButtonRect.anchoredPosition;

        // Parks the buttons at the hidden offset so they match the initial Hidden state: options
        // and hotspots go up, inventory goes down.
        optionsButtonRect.anchoredPosition = m_DefaultOptionsButtonPostion + new Vector2(0, buttonsHiddenOffsetY);
        hotspotsButtonRect.anchoredPosition = m_DefaultHotspotsButtonPostion + new Vector2(0, buttonsHiddenOffsetY);
        inventoryButtonRect.anchoredPosition = m_DefaultInventoryButtonPostion + new Vector2(0, -buttonsHiddenOffsetY);
        // Keeps the offset in step with the parked positions, so the first Showing animation
        // starts from the full hidden distance.
        m_fButtonsOffsetY = buttonsHiddenOffsetY;

        // These three listeners are registered earlier than the ones added in Start. OnDestroy
        // removes all eight.
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange, false);
        MAUMessaging.AddListener(GameEvent.ResolutionChange, OnResolutionChange, false);
        MAUMessaging.AddListener(GameEvent.VideoStateChange, OnVideoStateChange, false);

        // Dictionary.Add throws on a duplicate key. Checking first means a duplicate language is
        // logged and skipped, so the first entry stays.
        for (int i = 0; i < fonts.Length; i++)
        {
            if (fontDictionary.ContainsKey(fonts[i].language))
            {
                Debug.LogError("[MAUUIController][Awake] Ya existe una fuente para el lenguage: " + fonts[i].language);
                continue;
            }
            fontDictionary.Add(fonts[i].language, fonts[i]);
        }

        if (initBlackScreen != null) initBlackScreen.SetActive(true);
    }

    void Start() {
        // Initialises the menu windows before anything can call Show on them from the ESC key, the
        // options button or the gamepad.
        MenuWindowManager.Initialize();

        SetMousePointerVisible(false);
        StartCoroutine(SetDepthCameraMobile());
		MAUMessaging.AddListener(GameEvent.InventoryStatusChange, OnInventoryStatusChange, false);
        MAUMessaging.AddListener(GameEvent.ShowUIButtons, OnShowUIButtons, false);
        MAUMessaging.AddListener(GameEvent.ShowInventory, OnShowInventory, false);
        MAUMessaging.AddListener(GameEvent.FullscreenCinematicModeChange, OnFullscreenCinematicModeChange, false);

		// The gamepad handler is registered at Highest priority. The other listeners use the
		// default.
		MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed, MAUMessaging.Priority.Highest, false);
    }

    /// <summary>
    ///  Sets the game  pseudo-background.
    /// </summary>
    /// <returns></returns>
    IEnumerator SetDepthCameraMobile() {
		// Expects a child named "Camera". With Depth clearing, this camera only clears the depth
		// buffer and draws the UI over what earlier cameras rendered.
		var cam = transform.Find ("Camera").GetComponent<Camera> ();
		cam.clearFlags = CameraClearFlags.Depth;
		cam.backgroundColor = Color.black;
		// Polls once per frame until the world exists and is initialised. It then waits two
		// end-of-frame points and 0.1 s before removing the black cover, so the first rendered
		// frames stay hidden.
		while (MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized)
			yield return null;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds (0.1f);
		cam.clearFlags = CameraClearFlags.Depth;
		if (initBlackScreen != null) initBlackScreen.SetActive(false);
	}

    void OnDestroy()
    {        
        // Remove listeners
        MAUMessaging.RemoveListener(GameEvent.InventoryStatusChange, OnInventoryStatusChange);
        MAUMessaging.RemoveListener(GameEvent.ShowUIButtons, OnShowUIButtons);
        MAUMessaging.RemoveListener(GameEvent.ShowInventory, OnShowInventory);
        MAUMessaging.RemoveListener(GameEvent.FullscreenCinematicModeChange, OnFullscreenCinematicModeChange);
        MAUMessaging.RemoveListener(GameEvent.InputModeChange, OnInputModeChange);
        MAUMessaging.RemoveListener(GameEvent.ResolutionChange, OnResolutionChange);
        MAUMessaging.RemoveListener(GameEvent.VideoStateChange, OnVideoStateChange);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
    }

    [ExecuteInEditMode]
    void Update()
    {
        // The button slide and the behaviour policy run only in play mode. The key and mouse
        // checks below run on every call.
        if (Application.isPlaying)
        {
            ControlUIButtons();
            ControlUIBehaviour();
        }

        // Podemos activar el StoryBoard manualmente pulsando F9
        if (Debug.isDebugBuild || (Application.platform == RuntimePlatform.WindowsEditor))
        {
            // Debug-only storyboard shortcut. It needs no open viewport, unlocked input, a green
            // input semaphore, no dialog and a closed storyboard, and it always uses slot 4.
            if ((Input.GetKeyDown(KeyCode.F9)) && MAUViewportManager.Instance.CurrentViewport == null && !MAUWorld.Instance.LockInput && MAUWorld.Instance.InputSemaphoreIsGreen && !MAUDialogManager.Instance.IsShowingDialog && !(StoryBoard.isActiveAndEnabled))
            {
                // The KickStart scene, a load in progress and an open inventory also block it.
                if (SceneManager.GetActiveScene().name != "KickStart" && !MAUSavedGamesManager.Instance.isLoading && !MAUInventoryManager.Instance.IsShowing)
                {
                    MAUSavedGamesManager.Instance.HACK_WriteStoryBoardDebug();
                    StartCoroutine(StoryBoardCoroutine(4));
                }
            }
        }

        // Controlamos el menú principal con la tecla ESC
        if ((Input.GetKeyDown(KeyCode.Escape)) && MAUViewportManager.Instance.CurrentViewport == null && !MAUWorld.Instance.LockInput && MAUWorld.Instance.InputSemaphoreIsGreen && !MAUDialogManager.Instance.IsShowingDialog && !(StoryBoard.isActiveAndEnabled))
        {            
            // Same gates as the F9 shortcut, plus no menu window already showing, so ESC never
            // stacks a second main menu.
            if (SceneManager.GetActiveScene().name != "KickStart" && !MAUSavedGamesManager.Instance.isLoading && !MAUInventoryManager.Instance.IsShowing && !MenuWindowManager.IsShowing)
            {
                MenuWindowManager.Show(MAUMenuWindowManager.Window.Main);
            }
        }

        // radial veil
        if (Input.GetMouseButtonDown(1))
        {
            // Right click toggles the radial veil. The gamepad right stick reaches the same
            // method.
            SwapRadialVeilState();
        }

        // While the left button is held, the OS pointer is hidden inside the screen rectangle and
        // shown outside it, for example when a windowed game's pointer leaves the window.
        if (Input.GetMouseButton(0))
        {            
            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            if (rect.Contains(MAUInput.mousePosition))
            {
                SetMousePointerVisible(false);
            }
            else
            {
                SetMousePointerVisible(true);
            }
        }

    }

    /// <summary>
    /// Acts only when a viewport is open and the radial veil has a hotspot. Otherwise the toggle is
    /// ignored.
    /// </summary>
    private void SwapRadialVeilState()
    {
        if ((MAUViewportManager.Instance.CurrentViewport != null) && (MAUWorld.Instance.UIController.ViewportUI.radialVeil.currentHotspot != null))
        {
            if (MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled)
            {
                // Hiding the veil brings back the hotspot markers for the current viewport, passed
                // as MAUViewport3D (null if it is another kind), and broadcasts false.
                MAUWorld.Instance.UIController.ViewportUI.radialVeil.Hide();
                MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show(MAUViewportManager.Instance.CurrentViewport as MAUViewport3D);
                MAUMessaging.Send(GameEvent.RadialVeilEnabled, false);
                MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled = false;
            }
            else if (!MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled)
            {
                MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled = true;
                MAUWorld.Instance.UIController.ViewportUI.radialVeil.Show();
                MAUMessaging.Send(GameEvent.RadialVeilEnabled, true);                
            }
            // Any number of toggles schedules a single settings save, run when the viewport's
            // close animation ends. The flag stops duplicate listeners, and the handler clears it.
            if (!saveSettingOnViewportCloseProgrammed)
            {
                MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, SaveSettingsOnViewportCloseAnimationEnds, true);
                saveSettingOnViewportCloseProgrammed = true;
            }
        }
    }

    private bool saveSettingOnViewportCloseProgrammed = false;
    private bool SaveSettingsOnViewportCloseAnimationEnds(GameEvent gameEvent, object[] param)
    {
        MAUSavedGamesManager.Instance.SaveUserSettings();
        saveSettingOnViewportCloseProgrammed = false;
        return false;
    }

    // Botones físicos
    private bool inventoryButtonLock = false;
    /// <summary>
    /// Locks input and hides the buttons; ControlUIButtons opens the inventory once the hide
    /// finishes. inventoryButtonLock tells ControlUIButtons to unlock input afterwards. If the
    /// buttons are already Hidden, SetUIButtonsState starts no hide, so this path does not open the
    /// inventory.
    /// </summary>
    public void OnInventoryButton()
    {
        if (MAUWorld.Instance.LockInput || !MAUWorld.Instance.InputSemaphoreIsGreen) return;
        MAUSL.LockInputAndHideCursor();
        inventoryButtonLock = true;
        showInventoryAfterHideButtons = true;
        SetUIButtonsState(UIElementState.Hidding);
    }

    public void OnOptionsButton()
    {
        if (MAUWorld.Instance.LockInput || !MAUWorld.Instance.InputSemaphoreIsGreen) return;

        // Hides the buttons before the menu checks, so they start leaving even when the menu is
        // refused.
        SetUIButtonsState(UIElementState.Hidding);

        if ((MAUViewportManager.Instance.CurrentViewport == null) && !MAUWorld.Instance.LockInput && MAUWorld.Instance.InputSemaphoreIsGreen && !MAUDialogManager.Instance.IsShowingDialog && !(StoryBoard.isActiveAndEnabled))
        {
            if (SceneManager.GetActiveScene().name != "KickStart" && !MAUSavedGamesManager.Instance.isLoading && !MAUInventoryManager.Instance.IsShowing && !MenuWindowManager.IsShowing)
            {
                MenuWindowManager.Show(MAUMenuWindowManager.Window.Main);
            }
        }
    }

    /// <summary>
    /// Debug path: only acts while the change-character button is held, and uses the same gates as
    /// the F9 shortcut. Unlike F9, it also pauses all sound.
    /// </summary>
    public void OnStoryBoardButton()
    {
        // Para debug, podemos lanzar el StoryBoard con el botón de cambio de personaje.

        if (Debug.isDebugBuild || (Application.platform == RuntimePlatform.WindowsEditor))
        {
            if ((Input.GetButton(MAUButtonsMapping.Mapping.ButtonChangeCharacter)) && MAUViewportManager.Instance.CurrentViewport == null && !MAUWorld.Instance.UIController.IsStoryBoardOpened && !MAUWorld.Instance.LockInput && MAUWorld.Instance.InputSemaphoreIsGreen && !MAUDialogManager.Instance.IsShowingDialog && !MAUInventoryManager.Instance.IsShowing)
            {
                if (SceneManager.GetActiveScene().name != "KickStart" && !MAUSavedGamesManager.Instance.isLoading && !MenuWindowManager.IsShowing)
                {
                    MAUSavedGamesManager.Instance.HACK_WriteStoryBoardDebug();
                    StartCoroutine(StoryBoardCoroutine(4));
                    MAUWorld.Instance.SoundController.PauseAllSound();
                }
            }
        }
    }

    public void OnPauseVideoButton()
    {
        // Returns early, changing nothing, when a video is in a state other than Paused or
        // Playing. With no viewport, it clears the skip and pause flags instead.
        MAUViewportVideo videoViewport = (MAUViewportVideo)MAUViewportManager.Instance.CurrentViewport;
        if ((videoViewport != null) && (videoViewport.VideoState != VideoState.Paused && videoViewport.VideoState != VideoState.Playing))
        {
            return;            
        }
        if (videoViewport == null)
        {
            m_skipVideoInputEnable = false;
            m_pausedVideo = false;
            return;
        }

        if (videoViewport.VideoState == VideoState.Paused)
        {
            // Resuming fades out the pause image over 0.2 s.
            TweenAlphaUI.Begin(m_pauseGraph.gameObject, 0.2f, 0f);
            videoViewport.Resume();
            MAUMessaging.Send(GameEvent.UserPauseResumeVideo, false);
        }
        else if (videoViewport.VideoState == VideoState.Playing)
        {
            // Pausing flashes the image: it starts opaque at 0.64 scale, then grows to full size
            // while fading over 2 s.
            m_pauseGraph.color = Color.white;
            m_pauseGraph.rectTransform.localScale = Vector3.one * 0.64f;
            TweenAlphaUI.Begin(m_pauseGraph.gameObject, 2f, 0f);
            TweenScale.Begin(m_pauseGraph.gameObject, 2f, Vector3.one);
            videoViewport.Pause();
            MAUMessaging.Send(GameEvent.UserPauseResumeVideo, true);
            
        }

        // Runs only when a real pause or resume happened, because the early returns above exit
        // first.
        m_pausedVideo = !m_pausedVideo;

        // Outside gamepad mode, the on-screen pause and resume buttons are swapped. The gamepad
        // uses the floating prompt instead.
        if (!MAUGamePad.Instance.GamepadEnabled) OnSwapPauseResumeButton();
    }

    /// <summary>
    /// Places the active button on the skip button's row and parks the other 200 units below it.
    /// For example, with the skip row at y 0 and paused set, pause moves to -200 and resume to 0.
    /// </summary>
    public void OnSwapPauseResumeButton()
    {
        Transform skipVideoButton = m_skipVideoRoot.transform.Find("SkipVideoButton");
        Transform pauseVideoButton = m_skipVideoRoot.transform.Find("PauseVideoButton");
        Transform resumeVideoButton = m_skipVideoRoot.transform.Find("ResumeVideoButton");
        
        pauseVideoButton.localPosition = m_pausedVideo ? new Vector3(pauseVideoButton.localPosition.x, skipVideoButton.localPosition.y - 200f) : new Vector3(pauseVideoButton.localPosition.x, skipVideoButton.localPosition.y);
        resumeVideoButton.localPosition = m_pausedVideo ? new Vector3(resumeVideoButton.localPosition.x, skipVideoButton.localPosition.y) : new Vector3(resumeVideoButton.localPosition.x, skipVideoButton.localPosition.y - 200f);
    }

    public void OnSkipVideoButton()
    {
        m_skipVideoInputEnable = false;

        // Walks every registered viewport, not only the current one. It skips each active
        // full-screen video that is playing or paused.
        foreach (MAUIViewport viewport in MAUViewportManager.Instance.AvailableViewports.Values)
        {
            if ((viewport.UnityGameObject.activeSelf) && (viewport is MAUViewportVideo))
            {
                MAUViewportVideo videoViewport = viewport as MAUViewportVideo;
                if (videoViewport.IsFullScreen)
                {
                    if (videoViewport.VideoState == VideoState.Playing || videoViewport.VideoState == VideoState.Paused)
                    {
                        videoViewport.Skip();                        
                    }
                }
            }
        }

        m_pausedVideo = false;
        // The achievement counter goes up by one on every call, even when nothing was skipped.
        MAUAchievementsManager.IncrementIncident("SKIP_VIDEO_COUNTER", 1);
        MAUGamePad.Instance.StopVibrate();
    }

    public void OnHotspotHelperButton()
    {
        HelperManager.Active(true);
    }

    // Distintos comportamientos
    public float upperUIHideButtonsZone = 100.0f;
    public float upperUITimeToShow = 0.5f;
    public float lowerUITimeToShow = 1.0f;
    /// <summary>
    /// When false, SetUIButtonsState, OnShowUIButtons and ControlUIBehaviour all do nothing.
    /// </summary>
    public bool ControlUIBehaviourEnabled = true;

    /// <summary>
    /// Advances the button slide, chains a deferred inventory opening, pins the inventory button
    /// while the inventory is locked, and handles keys during full-screen video.
    /// </summary>
    private void ControlUIButtons()
    {
        if ((buttonsState == UIElementState.Showing) || (buttonsState == UIElementState.Hidding))
        {
            if (animationUIButtons.IsDone)
            {
                // state change
                SetUIButtonsState((buttonsState == UIElementState.Showing) ? UIElementState.Visible : UIElementState.Hidden);
                
                // show inventory after end of the hide ui buttons animation
                if (showInventoryAfterHideButtons)
                {                    
                    MAUMessaging.Send(GameEvent.ShowInventory, true, timeBeforeHideInventory, openInventoryOfPlayer);
                    showInventoryAfterHideButtons = false;
                    timeBeforeHideInventory = 0.0f;
                    openInventoryOfPlayer = -1;
                    
                    // esto lo hago para que la inicializacion del veil sea mas rapida y no qede feo.
                    MAUWorld.Instance.ShowVeil(MAUInventoryManager.Instance.animationInventoryShowTime);

                    // si venia del InterfaceButton...
                    if (inventoryButtonLock)
                    {
                        // Releases the lock that OnInventoryButton took, only once the inventory
                        // has been asked to open.
                        MAUSL.UnlockInputAndShowCursor();
                        inventoryButtonLock = false;
                    }
                }
            }
            else
            {
                // The clamp keeps an overshooting ease from pushing the buttons past their rest or
                // hidden positions. On the frame the animation finishes, SetUIButtonsState snaps
                // the buttons to the exact end position instead.
                m_fButtonsOffsetY = Mathf.Clamp(animationUIButtons.Value, 0, buttonsHiddenOffsetY);
                optionsButtonRect.anchoredPosition = m_DefaultOptionsButtonPostion + new Vector2(0, m_fButtonsOffsetY);
                hotspotsButtonRect.anchoredPosition = m_DefaultHotspotsButtonPostion + new Vector2(0, m_fButtonsOffsetY);
                inventoryButtonRect.anchoredPosition = m_DefaultInventoryButtonPostion + new Vector2(0, -m_fButtonsOffsetY);
            }
        }

        if (MAUInventoryManager.Instance.Lock)
        {
            // Runs every frame after the slide, so a locked inventory keeps its button hidden even
            // while options and hotspots animate.
            inventoryButtonRect.anchoredPosition = m_DefaultInventoryButtonPostion - new Vector2(0, buttonsHiddenOffsetY);
        }

        if (m_skipVideoInputEnable)
        {            
            if (Input.anyKeyDown)
            {
                // In the KickStart scene, any key skips the video at once. Elsewhere a key only
                // reveals the controls, and only when the video allows skipping.
                if (MAUWorld.Instance.CurrentLoadedScene != "KickStart")
                {
                    MAUViewportVideo viewport = (MAUViewportVideo)MAUViewportManager.Instance.CurrentViewport;

                    if (viewport != null && viewport.AllowSkip)
                    {
                        if (!MAUGamePad.Instance.GamepadEnabled)
                        {
                            // Places the button row at the bottom: -BottomSpace +
                            // HalfExtraBottomSpace.
                            m_skipVideoRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_skipVideoRoot.GetComponent<RectTransform>().anchoredPosition.x, -MAUResolutionManager.BottomSpace + MAUResolutionManager.HalfExtraBottomSpace);
                            m_skipVideoRoot.SetActive(true);
                        }
                        // Each key press restarts the full countdown. With the default 5, the
                        // buttons stay up until 5 s after the last key.
                        m_timerVideo = m_hideSkipVideosTime;
                        if (!m_skipVideoButtonsShowing)
                            ShowVideoButtonsUI(true);
                    }                

                } else {
                    OnSkipVideoButton();
                }
            }
            else if (m_skipVideoButtonsShowing && !m_pausedVideo)
            {
                // The countdown stops while the video is paused, so paused controls stay on
                // screen.
                if (m_timerVideo <= 0.0f)
                {
                    ShowVideoButtonsUI(false);
                }
                else
                {
                    m_timerVideo -= Time.deltaTime;
                }
            }
        }
        
    }	

    /// <summary>
    /// Visible and Hidden snap immediately. Hidding and Showing start an eased animation from the
    /// current offset, so reversing midway continues from where the buttons are. For example,
    /// reversing at 60 of 150 animates 60 to 150 over the full buttonsHideTime. Requesting Hidding
    /// again while already hiding restarts the animation from the current offset.
    /// </summary>
    public void SetUIButtonsState(UIElementState newState)
    {
        if (!ControlUIBehaviourEnabled) return;
        if (UIButtonsLocked) return;

        if (newState == UIElementState.Visible || newState == UIElementState.Hidden)
        {
            buttonsState = newState;
            m_fButtonsOffsetY = (buttonsState == UIElementState.Visible ? 0 : buttonsHiddenOffsetY);
            optionsButtonRect.anchoredPosition = m_DefaultOptionsButtonPostion + new Vector2(0, m_fButtonsOffsetY);
            hotspotsButtonRect.anchoredPosition = m_DefaultHotspotsButtonPostion + new Vector2(0, m_fButtonsOffsetY);
            inventoryButtonRect.anchoredPosition = m_DefaultInventoryButtonPostion + new Vector2(0, -m_fButtonsOffsetY);

        }
        else if (newState == UIElementState.Hidding && buttonsState != UIElementState.Hidden)
        {
            buttonsState = newState;            
            animationUIButtons = new MAUAnimatedFloat(m_fButtonsOffsetY, buttonsHiddenOffsetY, buttonsHideTime, buttonsHideEase);            
        }
        else if (newState == UIElementState.Showing && buttonsState != UIElementState.Visible)
        {
            buttonsState = newState;
            animationUIButtons = new MAUAnimatedFloat(m_fButtonsOffsetY, 0, buttonsShowTime, buttonsShowEase);
        }
    }

    private bool OnVideoStateChange(GameEvent gameEvent, object[] param)
    {
        // Only the first parameter is read, as a video viewport. Non-full-screen videos and states
        // other than Playing and End are ignored.
        if (param.Length > 0)
        {
            MAUViewportVideo viewport = (MAUViewportVideo)param[0];
            if (viewport.IsFullScreen)
            {
                switch (viewport.VideoState)
                {
                    case VideoState.Playing:
                        if(!MAUViewportManager.Instance.AvoidCloseViewportWithClick)
                        {
                            m_skipVideoInputEnable = true;
                        }
                        break;
                    case VideoState.End:
                        ShowVideoButtonsUI(false);
                        m_skipVideoInputEnable = false;
                        // Forces the cursor to None when the video ends.
                        Cursor.ForceState(MAUCursor.CursorState.None);
                        break;
                }
            }
        }
        return false;
    }

    private bool OnInventoryStatusChange(GameEvent gameEvent, object[] param)
    {
        // Assumes the first parameter is a UIElementState. Only the Hidden state has an effect.
        UIElementState inventoryState = (UIElementState)param[0];
        if (inventoryState == UIElementState.Hidden)
        {
            if (showUIButtonsAfterHideInventory)
            {
                showUIButtonsAfterHideInventory = false;
                SetUIButtonsState(UIElementState.Showing);
            }
        }
        return false;
    }

    private bool OnShowUIButtons(GameEvent gameEvent, object[] param)
    {
        if (!ControlUIBehaviourEnabled) return false;
        if (UIButtonsLocked) return false;

        // A true value acts only in Touch_Non_4_3. A false value hides the buttons under any
        // behaviour.
        if (param != null && param.Length >= 1)
        {
            bool showButtons = (bool)param[0];
            if (showButtons)
            {
                if (uiBehaviour == UIBehaviour.Touch_Non_4_3)
                {
                    // While the inventory is closing, the show waits for it. When the inventory is
                    // already hidden, the buttons show now. Otherwise the inventory is told to
                    // close and the show is deferred until it reports Hidden.
                    if (MAUInventoryManager.Instance.State == UIElementState.Hidding)
                    {
                        showUIButtonsAfterHideInventory = true;
                    }
                    else if (MAUInventoryManager.Instance.State == UIElementState.Hidden)
                    {
                        SetUIButtonsState(UIElementState.Showing);
                    }
                    else
                    {
                        MAUInventoryManager.Instance.Show(false);
                        showUIButtonsAfterHideInventory = true;
                    }                    
                }
            }
            else
            {
                SetUIButtonsState(UIElementState.Hidding);
            }
        } else
        {
            Debug.LogError("[MAUUIController] OnShowUIButtons: requiere al menos un parámetro");
        }
        return true;
    }

    private bool OnShowInventory(GameEvent gameEvent, object[] param)
    {
        if (MAUInventoryManager.Instance.Lock) return false;
        // Parameters are [bool show] or [bool show, float delay, int player]. The extra two are
        // read only when there are exactly three; otherwise 0 and -1 are used.
        if (param != null && param.Length > 0)
        {
            bool showInventory = (bool)param[0];           
            timeBeforeHideInventory = (param.Length == 3) ? (float)param[1] : 0.0f;
            openInventoryOfPlayer = (param.Length == 3) ? (int)param[2] : -1;

            if (showInventory)
            {
                if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
                {
                    // The veil is shown unless the screen is 4:3 and the special 4:3 behaviour is
                    // on.
                    if (MAUResolutionManager.aspectRatio != AspectRatio._4_3 || !MAUConstants.SPECIAL_BEHAVIOUR_4_3)
                    {
                        MAUWorld.Instance.ShowVeil(MAUInventoryManager.Instance.animationInventoryShowTime);
                    }
                    MAUInventoryManager.Instance.Show(true, timeBeforeHideInventory, openInventoryOfPlayer);
                    timeBeforeHideInventory = 0.0f;
                    openInventoryOfPlayer = -1;
                }
                else
                {
                    // ** MAUInputMode.Mouse **

                    // si tienen que desaparecer los botones primero...
                    if (buttonsState == UIElementState.Visible || buttonsState == UIElementState.Showing)
                    {
                        showInventoryAfterHideButtons = true;
                        SetUIButtonsState(UIElementState.Hidding);
                    } else if (buttonsState == UIElementState.Hidding) {
                        showInventoryAfterHideButtons = true;
                    }
                    else if (buttonsState == UIElementState.Hidden)
                    {
                        if (MAUResolutionManager.aspectRatio != AspectRatio._4_3 || !MAUConstants.SPECIAL_BEHAVIOUR_4_3)
                        {
                            MAUWorld.Instance.ShowVeil(MAUInventoryManager.Instance.animationInventoryShowTime);
                        }
                        MAUInventoryManager.Instance.Show(true, timeBeforeHideInventory, openInventoryOfPlayer);
                        timeBeforeHideInventory = 0.0f;
                        openInventoryOfPlayer = -1;
                    }
                }                    
            }
            else
            {
                // A hide request is dropped while an item is being taken.
                if (!MAUInventoryManager.Instance.TakingItem)
                {
                    MAUInventoryManager.Instance.Show(false, timeBeforeHideInventory, openInventoryOfPlayer);
                    timeBeforeHideInventory = 0.0f;
                    openInventoryOfPlayer = -1;
                }
            }

        }
        else
        {
            Debug.LogError("[MAUUIController] OnShowInventory: requiere al menos un parámetro");
        }
        return true;
    }

    private bool OnFullscreenCinematicModeChange(GameEvent gameEvent, object[] param)
    {
        if (param.Length > 0)
        {
            bool on = (bool)param[0];
            // Hiding is requested before locking, and unlocking happens before showing. The
            // reverse order would make SetUIButtonsState refuse both calls.
            if (on)
            {
                SetUIButtonsState(UIElementState.Hidding);
                UIButtonsLocked = true;
            }
            else
            {                
                UIButtonsLocked = false;
                SetUIButtonsState(UIElementState.Showing);
            }
        }
        return false;
    }

    /// <summary>
    /// Activates the shared conversation controller on every call. ReleaseConversationController
    /// deactivates it.
    /// </summary>
    public MAUConversationController GetConversationController()
    {
        ConversationController.gameObject.SetActive(true);
        return ConversationController;        
    }
    public void ReleaseConversationController()
    {
        
        ConversationController.gameObject.SetActive(false);        
    }

    void SetMousePointerVisible(bool visible)
    {
        UnityEngine.Cursor.visible = visible;
    }

    private bool OnInputModeChange(GameEvent gameEvent, object[] param)
    {
        // Exactly one parameter is expected: the new input mode. The current aspect ratio is
        // reused.
        if (param.Length == 1)
        {
            MAUInputMode newInputMode = (MAUInputMode)param[0];

            SetUIBehaviour(newInputMode, MAUResolutionManager.aspectRatio);

            // The input-mode icon flashes only when input is unlocked, the semaphore is green and
            // the veil is hidden.
            if (MAUWorld.Instance.InputSemaphoreIsGreen && MAUWorld.Instance.Veil.State == UIElementState.Hidden && !MAUWorld.Instance.LockInput)
            {
                Image image = null;
                switch (newInputMode)
                {
                    case MAUInputMode.Mouse:
                        image = m_inputMouseGraph;
                        break;
                    case MAUInputMode.GamePad:
                        
                        if (Application.platform == RuntimePlatform.PS4 || Application.platform == RuntimePlatform.XboxOne)
                        {
                            // ES4D-116
                            if (m_inputGamepadGraph.sprite != null)
                            {
                                m_inputGamepadGraph.sprite = null;
                            }
                        }

                        image = m_inputGamepadGraph;
                        break;
                    case MAUInputMode.Touch:
                        break;
                }
                // The flash is skipped on PS4 and Xbox One. Touch mode has no icon.
                if (image != null && Application.platform != RuntimePlatform.PS4 && Application.platform != RuntimePlatform.XboxOne)
                {
                    image.color = Color.white;
                    image.rectTransform.localScale = Vector3.one * 0.64f;
                    TweenAlphaUI.Begin(image.gameObject, 2f, 0f);
                    TweenScale.Begin(image.gameObject, 2f, Vector3.one);
                }
            }
        }
        return false;
    }
    private bool OnResolutionChange(GameEvent gameEvent, object[] param)
    {
        // Exactly three parameters are expected; only the third, the new aspect ratio, is read
        // here.
        if (param.Length == 3)
        {
            AspectRatio newResolution = (AspectRatio)param[2];

            SetUIBehaviour(MAUWorld.Instance.InputMode, newResolution);

            // A strip is shown only when its space exceeds 1. Otherwise it is hidden and left at
            // height 1. The lower strip gets 2 extra units.
            if (MAUResolutionManager.TopSpace > 1)
            {
                UpperStrip.gameObject.SetActive(true);
                UpperStrip.SetHeight(MAUResolutionManager.TopSpace);
            }
            else
            {
                UpperStrip.gameObject.SetActive(false);
                UpperStrip.SetHeight(1);
            }
            if (MAUResolutionManager.BottomSpace > 1)
            {
                LowerStrip.gameObject.SetActive(true);
                LowerStrip.SetHeight(MAUResolutionManager.BottomSpace + 2);
            }
            else
            {
                LowerStrip.gameObject.SetActive(false);
                LowerStrip.SetHeight(1);
            }

            // Reescalamos la UI de la conversación...
            TextCanvas.anchoredPosition = new Vector2(TextCanvas.anchoredPosition.x, MAUResolutionManager.BottomSpace);
            // Rest positions switch between y -72 for special 4:3 and y -48 otherwise. They take
            // effect at the next snap or animation frame; the inventory rest position is
            // unchanged.
            if (newResolution == AspectRatio._4_3 && MAUConstants.SPECIAL_BEHAVIOUR_4_3)
            {
                m_DefaultOptionsButtonPostion = new Vector2( -48, -72);                
                m_DefaultHotspotsButtonPostion = new Vector2(48, -72);
            } else {
                m_DefaultOptionsButtonPostion = new Vector2(-48, -48);                
                m_DefaultHotspotsButtonPostion = new Vector2(48, -48);
            }
        }
        return false;
    }

    /// <summary>
    /// Maps input mode and aspect ratio to a behaviour, sets raycasting, the cursor and which
    /// buttons are active. For example, touch on a 4:3 screen with the special behaviour on gives
    /// Mouse_Touch_4_3, so the inventory button stays inactive.
    /// </summary>
    private void SetUIBehaviour(MAUInputMode inputMode, AspectRatio aspectRatio)
    {
        GraphicRaycaster raycaster = this.GetComponent<GraphicRaycaster>();

        // Determinamos el comportamiento de  la UI atendiendo al input mode y al ratio de aspecto
        if (inputMode == MAUInputMode.GamePad)
        {
            uiBehaviour = UIBehaviour.GamePad;
            // Gamepad mode disables the UI raycaster, so pointer clicks no longer reach this
            // canvas.
            raycaster.enabled = false;
            UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            SetMousePointerVisible(false);
        }
        else if (inputMode == MAUInputMode.Mouse)
        {
            uiBehaviour = ((aspectRatio == AspectRatio._4_3) && MAUConstants.SPECIAL_BEHAVIOUR_4_3) ? UIBehaviour.Mouse_Touch_4_3 : UIBehaviour.Mouse_Non_4_3;
            raycaster.enabled = true;
            UnityEngine.Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            SetMousePointerVisible(false);
        }
        else if (inputMode == MAUInputMode.Touch)
        {
            uiBehaviour = ((aspectRatio == AspectRatio._4_3) && MAUConstants.SPECIAL_BEHAVIOUR_4_3) ? UIBehaviour.Mouse_Touch_4_3 : UIBehaviour.Touch_Non_4_3;
            raycaster.enabled = true;
            // Only touch mode installs the custom cursor texture and shows the OS pointer.
            UnityEngine.Cursor.SetCursor(touchCursorTexture, touchCursorHotspot, CursorMode.Auto);
            SetMousePointerVisible(true);
        }
        Debug.Log("[UIControler] SetUIBehaviour: "+ uiBehaviour.ToString());
        if (uiBehaviour == UIBehaviour.GamePad)
        {
            m_OptionsButton.SetActive(false);
            m_HotspotsButton.SetActive(false);
            m_InventoryButton.SetActive(false);
        }
        else if (uiBehaviour == UIBehaviour.Mouse_Touch_4_3 || uiBehaviour == UIBehaviour.Mouse_Non_4_3)
        {
            m_OptionsButton.SetActive(true);
            m_HotspotsButton.SetActive(true);
            m_InventoryButton.SetActive(false);
        }
        else if (uiBehaviour == UIBehaviour.Touch_Non_4_3)
        {
            m_OptionsButton.SetActive(true);
            m_HotspotsButton.SetActive(true);
            m_InventoryButton.SetActive(true);
        }
    }

    private void ControlUIBehaviour()
    {
        // Stops the policy while the temporary options window is flagged, while the game cursor is
        // hidden, or while behaviour control is off.
        if (showTempOptionsPanel) return;
        if (!Cursor.IsVisible) return;

        if (!ControlUIBehaviourEnabled) return;

        switch (uiBehaviour)
        {
            case UIBehaviour.GamePad:
                // nada, los botones del stick y el veil se ocupan de todo.
                break;
            case UIBehaviour.Mouse_Non_4_3:

                // Conversación o dialog abierto? salimos fuera
                if (MAUViewportManager.Instance.CurrentViewport != null) return;

                // Input bloqueado? salimos fuera
                if (MAUWorld.Instance.LockInput) return;

                // Si estamos en la parte superior de la pantalla...
                if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y >= MAUResolutionManager.WholeScreenReferenceResolution.y - 2f)
                {
                    if (MAUInventoryManager.Instance.IsShowing == false)
                    {
                        if (ButtonsState == UIElementState.Hidden) // Si los botones están escondidos y no cuento con ningún invoke activo...
                        {
                            if (!IsInvoking("ShowUpperUI"))
                            {
                                // Show is delayed by upperUITimeToShow, so brushing the edge does
                                // nothing. The IsInvoking check keeps the delay from restarting
                                // every frame.
                                Invoke("ShowUpperUI", upperUITimeToShow);
                            }
                        }
                    }
                }
                else
                {
                    // Estamos lejos de la parte superior de la pantalla
                    if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y < MAUResolutionManager.WholeScreenReferenceResolution.y - upperUIHideButtonsZone)
                    {
                        // cancelamos el invoke pendiente
                        if (IsInvoking("ShowUpperUI"))
                        {
                            CancelInvoke("ShowUpperUI");
                        }
                        // esto hace que se escondan igualmente los botones (pero no el inventario)
                        if (ButtonsState == UIElementState.Showing || ButtonsState == UIElementState.Visible)
                        {
                            SetUIButtonsState(UIElementState.Hidding);
                        }
                    }
                }

                // Si estamos en la parte inferior de la pantalla...
                if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y <= 5.0f && MAUInventoryManager.Instance.Lock == false)
                {
                    if (MAUInventoryManager.Instance.IsShowing == false)
                    {
                        if (!IsInvoking("ShowLowerUI"))
                        {
                            Invoke("ShowLowerUI", lowerUITimeToShow);
                        }
                        
                    }
                }
                else
                {
                    
                    // cancelamos el invoke pendiente
                    if (IsInvoking("ShowLowerUI"))
                    {
                        CancelInvoke("ShowLowerUI");
                    }
                }

                // Si el inventario está mostrándose y el cursor ya no está más en la parte inferior..
                if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y > 200.0f && MAUInventoryManager.Instance.Lock == false)
                {

                    // cancelamos el invoke pendiente
                    if (IsInvoking("ShowLowerUI"))
                    {
                        CancelInvoke("ShowLowerUI");
                    }

                    if (MAUInventoryManager.Instance.IsShowing && InventoryOpenedButUserHasNotInteractedWith)
                    {
                        MAUInventoryManager.Instance.Show(false);
                    }

                }
                break;

            case UIBehaviour.Touch_Non_4_3:

                // True only when play is interactive: no loading message, not in the KickStart or
                // Loading scenes, no viewport, storyboard or menu, input unlocked, no dialog
                // working, and the veil hidden.
                bool forceShotItemUI = !showingLoadingMessage && 
                    MAUWorld.Instance.CurrentLoadedScene != "KickStart" &&
                    MAUWorld.Instance.CurrentLoadedScene != "Loading" && 
                    MAUViewportManager.Instance.CurrentViewport == null && 
                    !MAUWorld.Instance.UIController.IsStoryBoardOpened &&
                    !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing &&
                    !MAUWorld.Instance.LockInput && 
                    !MAUDialogManager.Instance.IsWorking && 
                    MAUWorld.Instance.Veil.State == UIElementState.Hidden;

                forceShotItemUI = forceShotItemUI || UIButtonsForceShow;

                // Si estamos mostrando el inventario, tapao veil o estamos sobre el inventario, la UI cuelga en  hiding...
                if ((UIButtonsLocked) || (!forceShotItemUI))
                {
                    if (ButtonsState == UIElementState.Showing || ButtonsState == UIElementState.Visible)
                    {
                        if (ButtonsState != UIElementState.Hidding)
                        {
                            SetUIButtonsState(UIElementState.Hidding);
                        }
                    }
                }
                else
                {
                    // Esto debe ejecutarse siempre que el usuario pueda interactuar con el juego y la UI no esté visible.
                    if (ButtonsState == UIElementState.Hidden)
                    {
                        SetUIButtonsState(UIElementState.Showing);
                    }
                }

                break;

            case UIBehaviour.Mouse_Touch_4_3:

                // Same interactivity test as the touch case.
                bool forceShotItemUIMixed = !showingLoadingMessage &&
                    MAUWorld.Instance.CurrentLoadedScene != "KickStart" &&
                    MAUWorld.Instance.CurrentLoadedScene != "Loading" &&
                    MAUViewportManager.Instance.CurrentViewport == null &&
                    !MAUWorld.Instance.UIController.IsStoryBoardOpened &&
                    !MAUWorld.Instance.UIController.MenuWindowManager.IsShowing &&
                    !MAUWorld.Instance.LockInput &&
                    !MAUDialogManager.Instance.IsWorking &&
                    MAUWorld.Instance.Veil.State == UIElementState.Hidden;

                forceShotItemUIMixed = forceShotItemUIMixed || UIButtonsForceShow;

                // Si estamos mostrando el inventario, tapao veil o estamos sobre el inventario, la UI cuelga en  hiding...
                if ((UIButtonsLocked) || (!forceShotItemUIMixed))
                {
                    if (ButtonsState == UIElementState.Showing || ButtonsState == UIElementState.Visible)
                    {
                        if (ButtonsState != UIElementState.Hidding)
                        {
                            SetUIButtonsState(UIElementState.Hidding);
                        }
                    }
                }
                else
                {
                    // Esto debe ejecutarse siempre que el usuario pueda interactuar con el juego y la UI no esté visible.
                    if (ButtonsState == UIElementState.Hidden)
                    {
                        SetUIButtonsState(UIElementState.Showing);
                    }
                }

                // hack
                if (MAUInventoryManager.Instance.CurrentInventory != null) ((MAUInventory_4_3)MAUInventoryManager.Instance.CurrentInventory).ForceShow = forceShotItemUIMixed;

                break;

        }
    }

    private void ShowUpperUI()
    {
        SetUIButtonsState(UIElementState.Showing);
    }

    /// <summary>
    /// Marks the inventory as hover-opened, so ControlUIBehaviour may close it again, then shows
    /// the veil and the inventory.
    /// </summary>
    private void ShowLowerUI()
    {        
        InventoryOpenedButUserHasNotInteractedWith = true;
        MAUWorld.Instance.ShowVeil(MAUInventoryManager.Instance.animationInventoryShowTime);
        MAUInventoryManager.Instance.Show(true);
    }

    /// <summary>
    /// The cursor state changes at once, but m_skipVideoButtonsShowing follows through the
    /// coroutines below.
    /// </summary>
    private void ShowVideoButtonsUI(bool value)
    {
        if (value)
        {
            Cursor.ForceState(MAUCursor.CursorState.Visible);
            StartCoroutine(WaitForShowVideoButtons());
        } else {
            Cursor.ForceState(MAUCursor.CursorState.Hidden);
            StartCoroutine(WaitForHideVideoButtons());
        }
    }

    private IEnumerator WaitForShowVideoButtons()
    {
        // The buttons count as showing only 0.5 s after the request.
        yield return new WaitForSeconds(0.5f);
        m_skipVideoButtonsShowing = true;
    }
    private IEnumerator WaitForHideVideoButtons()
    {
        m_skipVideoButtonsShowing = false;
        // In gamepad mode the floating prompt fades over 0.5 s, and the coroutine waits until its
        // alpha reaches 0. Otherwise the on-screen root is deactivated and a fixed 0.5 s passes.
        if (MAUGamePad.Instance.GamepadEnabled && m_videoButtonsGamepad != null)
        {
            if (m_videoButtonsGamepad != null)
            {
                m_videoButtonsGamepad.HideText(0.5f, true);
            }

            while(m_videoButtonsGamepad != null && m_videoButtonsGamepad.Text.alpha > 0.0f)
            {
                yield return null;
            }
        }
        else
        {
            m_skipVideoRoot.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
        m_skipVideoButtonsShowing = false;
    }

    void OnLevelWasLoaded(int _iLevel)
    {}

    bool showTempOptionsPanel = false;

    void OnGUI ()
    {
        // Draws an IMGUI window only while showTempOptionsPanel is set.
        if (showTempOptionsPanel)
        {
            GUI.Window(0x122, winRect, DoMyWindow, "Options");
        }
    }

    private void DoMyWindow(int windowID)
    {
    }

    /// <summary>
    /// Opens the storyboard for the currently selected save slot if it isn't already open.
    /// </summary>
    public void ShowStoryBoard()
    {
        if (!IsStoryBoardOpened)
        {
            StartCoroutine(StoryBoardCoroutine(MAUSavedGamesManager.Instance.SelectedSlot));
        }        
    }

    private IEnumerator StoryBoardCoroutine(int slot)
    {
        // Locks input and selects the requested slot if it isn't the current one. It then fades
        // the veil in over 0.3 s and waits 0.3 s before showing the storyboard. Nothing here
        // unlocks input again.
        MAUSL.LockInputAndHideCursor();

        // Nos aseguramos de no estar guardando sobre otra partida
        if (MAUSavedGamesManager.Instance.SelectedSlot != slot)
        {
            MAUSavedGamesManager.Instance.SelectSaveSlot(slot);
        }

		MAUWorld.Instance.ShowVeil (0.3f);
		yield return new WaitForSeconds(0.3f);
		StoryBoard.gameObject.SetActive(true);
        StoryBoard.Show();
    }

    private void VuelveAPantallaChapuzaTerrorifica()
    {
        // Hides the veil over 0.1 s and lets the buttons move again.
        MAUWorld.Instance.HideVeil(0.1f, false);

        UIButtonsLocked = false;
    }

    private void ShowGamepadSkipButtons()
    {
        // The first label is Resume while paused and Pause otherwise, followed by Skip after three
        // spaces.
        string resumeStr = m_pausedVideo ? MAUWorld.Instance.Script.GetGeneralStringText("Resume", string.Empty) : MAUWorld.Instance.Script.GetGeneralStringText("Pause", string.Empty);
        string skipStr = MAUWorld.Instance.Script.GetGeneralStringText("Skip", string.Empty);

        if (m_videoButtonsGamepad == null)
        {
            // The first call creates the prompt at x 0, y reference height minus 50, left-down
            // pivot, alpha 0.5. Later calls rewrite the text and toggle the alpha between 0 and
            // 0.5.
            m_videoButtonsGamepad = MAUFloatingTextManager.Instance.ShowText(resumeStr + "   " + skipStr, 0, (int)(MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50), MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, 0.5f);
        }
        else
        {
            float newAlpha = m_videoButtonsGamepad.Text.alpha > 0.0f ? 0.0f : 0.5f;
            m_videoButtonsGamepad.ShowText(resumeStr + "   " + skipStr, 0, (int)(MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50), MAUFloatingText.TextPivot.LeftDown, TextAlignment.Left, newAlpha);
        }
    }
    
    /// <summary>
    /// Exactly one parameter is expected, a gamepad button. Checks run in order: video input with
    /// hidden controls shows the prompt if the video is skippable; video input with visible
    /// controls maps Accept to pause/resume and Cancel to skip; otherwise Start opens options and
    /// StoryBoard opens the storyboard.
    /// </summary>
    private bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param)
    {              
        if (param.Length != 1)
        {
            return false;
        }
        MAUGamePadButton button = (MAUGamePadButton)param[0];

        if (m_skipVideoInputEnable && !m_skipVideoButtonsShowing)
        {
            MAUViewportVideo viewport = (MAUViewportVideo)MAUViewportManager.Instance.CurrentViewport;
            if (viewport != null && viewport.AllowSkip)
            {
                ShowGamepadSkipButtons();
            }
        }
        else if (m_skipVideoInputEnable && m_skipVideoButtonsShowing)
        {
            switch (button)
            {
                case MAUGamePadButton.Accept:
                    OnPauseVideoButton();
                    ShowGamepadSkipButtons();
                    break;
                case MAUGamePadButton.Cancel:
                    OnSkipVideoButton();
                    break;
            }
        }
        else if (button == MAUGamePadButton.Start)
        {            
            OnOptionsButton();
        }
        else if (button == MAUGamePadButton.StoryBoard)
        {
            OnStoryBoardButton();
        }

        
        // Checked outside the chain above, so the right stick toggles the radial veil even during
        // video handling.
        if (button == MAUGamePadButton.RightJoystick)
        {
            SwapRadialVeilState();
        }

        return false;
    }

    /// <summary>
    /// Each getter reads the current language and returns that language's field from
    /// fontDictionary, or defaultFont's field if the language has no entry.
    /// </summary>
    public Font GetLanguageFont()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].font : defaultFont.font;
    }
    
    public int GetLanguageFontSizeSmall()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].sizeSmall : defaultFont.sizeSmall;
    }

    public int GetLanguageFontSizeBig()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].sizeBig : defaultFont.sizeBig;
    }

    public int GetLanguageFontSizeFloatingText()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].sizeFloatingTexts : defaultFont.sizeFloatingTexts;
    }
    public int GetLanguageFontSizeInfoItem()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].sizeInfoItem : defaultFont.sizeInfoItem;
    }
    
    public Vector2 GetLanguageFontOffset()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].offset : defaultFont.offset;
    }

    public Vector2 GetLanguageFontConversationOffset()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].conversationOffset : defaultFont.conversationOffset;
    }

    public float GetLanguageFontTextIconsYPos()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].textIconsYPos : defaultFont.textIconsYPos;
    }

    public Vector2 GetLanguageFontPadding()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].padding : defaultFont.padding;
    }

    public float GetLanguageFontLineSpacing()
    {
        MAULanguage currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;
        return (fontDictionary.ContainsKey(currentLanguage)) ? fontDictionary[currentLanguage].lineSpacing : defaultFont.lineSpacing;
    }


    /// <summary>
    /// The spinner image always appears; the text appears only on request. HideLoadingMessage turns
    /// both off.
    /// </summary>
    public void ShowLoadingMessage(bool showText = false)
    {
        showingLoadingMessage = true;
        LoadingImage.gameObject.SetActive(true);
        if (showText)
        {
            LoadingText.gameObject.SetActive(true);
        }

    }

    public void HideLoadingMessage()
    {
        LoadingImage.gameObject.SetActive(false);
        LoadingText.gameObject.SetActive(false);
        showingLoadingMessage = false;
    }

	#endregion
}
