/*
 * Acts as a persistent singleton that boots the game's subsystems once and then mediates scene
 * flow, input gating, item use and game-state records. Start runs as a coroutine that creates
 * managers, UI, veil, the inventory viewport and sound, registers message listeners, and then
 * simulates a level load. OnLevelWasLoaded records the scene and block, restores saved animator
 * and chain state, and arms a flag so that Update applies scene settings and incidents one frame
 * later. Incidents live in a string-keyed dictionary; while a save is being prepared, additions
 * and removals go to pending collections that LateUpdate merges back. A counter driven by
 * Begin/End animation messages gates clicks, and item use walks hotspots to find one whose script
 * accepts the item or a combination of items.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Threading;
using System.Linq;
using UnityEngine.EventSystems;

/// <summary>
/// The MAUWorld class provides and helps with many game engine stuff like Script management, dialogs, incidents, inventory, viewports, hotspots... 
/// </summary>
/// 
[RequireComponent(typeof(MAUCameraControl))]
[RequireComponent(typeof(MAUDialogManager))]
[RequireComponent(typeof(MAUScriptEngine))]
[RequireComponent(typeof(MAUViewportManager))]
[RequireComponent(typeof(MAUHotspotManager))]
public class MAUWorld : MonoBehaviour
{
    #region Singleton and readonly variables

    /// <summary>
    /// Assigned only by the first Awake that finds it null, so Instance keeps pointing at the first
    /// MAUWorld created; later copies neither replace nor destroy it.
    /// </summary>
    private static MAUWorld instance = null;

    public static MAUWorld Instance { get { return instance; } }
    public bool IsCursorRefreshing { get { return false; } }
    public bool IsFullscreenCinematic { get { return m_bIsFullscreenCinematic; } }
    public bool isInitialized { get { return m_initialized; } }
    /// <summary>
    /// The setter broadcasts LockInputChange on every assignment, even when the value is unchanged;
    /// only the log line is limited to real changes.
    /// </summary>
    public bool LockInput
    {
        get
        {
            return lockInput;
        }
        set
        {
            if (value != lockInput)
            {
                Debug.Log("[LockInputChanged] LockInput = " + value);
            }

            lockInput = value;
    
            MAUMessaging.Send(GameEvent.LockInputChange, lockInput);
        }
    }
    /// <summary>
    /// Static flag raised near the end of Start, after the listeners are registered and just before
    /// MAUWorldInitialized is sent.
    /// </summary>
    public static bool isLoaded = false;
    public Dictionary<string, MAUIIncident> IncidentsDictionary
    {
        get
        {
            return m_vIncidentsDictionary;
        }
    }

    /// <summary>
    /// Staging dictionary for incidents registered while a save is being prepared; GetIncident and
    /// HasIncident consult it before the main dictionary, so staged values are visible at once.
    /// </summary>
    public Dictionary<string, MAUIIncident> PendingIncidentsPrepareDictionary
    {
        get
        {
            return m_vPendingIncidentsPrepareDictionary;
        }
    }

    /// <summary>
    /// Keys unregistered during save preparation; PullPendingIncidentsPrepare removes them from the
    /// main dictionary once preparation has ended.
    /// </summary>
    public HashSet<string> PendingIncidentsRemovedPrepare
    {
        get
        {
            return m_vPendingIncidentsRemovedPrepare;
        }
    }

    #endregion

    #region Class variables

    /// <summary>
    /// Makes the first Update return right after click handling, so the deferred level work armed
    /// by Start's simulated load waits for the second frame.
    /// </summary>
    bool m_bFirstRun = true;
    /// <summary>
    /// Set by OnLevelWasLoaded for any scene other than KickStart and consumed by the next Update
    /// after the first, which applies scene settings and incidents and then clears it.
    /// </summary>
    bool m_bDoAfterLevelLoad = false;
    bool m_initialized = false;
    bool m_bIsFullscreenCinematic = false;
    /// <summary>
    /// True between the LoadingGame and LoadedGame messages; OnLevelWasLoaded returns early while
    /// it is set, and OnLoadedGame clears it before running the level logic itself with -1.
    /// </summary>
    bool m_bLoading = false;
		
    // Hotspot and incidents dictionary
    Dictionary<string, MAUIIncident> m_vIncidentsDictionary = new Dictionary<string, MAUIIncident>();
    Dictionary<string, MAUIIncident> m_vPendingIncidentsPrepareDictionary = new Dictionary<string, MAUIIncident>();
    HashSet<string> m_vPendingIncidentsRemovedPrepare = new HashSet<string>();
    /// <summary>
    /// Loaded conversation roots keyed by GameObject name; Dictionary.Add throws on a duplicate
    /// key, so an entry has to be removed through OnStopConversation before the same name is added
    /// again.
    /// </summary>
    Dictionary<string, GameObject> m_vConversationsDictionary = new Dictionary<string, GameObject>();
    /// <summary>
    /// Name-to-GameObject cache, cleared and refilled from MAUSceneSettings.CacheGameObjects on
    /// each level load; GetGameObject prefers it over GameObject.Find, which cannot see inactive
    /// objects.
    /// </summary>
    Dictionary<string, GameObject> m_vGameObjectsCacheDictionary = new Dictionary<string, GameObject>();
		
    // Inventory
    MAUViewport3D m_InventoryViewport;

    bool lockInput = false;

    // Managers
    MAULanguageManager m_LanguageManager;
    MAUVideoManager m_VideoManager;

    #region Script
		
    MAUScript m_Script;
        #endregion

    #region Camera
    Camera m_MainCamera;
    MAUCameraControl m_CameraControl;
    MAUCameraRender m_CameraRender;
    #endregion

    #region Level data
		
    MAUSceneSettings m_SceneSettings;
    /// <summary>
    /// Entry point codes for player 1 and player 2, with -1 meaning none; set from the
    /// '|'-separated string in OpenScene and used in OnLevelWasLoaded to find objects named
    /// EntryPoint_&lt;code&gt;.
    /// </summary>
    int[] m_EntryPointID = new[] { -1, -1 };
    /// <summary>
    /// Player number to hand control to after the next scene load, or -1 to keep the current one;
    /// ApplySceneSettings consumes it and resets it to -1.
    /// </summary>
    int m_iNextScenePlayerControl = -1;
    /// <summary>
    /// Stays -1 until the first ApplySceneSettings, which switches control to player 1; ResetAll
    /// sets it back to -1.
    /// </summary>
    int m_iCurrentPlayerControl = -1;
    string m_strPreviousLoadedScene = null;
    string m_strCurrentLoadedScene = null;
    /// <summary>
    /// Block codes are the first character of scene names whose fourth character is '_'; both are
    /// null after KickStart or a save load.
    /// </summary>
    char? m_previousLoadedBlock = null;
    char? m_currentLoadedBlock = null;
    /// <summary>
    /// Set true after a level-load call with -1 (save load) and false after a regular scene load.
    /// </summary>
    bool PreviousSceneWasLoadingScene = false;

    public int CurrentEntryPointPlayer1 {
        get{ return m_EntryPointID[0]; }
    }
    public int CurrentEntryPointPlayer2 {
        get{ return m_EntryPointID[1]; }
    }
    public int CurrentPlayerControl { get { return m_iCurrentPlayerControl; } set { m_iCurrentPlayerControl = value; } }
    public int NextScenePlayerControl { get { return m_iNextScenePlayerControl; } }
    public string PreviousLoadedScene { get { return m_strPreviousLoadedScene; } }
    public string CurrentLoadedScene { get { return m_strCurrentLoadedScene; } }
    public char? PreviousLoadedBlock { get { return m_previousLoadedBlock; } }
    public char? CurrentLoadedBlock { get { return m_currentLoadedBlock; } }
    #endregion

    #region UI
	
    GameObject uICanvas = null;
    MAUUIController m_UIController;
    EventSystem m_UIEventSystem;
    MAUInventoryItemViewer m_InventoryViewer;

    GameObject m_UIDebugCanvas;
    bool m_bShowDebug = false;
    /// <summary>
    /// Created in Start from the VeilCamera prefab; Fade, ShowVeil and HideVeil skip it while it is
    /// null.
    /// </summary>
    public MAUVeil Veil = null;

        #endregion
        #region Items

	/// <summary>
	/// Keys of the items collected for a multi-item action on the current hotspot, in the order
	/// they were used; cleared on every non-KickStart level load and by ResetAll.
	/// </summary>
	List<string> m_vUsingItems = new List<string>();

    public List<string> UsingItems { get { return m_vUsingItems; } }
    public bool UseDoubleClickToTeleport = true;
    #endregion
    #region Properties

    public MAUUIController UIController { get { return m_UIController; } }
    public EventSystem UIEventSystem { get { return m_UIEventSystem; } }
    public MAUInventoryItemViewer InventoryViewer { get { return m_InventoryViewer; } }
    public bool ShowDebug { get { return m_bShowDebug; } }
    public GameObject UICanvas { get { return uICanvas; } set { uICanvas = value; } }
    public MAUInventoryItem CurrentInventoryItem { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// True only while the inventory's 3D viewport is the viewport manager's current viewport.
    /// </summary>
    public bool IsInventoryViewportOpen { get { return MAUViewportManager.Instance.CurrentViewport == m_InventoryViewport; } }
    public bool IsLoadingConversation { get; private set; }
    public MAULanguageManager LanguageManager { get { return m_LanguageManager; } }
    public MAUVideoManager VideoManager { get { return m_VideoManager; } }
    public MAUScript Script { get { return m_Script; } }
    public MAUCameraControl CameraControl { get { return m_CameraControl; } }
    public MAUCameraRender CameraRender { get { return m_CameraRender; } set { m_CameraRender = value; } }
    #region Player
    /// <summary>
    /// Reads through the scene settings captured by ApplySceneSettings and returns null until those
    /// exist.
    /// </summary>
    public GameObject CurrentPlayerGameObject
    {
        get
        {
            if (m_SceneSettings != null)
            {
                return m_SceneSettings.Player.gameObject;
            }

            return null;
        }
    }
    public MAUPlayer CurrentPlayer
    {
        get
        {
            if (m_SceneSettings != null)
            {
                return m_SceneSettings.Player;
            }

            return null;
        }
    }
    public bool IsPlayerViewport
    {
        get;
        set;
    }
    #endregion

    MAUSoundController soundController= null;
    public MAUSoundController SoundController
    {
        get { return soundController; }
        set { soundController = value; }
    }
    #endregion

    #region Cursor Semaphore

    /// <summary>
    /// Updated by InputModeChange messages; Start broadcasts Touch at the end of initialization
    /// whatever the platform.
    /// </summary>
    public MAUInputMode InputMode = MAUInputMode.Mouse;

    /// <summary>
    /// Number of input-blocking Begin events not yet matched by their End event; input counts as
    /// green only at exactly zero. A save load resets it to zero.
    /// </summary>
    private int semaphore = 0;

    private void _ResetInputSemaphore()
    {
        semaphore = 0;
    }

    public bool AlwaysTeleportToHotspot = false;

    /// <summary>
    /// Update refuses to emit clicks unless this is true.
    /// </summary>
    public bool InputSemaphoreIsGreen
    {
        get
        {
            return semaphore == 0;
        }
    }

    #endregion

    /// <summary>
    /// Time.time of the last single click, or 0 right after a double click so that a third quick
    /// click starts a new pair instead of forming another double.
    /// </summary>
    private float dblClickStart;
    /// <summary>
    /// Seconds since the last touch Click was sent; grows every frame in Update and throttles touch
    /// clicks to one per half second except in the IsCryptexSugus state.
    /// </summary>
    private float timeLastClick;


    #endregion
    #region Methods

    #region Unity3D methods

    private void CopySavegamesToPersistentDataPath()
    {

    }

    /// <summary>
    /// Only the first instance registers itself and is kept across scene loads.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Runs once as a coroutine; the two yields make saved games and achievements finish
    /// initializing before later steps read saved config, such as ApplyQualitySettings reading the
    /// graphic quality.
    /// </summary>
    IEnumerator Start()
    {
        MAUTimer.Begin("MAUEngineInit");

        Debug.Log("[##] 1");

        InitializeLanguageManager();
        Debug.Log("[##] 2");
        InitializeVideoManager();
        Debug.Log("[##] 3");
        // Uses the active scene's name to build or select the script data before anything queries
        // it.
        SetGameScript(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        Debug.Log("[##] 4");

        yield return StartCoroutine(MAUSavedGamesManager.Initialize());
        Debug.Log("[##] 5");
        MAUResolutionManager.SetDefaultResolution();
        Debug.Log("[##] 6");
        yield return StartCoroutine(MAUAchievementsManager.Initialize());


        m_CameraControl = GetComponent<MAUCameraControl>();
        Debug.Log("[##] 7");
        // Veil
        GameObject goVeil = Instantiate(Resources.Load("UI/VeilCamera"), new Vector3(3000, 2000, 4000), Quaternion.identity) as GameObject;
        if (goVeil)
        {
            Veil = goVeil.GetComponent<MAUVeil>();
        }

        Veil.FadeOut(0f, 0f);

        Debug.Log("[##] 8");

        DontDestroyOnLoad(goVeil);
        Debug.Log("[##] 9");
        // Reuses a UI canvas already present in the scene, taking the first MAUUIController found;
        // otherwise the prefab is instantiated.
        UnityEngine.Object[] arrayCanvas = FindObjectsOfType(typeof(MAUUIController));
        if (arrayCanvas == null || arrayCanvas.Length == 0)
        {
            UICanvas = Instantiate(Resources.Load("UI/Canvas_UI")) as GameObject;
        }
        else
        {
            UICanvas = ((MAUUIController)arrayCanvas[0]).gameObject;
        }

        m_UIController = UICanvas.GetComponent<MAUUIController>();
        Debug.Log("[##] 10");
        //Load and set UI EventSystem for whole game
        GameObject uiEventSystemGO = Instantiate(Resources.Load("UI/UIEventSystem")) as GameObject;
        m_UIEventSystem = uiEventSystemGO.GetComponent<EventSystem>();
        Debug.Log("[##] 11");
        //Load inventory viewport
        GameObject inventoryViewport = Instantiate(Resources.Load("3DItems/ItemViewport")) as GameObject;           
        m_InventoryViewport = inventoryViewport.GetComponent<MAUViewport3D>();
        // Placed at its own fixed far-off position, apart from the veil and from level content.
        m_InventoryViewport.transform.position = new Vector3(3000f, 3000f, 3000f);
        m_InventoryViewer = inventoryViewport.GetComponent<MAUInventoryItemViewer>();
        Debug.Log("[##] 12");
        //Make objects persist between scene loadings
        DontDestroyOnLoad(UICanvas);
        DontDestroyOnLoad(uiEventSystemGO);
        DontDestroyOnLoad(inventoryViewport);
        Debug.Log("[##] 13");
        // Instance MAUSoundController
        GameObject goSound = Instantiate<GameObject>(Resources.Load<GameObject>("Sound/MAUSoundController"));
        goSound.name = "MAUSoundController";
        SoundController = goSound.GetComponent<MAUSoundController>();

        Debug.Log("[##] 14");
        // Then apply settings for the first scene and adjust cameras
        OnLevelWasLoaded(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

        Debug.Log("[##] 15");
        // Setting quality of the game
        ApplyQualitySettings();

        IsPlayerViewport = false;

        Debug.Log("[##] 16");
        //Register messages
        MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.LoadedGame, OnLoadedGame, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.LoadingGame, OnLoadingGame, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.SavingGame, OnSavingGame, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.SavedGame, OnSavedGame, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.LockInputSemaphoreIncrement, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.LockInputSemaphoreDecrement, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationBegin, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationBegin, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsOpenAnimationBegin, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsOpenAnimationEnd, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsCloseAnimationBegin, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsCloseAnimationEnd, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.InventoryAnimationBegin, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.InventoryAnimationEnd, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.TakingObjectAnimationBegin, OnIncreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.TakingObjectAnimationEnd, OnDecreaseInputSemaphore, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnEnableMultitouch, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationBegin, OnDisableMultitouch, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationBegin, OnViewportOpened, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnViewportClosed, MAUMessaging.Priority.Highest);

        Debug.Log("[##] 17");
        MAUResolutionManager.ChangeResolution();

        Debug.Log("[##] 18");
        isLoaded = true;

        // Sent before LockInput is raised and before m_initialized is set, so listeners see
        // isLoaded true while isInitialized is still false.
        MAUMessaging.Send(GameEvent.MAUWorldInitialized, null);
        // Prepare MAUWorld
        LockInput = true;

        // Prepare LipSync
        Debug.Log("[##] 19");
        // Only when the start scene is KickStart does lip-sync and expression data load on a
        // background thread; otherwise it loads synchronously here.
        LoadOtherModules(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "KickStart");

        Debug.Log("[##] 20");
        //On startup multitouch is disabled
        Input.multiTouchEnabled = false;

        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;

        // Broadcast rather than assigned, so OnInputModeChange registered above sets InputMode to
        // Touch and other listeners hear the switch as well.
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Touch);

        Debug.Log("[MAUWorld] Initialized succesfully");
        m_initialized = true;
        Debug.Log("[##] 21");

        MAUInfoMsg.Initialize();

        MAUTimer.End("MAUEngineInit");
    }

    /// <summary>
    /// The Prepare calls always run first on the calling thread; only the two Load calls may move
    /// to a worker thread, and nothing here waits for that thread to finish.
    /// </summary>
    private void LoadOtherModules(bool asyncLoad)
    {
        MAULipSync.PrepareLipSyncDataResources();
        MAUExpressionsData.PrepareAssets();
        if (asyncLoad)
        {
            Thread LoadLipSyncAndExpressions = new Thread(() => 
            {
                MAULipSync.LoadLipSyncData();
                MAUExpressionsData.Load();
            });
            LoadLipSyncAndExpressions.Start();
        }
        else
        {
            MAULipSync.LoadLipSyncData();
            MAUExpressionsData.Load();
        }
    }
    /// <summary>
    /// Viewport open/close Begin events carrying one full-screen viewport leave the count alone. A
    /// state message is sent only when the count crosses zero: 0 to 1 sends InputSemaphoreIsRed,
    /// while 1 to 2 sends nothing. Always returns false.
    /// </summary>
    private bool OnIncreaseInputSemaphore(GameEvent gameEvent, object[] param)
    {
        if (gameEvent == GameEvent.ViewportOpenAnimationBegin || gameEvent == GameEvent.ViewportCloseAnimationBegin)
        {
            if (param.Length == 1)
            {
                var viewport = param[0] as MAUViewport3D;
                if (viewport.IsFullScreen)
                {
                    return false;
                }
            }
        }

        previousGreenState = InputSemaphoreIsGreen;

        semaphore++;
        if(previousGreenState != InputSemaphoreIsGreen)
        {
            MAUMessaging.Send(InputSemaphoreIsGreen ? GameEvent.InputSemaphoreIsGreen : GameEvent.InputSemaphoreIsRed);
        }
        if (m_showSemaphore)
        {
            Debug.Log("[LockInputSemaphore] " + semaphore + " [ADD] [" + gameEvent.ToString() + "]");
        }
        return false;
    }

    /// <summary>
    /// Mirror of the increment handler: 1 to 0 sends InputSemaphoreIsGreen. The count is not
    /// clamped, so an End without a prior Begin takes it below zero and the gate stays red until
    /// another Begin or a save-load reset.
    /// </summary>
    private bool OnDecreaseInputSemaphore(GameEvent gameEvent, object[] param)
    {
        if (gameEvent == GameEvent.ViewportOpenAnimationEnds || gameEvent == GameEvent.ViewportCloseAnimationEnds)
        {
            if (param.Length == 1)
            {
                var viewport = param[0] as MAUViewport3D;
                if (viewport.IsFullScreen)
                {
                    return false;
                }
            }
        }

        previousGreenState = InputSemaphoreIsGreen;

        semaphore--;
        if (previousGreenState != InputSemaphoreIsGreen)
        {
            MAUMessaging.Send(InputSemaphoreIsGreen ? GameEvent.InputSemaphoreIsGreen : GameEvent.InputSemaphoreIsRed);
        }
        if (m_showSemaphore)
        {
            Debug.Log("[LockInputSemaphore] " + semaphore + " [SUB] [" + gameEvent.ToString() + "]");
        }
        return false;
    }

    private void OnDestroy()
    {
        // Listeners remove
        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
        MAUMessaging.RemoveListener(GameEvent.LoadedGame, OnLoadedGame);
        MAUMessaging.RemoveListener(GameEvent.LoadingGame, OnLoadingGame); 
        MAUMessaging.RemoveListener(GameEvent.SavingGame, OnSavingGame);
        MAUMessaging.RemoveListener(GameEvent.SavedGame, OnSavedGame);
        MAUMessaging.RemoveListener(GameEvent.ViewportOpenAnimationEnds, OnEnableMultitouch);
        MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationBegin, OnDisableMultitouch);
        MAUMessaging.RemoveListener(GameEvent.ViewportOpenAnimationEnds, OnViewportOpened);
        MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationEnds, OnViewportClosed);
    }

    #region Private methods

    private void InitializeLanguageManager()
    {
        m_LanguageManager = gameObject.AddComponent<MAULanguageManager>();
    }

    /// <summary>
    /// The video manager gets its own persistent GameObject instead of living on this one.
    /// </summary>
    private void InitializeVideoManager()
    {
        GameObject goVideoManager = new GameObject("VideoManager");
        m_VideoManager = goVideoManager.AddComponent<MAUVideoManager>();
        DontDestroyOnLoad(goVideoManager);
    }

    /// <summary>
    /// Snapshots animator and chain state into incidents so the save includes them.
    /// </summary>
    private bool OnSavingGame(GameEvent gameEvent, params object[] param)
    {
        SaveCurrentSceneState();
        return false;
    }

    private bool OnSavedGame(GameEvent gameEvent, params object[] param)
    {
        return false;
    }

    /// <summary>
    /// Covers the screen, stops the dialog and any conversation, and raises m_bLoading so scene
    /// loads are ignored until OnLoadedGame.
    /// </summary>
    bool OnLoadingGame(GameEvent gameEvent, params object[] param)
    {
        ShowVeil(1f);
        MAUDialogManager.Instance.StopDialog();
        if (MAUDialogManager.Instance.IsShowingConversation)
        {
            MAUDialogManager.Instance.StopConversation();
        }
        m_bLoading = true;

        return false;
    }

    /// <summary>
    /// Drops the veil, leaves cinematic mode (which also unlocks input), unpauses sound, and then
    /// runs the level logic with -1, which resets semaphores and block tracking instead of deriving
    /// a block from the scene name.
    /// </summary>
    private bool OnLoadedGame(GameEvent gameEvent, params object[] param)
    {
        HideVeil(1f);
        SetFullscreenCinematicMode(false);

        m_bLoading = false;

        SoundController.GeneralSoundPaused = false;

        // Simulate OnLevelWasLoaded
        OnLevelWasLoaded(-1);

        return false;
    }

    bool OnClick(GameEvent gameEvent, params object[] param)
    {
        // Stores the click position in reference-resolution coordinates for later use through
        // MAUUtils.
        MAUUtils.LastClickPosition = MAUResolutionManager.GetMousePositionUsingReferenceResolution();
        return false;
    }

    /// <summary>
    /// Ignores messages that do not carry exactly one parameter; that parameter must be a
    /// MAUInputMode or the cast throws.
    /// </summary>
    bool OnInputModeChange(GameEvent gameEvent, object[] param)
    {
        if (param.Length == 1)
        {
            InputMode = (MAUInputMode)param[0];
        }

        return false;
    }

    bool OnEnableMultitouch(GameEvent gameEvent, object[] param)
    {
        Input.multiTouchEnabled = true;
        return false;
    }
    bool OnDisableMultitouch(GameEvent gameEvent, object[] param)
    {
        Input.multiTouchEnabled = false;
        return false;
    }
    bool OnViewportOpened(GameEvent gameEvent, object[] param)
    {
        StartCoroutine(DisableShadows());
        return false;
    }
    /// <summary>
    /// Shadows are switched off at the end of the frame plus a quarter second after a viewport
    /// starts opening; OnViewportClosed sets them back to HardOnly right away.
    /// </summary>
    IEnumerator DisableShadows()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.25f);
        QualitySettings.shadows = ShadowQuality.Disable;
    }
    bool OnViewportClosed(GameEvent gameEvent, object[] param)
    {
        QualitySettings.shadows = ShadowQuality.HardOnly;
        return false;
    }

    /// <summary>
    /// Scores four hardware traits from 1 to 4 (shader level, logical cores, graphics memory in MB,
    /// system memory in MB) and maps their average: up to 3 gives Medium, 3.75 or more gives
    /// VeryHigh, anything between gives High. Core count only scores 1, 2 or 4. Example: shader
    /// level 50 (2), 4 cores (2), 1024 MB VRAM (4) and 4096 MB RAM (4) sum to 12, average 3,
    /// Medium.
    /// </summary>
    public static MAUGraphicQuality DetectQualitySettings()
    {
        int graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
        int graphicsMemorySize = SystemInfo.graphicsMemorySize; // MB
        int processorCount = SystemInfo.processorCount; //number of logical processor cores
        int memorySize = SystemInfo.systemMemorySize; // MB
       
        var graphicsShaderLevelTier = 0f;
        if (graphicsShaderLevel < 40)
        {
            graphicsShaderLevelTier += 1;
        }else if (graphicsShaderLevel < 55)
        {
            graphicsShaderLevelTier += 2;
        }
        else if (graphicsShaderLevel < 65)
        {
            graphicsShaderLevelTier += 3;
        }
        else
        {
            graphicsShaderLevelTier += 4;
        }

        if (processorCount <= 2)
        {
            graphicsShaderLevelTier += 1; //1 score
        }
        else if (processorCount <= 4)
        {
            graphicsShaderLevelTier += 2; //2 score
        }
        else
        {
            graphicsShaderLevelTier += 4; //>4 score
        }

        if (graphicsMemorySize <= 256)
        {
            graphicsShaderLevelTier += 1;
        }else if (graphicsMemorySize <= 512)
        {
            graphicsShaderLevelTier += 2;
        }
        else if (graphicsMemorySize <= 700)
        {
            graphicsShaderLevelTier += 3;
        }
        else
        {
            graphicsShaderLevelTier += 4;
        }

        if (memorySize <= 800)
        {
            graphicsShaderLevelTier += 1;
        }
        else if (memorySize <= 1500)
        {
            graphicsShaderLevelTier += 2;
        }
        else if (memorySize <= 2256)
        {
            graphicsShaderLevelTier += 3;
        }
        else
        {
            graphicsShaderLevelTier += 4;
        }
        
        // Average of the four sub-scores, from 1.0 to 4.0 in steps of 0.25; for example a sum of
        // 14 gives 3.5 and therefore High, and a sum of 16 gives 4 and VeryHigh.
        var score = (graphicsShaderLevelTier / 4) ;

        return score <= 3 ? MAUGraphicQuality.Medium : score >= 3.75 ? MAUGraphicQuality.VeryHigh : MAUGraphicQuality.High;
    }

    /// <summary>
    /// Desktop and mobile apply the saved quality by casting it straight to a Unity quality index,
    /// so MAUGraphicQuality values must line up with the project's quality level order. Desktop and
    /// PS4 target 60 fps and mobile 30; Xbox One only sets antialiasing.
    /// </summary>
    void ApplyQualitySettings()
    {
        print("[MAUWorld] GPU: " + SystemInfo.graphicsDeviceName + " (" + SystemInfo.graphicsMemorySize + "MB)");

        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                int iSavedQuality = (int)MAUSavedGamesManager.Instance.config.GetGraphicQuality();
                QualitySettings.SetQualityLevel(iSavedQuality);
                MAUAntialiasing.antialiasMode = UnityStandardAssets.ImageEffects.AAMode.FXAA2;
                Application.targetFrameRate = 60;
                break;
            case RuntimePlatform.XboxOne:
                MAUAntialiasing.antialiasMode = UnityStandardAssets.ImageEffects.AAMode.FXAA2;
                break;
            case RuntimePlatform.PS4:
                MAUAntialiasing.antialiasMode = UnityStandardAssets.ImageEffects.AAMode.FXAA2;

                Application.targetFrameRate = 60;

                break;
            case RuntimePlatform.Android:
            case RuntimePlatform.IPhonePlayer:
                var gameQuality = (int)MAUSavedGamesManager.Instance.config.GetGraphicQuality();
                print("[MAUWorld] Quality set to : " + (MAUGraphicQuality)gameQuality);
                QualitySettings.SetQualityLevel(gameQuality);
                Application.targetFrameRate = 30;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Needs an object tagged SceneSettings with a MAUSceneSettings component; without either, an
    /// error is logged, nothing is applied and SceneSettingsApplied is not sent. Captures
    /// Camera.main for ResetLogicCamera.
    /// </summary>
    void ApplySceneSettings()
    {
        GameObject goSceneSettings = GameObject.FindGameObjectWithTag("SceneSettings");

        if (goSceneSettings != null)
        {       
            m_MainCamera = Camera.main;

            // Get Scene Settings
            m_SceneSettings = goSceneSettings.GetComponent<MAUSceneSettings>();

            if (m_SceneSettings != null)
            {
                
                // Set player icon buttons
                MAUInventoryManager.Instance.SetButtonsMode(PlayerButtonsMode.Single);
                MAUInventoryManager.Instance.SetPlayerButtonSprite(1, m_SceneSettings.PlayerOneSprite);

                // The first scene ever defaults to player 1; a pending next-scene choice then
                // overrides it and is reset so it applies only once.
                if (CurrentPlayerControl == -1)
                {
                    ChangePlayerControl(1);
                }                
                if (m_iNextScenePlayerControl != -1)
                {
                    ChangePlayerControl(m_iNextScenePlayerControl);
                    m_iNextScenePlayerControl = -1;
                }

                if (m_SceneSettings.PlayerTwo != null)
                {
                    MAUInventoryManager.Instance.SetPlayerButtonSprite(2, m_SceneSettings.PlayerTwoSprite);
                }
                
                                
                // Scene Settings - Inventory
                if (m_SceneSettings.InventoryItemsFile != null)
                {
                    MAUInventoryManager.Instance.SetupInventoryItems(m_SceneSettings.InventoryItemsFile, m_InventoryViewer);
                }
                
                MAUMessaging.Send(GameEvent.SceneSettingsApplied, null);
            }
            else
            {
                Debug.LogError("[MAUWorld] SceneSettings no encontrado!");
            }
        }
        else
        {
            Debug.LogError("[MAUWorld] GameObject con Tag SceneSettings no encontrado!");
        }
    }

    /// <summary>
    /// Replays stored incident statuses onto the newly loaded scene. Only incidents whose
    /// ScreenCode equals the first three characters of the scene name apply, e.g. 'Z01_WaterTower'
    /// gives 'Z01', so scene names need at least three characters. Status strings other than
    /// Enabled, Disabled and Removed are ignored. IncidentsAdjusted is sent even for KickStart.
    /// </summary>
    void AdjustIncidents()
    {
        // Adjust incidents
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "KickStart")
        {
            string strScreenName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0, 3);

            foreach (KeyValuePair<string, MAUIIncident> entry in m_vIncidentsDictionary)
            {
                if (entry.Value is MAUIncidentHotspot)
                {
                    MAUIncidentHotspot incident = entry.Value as MAUIncidentHotspot;

                    if (incident.ScreenCode == strScreenName)
                    {                       

                        if (incident.CurrentStatus == "Enabled")
                        {
                            // Item hotspots are addressed by their full name plus '_Item'.
                            MAUHotspotManager.Instance.EnableHotspot(incident.HotspotFullName + (incident.IsItemHotspot ? "_Item" : string.Empty));
                        }
                        else if (incident.CurrentStatus == "Disabled")
                        {
                            MAUHotspotManager.Instance.DisableHotspot(incident.HotspotFullName + (incident.IsItemHotspot ? "_Item" : string.Empty));
                        }
                        else if (incident.CurrentStatus == "Removed")
                        {
                            MAUHotspotManager.Instance.RemoveHotspot(incident.HotspotFullName + (incident.IsItemHotspot ? "_Item" : string.Empty));
                        }
                    }
                }
                else if (entry.Value is MAUIncidentGameObject)
                {
                    MAUIncidentGameObject incident = entry.Value as MAUIncidentGameObject;

                    if (incident.ScreenCode == strScreenName)
                    {                      
                        // GetGameObject falls back to GameObject.Find, which skips inactive
                        // objects, so an object stored as Disabled must be in the cache to be
                        // found and re-enabled.
                        GameObject elem = GetGameObject(incident.GameObjectName);
                        if (elem != null)
                        {                         
                            if (incident.CurrentStatus == "Enabled")
                            {
                                elem.SetActive(true);
                            }
                            else if (incident.CurrentStatus == "Disabled")
                            {
                                elem.SetActive(false);
                            }
                            else if (incident.CurrentStatus == "Removed")
                            {
                                Destroy(elem);
                            }
                        }
                        else
                        {
                            Debug.LogError("[MAUWorld] Ajustando incidencias. El game object '" + incident.GameObjectName + "' no existe en la escena o está deshabilitado. Agrégalo a la caché.");
                        }
                    }
                }
            }
        }
        MAUMessaging.Send(GameEvent.IncidentsAdjusted);
    }

    /// <summary>
    /// Attempts to create or update game data script engine where search and cache screen, raw text and conversations data
    /// </summary>
    /// <param name="_strScreenLoaded">Pass the actual scene name (abbreviated or full (ex. TUTORIAL_01_INCIDENCIAS)) to initialize or update a game data script engine</param>
    void SetGameScript(string _strScreenLoaded)
    {
        // Builds the script data once and afterwards only updates the screen prefix. A change is
        // detected when the scene name does not start with the current ScreenToLoad: with
        // 'TUTORIAL' set, 'TUTORIAL_01_INCIDENCIAS' changes nothing, while 'Z01_WaterTower' sets
        // ScreenToLoad to 'Z01'.
        bool doCreateOrUpdate = false;

        if (m_Script == null)
        {
            doCreateOrUpdate = true;
        }
        else
        {
            if (!_strScreenLoaded.StartsWith(m_Script.ScreenToLoad))
            {
                doCreateOrUpdate = true;
            }
        }

        if (!doCreateOrUpdate)
        {
            return;
        }

        // filter the input scene name to obtain the prefix
        string[] strSceneArray = _strScreenLoaded.Split('_');
        string strPrefix = strSceneArray[0];

        if (m_Script == null)
        {
            // cache script and attach to main world
            m_Script = gameObject.AddComponent<MAUScript>();

            //Compare the XML creation date with the BIN creation date to check which one is the latest and load the corresponding one
            DateTime XMLDate = DateTime.MaxValue;
            // Defaults for absent date assets: a missing XMLDate leaves MaxValue, which no parsed
            // BIN date can reach, so the text files are parsed.
            DateTime BINDate = DateTime.MinValue;
            TextAsset XMLDateTA = Resources.Load("GameScripts/XMLDate") as TextAsset;
            if (XMLDateTA != null)
            {
                // Both date assets must hold exactly 'yyyy-MM-dd HH:mm' or ParseExact throws; the
                // invariant culture makes parsing independent of the device locale.
                XMLDate = DateTime.ParseExact(XMLDateTA.text, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                Resources.UnloadAsset(XMLDateTA);
            }
            TextAsset BINDateTA = Resources.Load("GameScripts/BINDate") as TextAsset;
            if (BINDateTA != null)
            {
                BINDate = DateTime.ParseExact(BINDateTA.text, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture);
                Resources.UnloadAsset(BINDateTA);
            }

            m_Script.ScriptDataFile = Resources.Load("GameScripts/ScriptData") as TextAsset;

            // True only when the BIN date is not older than the XML date and the ScriptData asset
            // exists; then the stored data is deserialized. Otherwise the text assets are loaded,
            // parsed by LoadScript and passed to SerializeScriptData. Example: a BIN date five
            // minutes after the XML date with ScriptData present takes the deserialize path.
            bool USE_ORIGINAL_XML = BINDate >= XMLDate && m_Script.ScriptDataFile != null;
          
            if (!USE_ORIGINAL_XML)
            {
                
                m_Script.ScriptFile = Resources.Load("GameScripts/Script") as TextAsset;
                m_Script.ConversationsFile = Resources.Load("GameScripts/Conversations") as TextAsset;
                m_Script.VideosFile = Resources.Load("GameScripts/Videos") as TextAsset;
                m_Script.ItemsScriptFile = Resources.Load("GameScripts/Items") as TextAsset;
                m_Script.GeneralStringsFile = Resources.Load("GameScripts/GeneralStrings") as TextAsset;
                
                m_Script.LoadScript();
               
                m_Script.SerializeScriptData();
            }
            else
            {
                m_Script.DeserializeScriptData();
            }
        }
        
        // Set new script query
        m_Script.ScreenToLoad = strPrefix;

        // Trash collector
        System.GC.Collect();
    }

    /// <summary>
    /// The next SetGameScript call then builds the data from scratch and adds another MAUScript
    /// component, since the existing component stays attached to this GameObject.
    /// </summary>
    public void ClearScript()
    {
        m_Script = null;
        // Trash collector
        System.GC.Collect();
    }

    /// <summary>
    /// True only in block 'I' on scene I06_NYhotel_Sunset while the current sub-hotspot's name
    /// starts with 'Row'; in that state Update sends every touch release as a plain Click, without
    /// double-click pairing or the half-second throttle.
    /// </summary>
    private bool IsCryptexSugus => CurrentLoadedBlock is 'I' &&
                                  CurrentLoadedScene == "I06_NYhotel_Sunset" &&
                                  MAUHotspotManager.Instance != null &&
                                  MAUHotspotManager.Instance.currentSubHotspot != null &&
                                  MAUHotspotManager.Instance.currentSubHotspot.Name.StartsWith("Row");
    /// <summary>
    /// Click detection runs first and then the deferred level work. A click is emitted on
    /// left-button release only when initialized, the semaphore is green, input is unlocked and the
    /// input mode is not gamepad.
    /// </summary>
    void Update()
    {
        timeLastClick += Time.deltaTime;
        // Detect mouse left button click and send event
        if (isInitialized && InputSemaphoreIsGreen && Input.GetMouseButtonUp(0) && !LockInput && InputMode != MAUInputMode.GamePad)
        {
            if (InputMode == MAUInputMode.Mouse)
            {
                // Mouse: a release within timeToDetectDoubleClick of the last single click sends
                // DoubleClick instead of another Click. With 0.2 s, releases at 10.00 and 10.15
                // give Click then DoubleClick, and a release at 10.30 is a new Click because
                // dblClickStart was set to 0.
                if (Time.time - dblClickStart < timeToDetectDoubleClick)
                {
                    MAUMessaging.Send(GameEvent.DoubleClick, null);
                    dblClickStart = 0;
                }
                else
                {
                    MAUMessaging.Send(GameEvent.Click, null);
                    dblClickStart = Time.time;
                }
            }
            else if (InputMode == MAUInputMode.Touch)
            {
                // Touch uses the same pairing, but single Clicks are also throttled to one per 0.5
                // s through timeLastClick, and dblClickStart moves even when a Click is
                // suppressed.
                if (!IsCryptexSugus && Time.time - dblClickStart < timeToDetectDoubleClick)
                {
                    MAUMessaging.Send(GameEvent.DoubleClick, null);
                    dblClickStart = 0;
                }
                else
                {
                    if (timeLastClick >= (IsCryptexSugus ? 0 : 0.5f))
                    {
                        MAUMessaging.Send(GameEvent.Click, null);
                        timeLastClick = 0;
                    }
                    dblClickStart = Time.time;
                }
            }
        }
        // Ignore first update
        if (m_bFirstRun)
        {
            m_bFirstRun = false;
            return;
        }        
        
        // One frame delay from level load
        if (m_bDoAfterLevelLoad)
        {
            MAUGC.Collect();


            // Applying settings after one frame delay from the scene loaded                   
            ApplySceneSettings();
           
            // Adjust incidents
            AdjustIncidents(); 
            
            MAUMessaging.Send(GameEvent.LevelFullyLoaded, null);

            // An 'OnOpen' hotspot opens automatically when its incident is Enabled or when it has
            // no hotspot incident; for a missing key GetIncident logs an error before this
            // fallback runs.
            if (MAUHotspotManager.Instance.HotspotsDictionary.ContainsKey("OnOpen"))
            {
                Debug.Log("[MAUWorld] Hotspot OnOpen encontrado!");
                MAUHotspot hs = MAUHotspotManager.Instance.HotspotsDictionary["OnOpen"]["OnOpen"];
                MAUIncidentHotspot incident = Instance.GetIncident(hs.IncidentKey) as MAUIncidentHotspot;
                if (incident != null)
                {
                    if (incident.CurrentStatus == "Enabled")
                    {
                        MAUHotspotManager.Instance.OpenHotspot(hs, true);
                    }
                }
                else
                {
                    MAUHotspotManager.Instance.OpenHotspot(hs, true);
                }
            }          

            MAUGC.Collect();

            m_bDoAfterLevelLoad = false;
            return;
        }
    }

    /// <summary>
    /// Every frame: marks MAUInput dirty, merges pending incidents once save preparation has ended,
    /// and detects touch release.
    /// </summary>
    void LateUpdate()
    {
        MAUInput.SetDirty();
        PullPendingIncidentsPrepare();
        UpdateTouchState();
    }

    #endregion
    #region Public methods

    /// <summary>
    /// Clean up game objects cached. Do it when entering and exiting a block ideally
    /// </summary>
    public void ClearCache()
    {
        // Rutinas de limpieza de caché
        ClearGameObjectsCache();
    }

    public string GetGeneralStringTranslatedText(string _strKey, string _strLanguageCode)
    {
        return Script.GetGeneralStringText(_strKey, _strLanguageCode);
    }

    public MAUScriptGeneralString GetGeneralString(string _strKey)
    {
        return Script.GetGeneralString(_strKey);
    }

	/// <summary>
	/// Matches by item key, so two item objects sharing a key count as the same item.
	/// </summary>
	public bool CheckUsingItem(MAUInventoryItem _item)
    {
        return m_vUsingItems.Contains(_item.Key);
    }
	
    /// <summary>
    /// Cinematic mode and input lock move together: enabling locks input and disabling unlocks it,
    /// whoever else set the lock.
    /// </summary>
    public void SetFullscreenCinematicMode(bool _bEnable)
    {
        m_bIsFullscreenCinematic = _bEnable;
        
        LockInput = _bEnable;

        MAUMessaging.Send(GameEvent.FullscreenCinematicModeChange, m_bIsFullscreenCinematic);
    }

    #region Incidents
    
    /// <summary>
    /// Staged incidents shadow the main dictionary, so a value registered during save preparation
    /// is visible immediately. Unknown keys log an error and return null; HasIncident probes
    /// without logging.
    /// </summary>
    public MAUIIncident GetIncident(string _strKey)
    {
        if (m_vPendingIncidentsPrepareDictionary.ContainsKey(_strKey))
        {
            return m_vPendingIncidentsPrepareDictionary[_strKey];
        }
        else if (m_vIncidentsDictionary.ContainsKey(_strKey))
        {
            return m_vIncidentsDictionary[_strKey];
        }

        Debug.LogError("[MAUIncident] Incident " + _strKey + " doesn't exist");
        return null;
    }

    public bool HasIncident(string _strKey)
    {
        return m_vPendingIncidentsPrepareDictionary.ContainsKey(_strKey) || m_vIncidentsDictionary.ContainsKey(_strKey);
    }

    /// <summary>
    /// Rejects a key already present in either collection and returns false; during save
    /// preparation the incident is staged and reaches the main dictionary in
    /// PullPendingIncidentsPrepare.
    /// </summary>
    public bool RegisterIncident(MAUIIncident _incident)
    {
        if (m_vPendingIncidentsPrepareDictionary.ContainsKey(_incident.IncidentKey))
        {
            Debug.LogError("[MAUIncident] Incident previously registered! Key: " + _incident.IncidentKey + " / Type: " + _incident.IncidentType);
            return false;
        }

        if (m_vIncidentsDictionary.ContainsKey(_incident.IncidentKey))
        {
            Debug.LogError("[MAUIncident] Incident previously registered! Key: " + _incident.IncidentKey + " / Type: " + _incident.IncidentType);
            return false;
        }

        // Durante un guardado o carga de partidas no debemos modificar  m_vIncidentsDictionary que es sobre el que itera. 
        // Para evitarlo registramos en el diccionario temporal m_vPendingIncidentsPrepareDictionary y luego ya iteramos sobre
        // m_vIncidentsDictionary a hacer pull de las incidencias pendientes
        if (MAUSavedGamesManager.Instance != null && MAUSavedGamesManager.Instance.isPreparingSave)
        {
            m_vPendingIncidentsPrepareDictionary.Add(_incident.IncidentKey, _incident);
        }
        else
        {
            m_vIncidentsDictionary.Add(_incident.IncidentKey, _incident);
        }
        return true;
    }

    /// <summary>
    /// Only keys in the main dictionary count; a key present only in the staging dictionary returns
    /// false and stays staged. A deferred removal leaves the incident visible through GetIncident
    /// until the merge.
    /// </summary>
    public bool UnregisterIncident(string key)
    {
        if (m_vIncidentsDictionary.ContainsKey(key))
        {
            // Durante un guardado o carga de partidas no debemos modificar  m_vIncidentsDictionary que es sobre el que itera. 
            // Para evitarlo registramos en el diccionario temporal m_vPendingIncidentsPrepareDictionary y luego ya iteramos sobre
            // m_vIncidentsDictionary a hacer pull de las incidencias pendientes
            if (MAUSavedGamesManager.Instance != null && MAUSavedGamesManager.Instance.isPreparingSave)
            {
                m_vPendingIncidentsRemovedPrepare.Add(key);
            }
            else
            {
                m_vIncidentsDictionary.Remove(key);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Acts only when MAUSavedGamesManager exists, preparation is over and something is pending.
    /// Staged incidents overwrite same-key entries first and deferred removals run afterwards, so a
    /// key both staged and removed ends up absent.
    /// </summary>
    private void PullPendingIncidentsPrepare()
    {
        if (MAUSavedGamesManager.Instance != null && !MAUSavedGamesManager.Instance.isPreparingSave && (m_vPendingIncidentsPrepareDictionary.Count > 0 || m_vPendingIncidentsRemovedPrepare.Count > 0))
        {
            Debug.Log("[MAUWorld] Volcando incidencias pendientes!!! => Changed: " + m_vPendingIncidentsPrepareDictionary.Count + " Removed: "+ m_vPendingIncidentsRemovedPrepare.Count);
            
            foreach (KeyValuePair<string, MAUIIncident> entry in m_vPendingIncidentsPrepareDictionary)
            {
                m_vIncidentsDictionary[entry.Key] = entry.Value;
            }
            
            foreach (string key in m_vPendingIncidentsRemovedPrepare)
            {
                m_vIncidentsDictionary.Remove(key);
            }

            m_vPendingIncidentsPrepareDictionary.Clear();
            m_vPendingIncidentsRemovedPrepare.Clear();
        }
        
    }
    
    /// <summary>
    /// Checks the status of a given incident.
    /// </summary>
    /// <param name="_strIncident">Key of the incident to check</param>
    /// <param name="_strCheckValue">Check value.</param>
    /// <returns><c>true</c>, if it is equals to the check value, <c>false</c> otherwise.</returns>
    public bool CheckIncident(string _strIncident, string _strCheckValue)
    {
        // An empty key or check value returns false without a lookup, so no error is logged.
        if (string.IsNullOrEmpty(_strIncident) || string.IsNullOrEmpty(_strCheckValue))
        {
            return false;
        }

        MAUIIncident incident = GetIncident(_strIncident);
        if (incident != null)
        {
            // Exact, case-sensitive comparison against the status string, such as 'Enabled'.
            return incident.CurrentStatus.Equals(_strCheckValue);
        }

        return false;
    }

    #endregion
   
    /// <summary>
    /// Opens the first player hotspot for this player number whose every IncidentsToCheck criterion
    /// passes MAUUtils.CheckIncident; an empty list passes. The viewport is named after the hotspot
    /// plus 'Viewport'. If none qualifies, nothing opens and IsPlayerViewport keeps its value.
    /// </summary>
    public void OpenPlayerViewport(int _iPlayer, bool fromCenter = false)
    {
        foreach (MAUScenePlayerHotspot playerHotspot in MAUSceneSettings.Instance.PlayerHotspots)
        {
            if (playerHotspot.PlayerNumber == _iPlayer)
            {
                bool ok = true;
                foreach (string criteria in playerHotspot.IncidentsToCheck)
                {
                    if (MAUUtils.CheckIncident(criteria)==false)
                    {
                        ok = false;
                        break;
                    }                    
                }
                
                //El criteria sí se cumple => Abre el viewport normal y corriente
                if (ok)
                {
                    IsPlayerViewport = true;
                    MAUViewportManager.Instance.OpenViewport(playerHotspot.HotspotName + "Viewport", false, fromCenter, true);
                    
                    MAUHotspotManager.Instance.OpenHotspot(playerHotspot.HotspotName, true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Expects 'Scene|code' or 'Scene|code1|code2'; codes must be integers or int.Parse throws.
    /// Inventory clearing, dialog stopping and viewport closing run before the format is checked,
    /// so they happen even when the string is rejected.
    /// </summary>
    public void OpenScene(string _strOpenScene, bool _bResetAll)
    {
        if (_bResetAll)
        {
            // Clean inventory on load level to select
            MAUInventoryManager.Instance.Clear();
        }
        
        Debug.Log("[MAUWorld][OpenScene] Opening scene");

        //Se cancelan los dialogos pendientes
        MAUDialogManager.Instance.FlushQueue();
        MAUDialogManager.Instance.StopDialog();

	    // Cerramos los viewports abiertos
	    MAUViewportManager.Instance.CloseAllViewports();

        // Split to scene and entry point code
        string[] strSplittedSceneArray = _strOpenScene.Split('|');

        if (strSplittedSceneArray.Length > 1)
        {
            // With a single code only player 1's entry point is set; player 2's keeps whatever
            // value it had. Parts after the third are ignored.
            if (strSplittedSceneArray.Length == 2)
            {
                Debug.Log("[MAUWorld][OpenScene] Opening scene " + strSplittedSceneArray[0] + " with code " + strSplittedSceneArray[1]);
                m_EntryPointID[0] = int.Parse(strSplittedSceneArray[1]);
            }
            else
            {
                Debug.Log("[MAUWorld][OpenScene] Opening scene " + strSplittedSceneArray[0] + " with code " + strSplittedSceneArray[1] + "and second code " + strSplittedSceneArray[2]);
                m_EntryPointID[0] = int.Parse(strSplittedSceneArray[1]);
                m_EntryPointID[1] = int.Parse(strSplittedSceneArray[2]);
            }

            // The Loading scene is never recorded as the previous scene and its state is not
            // snapshotted.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Loading")
            {
                m_strPreviousLoadedScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

                // Save state before leaving scene
                SaveCurrentSceneState();
            }
            
            Debug.Log("[MAUWorld][OpenScene] Loading scene");
            // Load scene
            StartCoroutine(LoadSceneAync(strSplittedSceneArray[0]));
        }
        else
        {
            // A bare scene name is accepted only while a saved game is loading; then both entry
            // points and the previous scene are cleared. Otherwise only an error is logged.
            if (MAUSavedGamesManager.Instance.isLoading)
            {
                m_EntryPointID[0] = m_EntryPointID[1] = -1;

                Debug.Log("[MAUWorld][OpenScene] Loading SavedGame without entryPoint code");

                // save game does not save entry point reference => clean previous scene
                m_strPreviousLoadedScene = string.Empty;

                // Load scene
                StartCoroutine(LoadSceneAync(strSplittedSceneArray[0]));
            }                
            else
            {
                Debug.LogError("[MAUWorld][OpenScene] ERROR: You must use the following format: <SceneName>|<EntranceCode>");
            }
        }

    }

    /// <summary>
    /// The loading message is shown with a flag telling whether the target is the Loading scene,
    /// and hidden after the load completes unless the target is Loading, so it stays up across that
    /// scene.
    /// </summary>
    IEnumerator LoadSceneAync(string name)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(name);

        if (UIController != null)
        {
            UIController.ShowLoadingMessage(name == "Loading");
        }

        yield return async;

        if (name != "Loading" && UIController != null)
        {
            UIController.HideLoadingMessage();
        }
    }

    /// <summary>
    /// Keys are '&lt;scene&gt;_&lt;object&gt;_Animation' and '&lt;scene&gt;_&lt;object&gt;_Chain'
    /// using the full scene name, so objects with the same name in one scene share one incident.
    /// For animators, layer 0's full-path hash and normalized time are stored; player animators are
    /// included here even though the restore step skips them.
    /// </summary>
    private void SaveCurrentSceneState()
    {
        // Save animator state at Incident Dictionary
        foreach (Animator anim in FindObjectsOfType<Animator>())
        {
            if (anim != null && anim.runtimeAnimatorController != null)
            {
                string incidentKey = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_" + anim.gameObject.name +
                                     "_Animation";

                MAUIncidentAnimation incident = null;
                if (!HasIncident(incidentKey))
                {
                    incident = new MAUIncidentAnimation(incidentKey, new List<string>());
                    Debug.Log("[MAUWorld][OnLevelWasLoaded] Animator incident registered! " + anim.gameObject.name);
                }
                else
                {
                    incident = GetIncident(incidentKey) as MAUIncidentAnimation;
                }

                if (incident != null)
                {
                    incident.AnimationStateHash = anim.GetCurrentAnimatorStateInfo(0).fullPathHash;
                    incident.AnimationStateNormalizedTime = anim.GetCurrentAnimatorStateInfo(0).normalizedTime;
                }
            }
        }

        // Save Chains state on dictionary
        foreach (MAUChain chain in FindObjectsOfType<MAUChain>())
        {
            if (chain != null)
            {
                string incidentKey = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_" + chain.gameObject.name +
                                     "_Chain";

                MAUIncidentChain incident = null;
                if (HasIncident(incidentKey))
                {
                    incident = GetIncident(incidentKey) as MAUIncidentChain;
                    incident.UpdateChain(chain);
                }
                else
                {
                    incident = new MAUIncidentChain(incidentKey, chain);
                    Debug.Log("[MAUWorld][OnLevelWasLoaded] Chain incident registered! " + chain.gameObject.name);
                }
            }
        }
    }

    /// <summary>
    /// Reached from Unity on scene loads, from Start with the build index, and from OnLoadedGame
    /// with -1. While a save load is running only the GC pass happens. KickStart only clears block
    /// tracking; other scenes set the camera, launch entry points, rebuild the cache, restore
    /// animator and chain state and arm the deferred Update work.
    /// </summary>
    void OnLevelWasLoaded(int _iLevel)
    {
        MAUGC.Collect();

        if (m_bLoading)
        {
            return;
        }

        Debug.Log("[MAUWorld][OnLevelWasLoaded] Level loaded " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        m_strCurrentLoadedScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        if (m_strCurrentLoadedScene != "KickStart")
        {
            // When going KickStart or loading a save, OnLevelWasLoaded(-1) is invoked
            if (_iLevel == -1)
            {
                // -1 marks a save load: input and cursor semaphores restart at zero, and block
                // history is cleared so the next normal load does not count as a block change.
                _ResetInputSemaphore();

                UIController.Cursor._ResetCursorSemaphore();

                m_currentLoadedBlock = null;
                m_previousLoadedBlock = null;
                PreviousSceneWasLoadingScene = true;
            }
            else
            {
                // Si la escena que se ha cargado es un conversation o el loading scene NO CAMBIAMOS EL CURRENT BLOCK!!!
                if (!m_strCurrentLoadedScene.StartsWith("Conv_") &&
                    m_strCurrentLoadedScene[3] == '_')
                {
                    m_previousLoadedBlock = m_currentLoadedBlock;
                    m_currentLoadedBlock = m_strCurrentLoadedScene[0];
                    // HAZ QUE SI ES LA PRIMERA VEZ, EL CURRENTBLOCK SE LE HAGA ASIGNACIÓN AL PREVIOUSBLOCK TAMBIÉN!!
                    if (m_previousLoadedBlock == null)
                    {
                        m_previousLoadedBlock = m_currentLoadedBlock;
                    }
                }
                
                if (MAUSceneSettings.Instance != null)
                {
                    MAUSceneSettings.Instance.InitPlayerViewports();
                }

                // On a block change, for example from 'Z' to 'I', the progress incident
                // 'IP_InitBlock' is set.
                if (PreviousLoadedBlock != null && PreviousLoadedBlock != CurrentLoadedBlock)
                {
                    string strBlockIncidence = CurrentLoadedBlock + "P_InitBlock";
                    Debug.Log("[MAUWorld][OnLevelWasLoaded] Lanzando incidencia de progreso de cambio de bloque. Nuevo bloque: " + CurrentLoadedBlock);
                    MAUSL.SetProgressIncident(strBlockIncidence);
                }
                
                PreviousSceneWasLoadingScene = false;
            }

            m_bDoAfterLevelLoad = true;
            // A multi-item selection never carries over into a new scene.
            m_vUsingItems.Clear();

            if (m_CameraControl != null)
            {
                GameObject goCamera = GameObject.FindGameObjectWithTag("MainCamera");
                if (goCamera != null)
                {
                    m_CameraControl.SetCamera(goCamera.GetComponent<Camera>());                   
                }
                else
                {
                    Debug.LogError("[MAUWorld][OnLevelWasLoaded] ERROR - MainCamera tag NOT FOUND in this scene");
                }
            }
            else
            {
                Debug.LogError("[MAUWorld][OnLevelWasLoaded] ERROR - CameraControl is NULL!!");
            }

            // We must check the entry point list and look for the current entryPoint						
            if (m_EntryPointID[0] > -1)
            {
                GameObject goEntryPoint = GameObject.Find("EntryPoint_" + m_EntryPointID[0]);
                if (goEntryPoint != null)
                {
                    MAUSceneEntryPoint entryPoint = goEntryPoint.GetComponent<MAUSceneEntryPoint>();
                    if (entryPoint != null)
                    {
                        entryPoint.LaunchEntryPoint(1);
                    }
                }
            }

            if (m_EntryPointID[1] > -1)
            {
                GameObject goEntryPoint = GameObject.Find("EntryPoint_" + m_EntryPointID[1]);
                if (goEntryPoint != null)
                {
                    MAUSceneEntryPoint entryPoint = goEntryPoint.GetComponent<MAUSceneEntryPoint>();
                    if (entryPoint != null)
                    {
                        entryPoint.LaunchEntryPoint(2);
                    }
                }
            }

            // The cache is rebuilt for each scene; entries from the previous scene would refer to
            // destroyed objects.
            ClearGameObjectsCache();
            // Cache objects from MAUSceneSettings
            if (MAUSceneSettings.isLoaded && MAUSceneSettings.Instance.CacheGameObjects != null)
            {
                foreach (GameObject go in MAUSceneSettings.Instance.CacheGameObjects)
                {
                    if (go != null)
                    {
                        CacheGameObject(go);
                    }
                }
            }

            // Load animator and chains last state
            foreach (Animator anim in FindObjectsOfType<Animator>())
            {
                if (anim != null && anim.runtimeAnimatorController != null)
                {
                    // Ignorar los Animators de los personajes jugadores
                    if (anim.gameObject.GetComponent<MAUPlayer>())
                    {
                        continue;
                    }

                    string incidentKey = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_" +
                                         anim.gameObject.name + "_Animation";
                    

                    MAUIncidentAnimation incident = null;
                    if (HasIncident(incidentKey))
                    {
                        incident = GetIncident(incidentKey) as MAUIncidentAnimation;
                        // HasState guards against a saved hash the controller no longer has; layer
                        // -1 lets the Animator play the first state matching that hash, at the
                        // saved normalized time.
                        if (anim.HasState(0, incident.AnimationStateHash))
                        {
                            anim.Play(incident.AnimationStateHash, -1, incident.AnimationStateNormalizedTime);
                        }
                    }          
                }
            }

            // Load Chains last state
            foreach (MAUChain chain in FindObjectsOfType<MAUChain>())
            {
                if (chain != null)
                {                
                    string incidentKey = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_" +
                                             chain.gameObject.name + "_Chain";

                    MAUIncidentChain incident = null;
                    if (HasIncident(incidentKey))
                    {
                        incident = GetIncident(incidentKey) as MAUIncidentChain;
                        chain.RestoreChain(incident._slavesPosition, incident._slavesRotation);
                    }
                }
            }
            
            // A FinalCamera left active in the scene is switched off and reported as an error.
            GameObject goFinalCamera = GameObject.FindGameObjectWithTag("FinalCamera");
            if (goFinalCamera != null)
            {
                Debug.LogError("[MAUWorld] Desactiva o elimina el objeto FinalCamera de la escena");
                goFinalCamera.SetActive(false);
            }
        }
        else
        {
            m_currentLoadedBlock = null;
            m_previousLoadedBlock = null;            
        }

        MAUAchievementsManager.Instance.PlatformDependentOnLevelWasLoaded();

        // Trash collector
        MAUGC.HardCollect();

        CheckPremiumVersionLegitim();


    }

    public void CheckPremiumVersionLegitim()
    {

    }
    #region KickStart
    private bool goingToKickStart = false;
    public bool GoingToKickStart => goingToKickStart;

    /// <summary>
    /// Starts the return only once at a time, only after initialization and never from KickStart
    /// itself; the flag is cleared when the coroutine ends.
    /// </summary>
    public void GoToKickStart()
    {
        if (instance != null && instance.isInitialized && !goingToKickStart && CurrentLoadedScene != "KickStart")
        {
            goingToKickStart = true;
            StartCoroutine(GoToKickStart_Coroutine());
        }
    }

    /// <summary>
    /// Hides menu and storyboard and waits until both report closed, then hides floating texts and
    /// the veil, stops tutorial, conversation, viewports (a full-screen video is skipped instead of
    /// closed) and dialogs. It then waits 1.3 s in total with the inventory hidden and locked
    /// before loading KickStart synchronously.
    /// </summary>
    private IEnumerator GoToKickStart_Coroutine()
    {
        MAUSL.LockInputAndHideCursor();

        if (UIController.MenuWindowManager.IsShowing)
        {
            UIController.MenuWindowManager.Hide(false);

            while (UIController.MenuWindowManager.IsShowing)
                yield return null;
        }

        if (UIController.IsStoryBoardOpened)
        {
            UIController.StoryBoard.Hide(false);

            while (UIController.IsStoryBoardOpened)
                yield return null;
        }

        MAUSL.LockInputAndHideCursor();
        MAUFloatingTextManager.Instance.HideAll(0.05f);

        // forceHide drops the veil even if viewports are still open.
        HideVeil(0.3f, true);
        Veil.FadeOut(0.3f, 0);

        MAUTutorial.Instance.StopTutorial();

        if (MAUDialogManager.Instance.IsShowingConversation)
        {
            MAUSL.Conv_Exit();
        }
        if (MAUViewportManager.Instance.CurrentViewport != null)
        {
            var vid = MAUViewportManager.Instance.CurrentViewport as MAUViewportVideo;
            if (vid != null && vid.IsFullScreen)
            {
                vid.Skip();
            }
            else
            {
                MAUSL.CloseAllViewports();
            }
        }
        if (MAUDialogManager.Instance.IsWorking)
        {
            MAUDialogManager.Instance.FlushQueue();
            MAUDialogManager.Instance.StopDialog();
        }

        yield return new WaitForSeconds(1f);

        MAUInventoryManager.Instance.Show(false, 0f);
        MAUInventoryManager.Instance.Lock = true;
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("KickStart");

        MAUGC.HardCollect();
        goingToKickStart = false;
    }
    #endregion
    #region Player 
    /// <summary>
    /// Cambiar el jugador controlado en la escena por el que venga en el parámetro.
    /// </summary>
    public void ChangePlayerControl(int _iToPlayer)
    {
        if ((_iToPlayer < 1) || (_iToPlayer > 2))
        {
            Debug.LogError("[MAUWorld][ChangePlayerControl] ERROR! Player number must be 1 or 2");
        }
        else
        {
            MAUInventoryManager.Instance.Lock = true;
            m_iCurrentPlayerControl = _iToPlayer;
            MAUMessaging.Send(GameEvent.ChangePlayer, _iToPlayer);
            MAUInventoryManager.Instance.Lock = false;
        }
    }

    /// <summary>
    /// Not validated here; ApplySceneSettings passes the value to ChangePlayerControl on the next
    /// scene, which rejects anything but 1 or 2.
    /// </summary>
    public void GiveNextLevelControlToPlayerNumber(int _iToPlayer)
    {
        m_iNextScenePlayerControl = _iToPlayer;
    }

    #endregion

    #region Logic Camera / Rendering
    public void SetLogicCamera(Camera _camera)
    {
        if (_camera != null)
        {
            Debug.Log("[MAUWorld][SetLogicCamera] Logic camera = " + _camera.name);
            m_CameraControl.SetCamera(_camera);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][SetLogicCamera] Camera is null or disabled! ");
            }
        }
    }

    /// <summary>
    /// Restores the Camera.main captured by the last ApplySceneSettings.
    /// </summary>
    public void ResetLogicCamera()
    {
        m_CameraControl.SetCamera(m_MainCamera);
    }

    public Camera GetLogicCamera()
    {
        if (m_CameraControl != null)
        {
            return m_CameraControl.CurrentCamera;
        }

        return null;
    }

    public void DisableLogicCamera()
    {
        m_CameraControl.DisableCamera();
    }
    #endregion

    public void Fade(string _strFadeObj, Color _color, float _fTime)
    {
        if (Veil != null)
        {
            Veil.Fade(_color, _fTime);
        }
    }
    /// <summary>
    /// Freezes registered animators by setting speed to 0, except those whose exemption list
    /// contains the current viewport; a null list means the animator is always frozen. Registered
    /// particle systems pause with their children, then main hotspots are disabled.
    /// </summary>
    public void ShowVeil(float time)
    {
        foreach (var animation in pausableAnimations)
        {
            if (animation.Value == null)
            {
                animation.Key.speed = 0;
            }
            else
            {
                if (!animation.Value.Contains(MAUViewportManager.Instance.CurrentViewport as MAUViewport3D))
                {
                    animation.Key.speed = 0;
                }
            }
        }
        foreach (var particleSystem in pausableParticleSystem)
        {
            particleSystem.Pause(true);
        }
        if (Veil != null)
        {
            Veil.SetVisible(true, time);
        }
        MAUHotspotManager.Instance.DisableAllMainHotspots();
    }
    /// <summary>
    /// Animations and particles always resume, even when the veil stays up because viewports are
    /// open and forceHide is false; the veil and main hotspots come back only when no viewport is
    /// open or when forced.
    /// </summary>
    public void HideVeil(float time, bool forceHide = false)
    {
        foreach (var animation in pausableAnimations)
        {
            animation.Key.speed = 1;
        }
        foreach (var particleSystem in pausableParticleSystem)
        {
            particleSystem.Play(true);
        }

        if (!forceHide && MAUViewportManager.Instance.OpenedViewports.Count > 0)
        {
            return;
        }

        if (Veil != null)
        {
            Veil.SetVisible(false, time);
        }
        MAUHotspotManager.Instance.ReEnableMainHotspots();
    }
    #region Inventory items
    /// <summary>
    /// Picks the hotspot that should receive an item. Outside the inventory viewport with a current
    /// hotspot named A, it tries focused sub-hotspots other than OnOpen ones and A_A, then A_A,
    /// then A_OnOpen. Without a current hotspot it uses the first active, focused, non-OnOpen
    /// sub-hotspot. Inside the inventory viewport the two items are first applied to each other,
    /// then the viewed item's hotspots are searched.
    /// </summary>
    public void UseItem(MAUInventoryItem _item)
    {
        if (_item == null)
        {
            return;
        }

        MAUHotspot hotspot = null;

        // Inventory item viewport is not open
        if (!IsInventoryViewportOpen)
        {
            // Has item an action in the current hotspot/subhotspot?
            if (MAUHotspotManager.Instance.currentHotspot != null)
            {                
                // Search in all subhotspots of the current hotspot
                foreach (MAUHotspot hs in MAUHotspotManager.Instance.HotspotsDictionary[MAUHotspotManager.Instance.currentHotspot.Name].Values)
                {
                    if (hs.IsFocused && hs.IsSubHotspot && !hs.FullName.Contains("OnOpen") && !hs.FullName.Equals(MAUHotspotManager.Instance.currentHotspot.Name + "_" + MAUHotspotManager.Instance.currentHotspot.Name))
                    {
                        if (hs.HasAction(_item.Key))
                        {
                            hotspot = hs;
                            break;
                        }
                    }
                }

                // Search in the principal subhotspot (ej: Z01_WaterTower_Base)
                MAUHotspot mainSubHotspot;
                if (hotspot == null && MAUHotspotManager.Instance.HotspotsDictionary[MAUHotspotManager.Instance.currentHotspot.Name].ContainsKey(MAUHotspotManager.Instance.currentHotspot.Name + "_" + MAUHotspotManager.Instance.currentHotspot.Name))
                {
                    mainSubHotspot = MAUHotspotManager.Instance.HotspotsDictionary[MAUHotspotManager.Instance.currentHotspot.Name][MAUHotspotManager.Instance.currentHotspot.Name + "_" + MAUHotspotManager.Instance.currentHotspot.Name];
                    // ShowForbidden here fires only when A_A lacks the action and there is no
                    // A_OnOpen left to try.
                    if (hotspot == null && mainSubHotspot.HasAction(_item.Key))
                    {
                        hotspot = mainSubHotspot;
                    }
                    else if (!MAUHotspotManager.Instance.HotspotsDictionary[MAUHotspotManager.Instance.currentHotspot.Name].ContainsKey(MAUHotspotManager.Instance.currentHotspot.Name + "_OnOpen"))
                    {
                        _item.ShowForbidden();
                    }
                }

                // Search in the Onopen subhotspot (ej: Z01_WaterTower_OnOpen)
                if (hotspot == null && MAUHotspotManager.Instance.HotspotsDictionary[MAUHotspotManager.Instance.currentHotspot.Name].ContainsKey(MAUHotspotManager.Instance.currentHotspot.Name + "_OnOpen"))
                {
                    mainSubHotspot = MAUHotspotManager.Instance.HotspotsDictionary[MAUHotspotManager.Instance.currentHotspot.Name][MAUHotspotManager.Instance.currentHotspot.Name + "_OnOpen"];
                    if (hotspot == null && mainSubHotspot.HasAction(_item.Key))
                    {
                        hotspot = mainSubHotspot;
                    }
                    else
                    {
                        _item.ShowForbidden();
                    }
                }
                

                // Launch action
                UseItemInternal(hotspot, _item);
            }
            else
            {
                // Find opened subhotspot independently of the current hotspot
                foreach (Dictionary<string, MAUHotspot> hotspotEntry in MAUHotspotManager.Instance.HotspotsDictionary.Values)
                {
                    foreach (MAUHotspot hs in hotspotEntry.Values)
                    {
                        if (hs != null && hs.gameObject.activeInHierarchy)
                        {
                            if (hs.IsSubHotspot && hs.IsFocused && !hs.FullName.Contains("OnOpen"))
                            {
                                if (Debug.isDebugBuild)
                                {
                                    Debug.Log("[MAUWorld][UseItem] Use item " + _item.Key + " with " + hs.FullName);
                                }
                                UseItemInternal(hs, _item);
                                return;
                            }
                        }
                    }
                }
            }          
        }
        else
        {
            // Inventory item viewport is open! (look first _item, avoid detect incident of previous viewport open, but not already closed).
            MAUInventoryItem invItem = MAUInventoryManager.Instance.GetItem(m_InventoryViewer.CurrentItem.name);
            _item.OnUseItem(invItem);
            invItem.OnUseItem(_item);

            // Check if item is registered in the current hotspot
            hotspot = MAUHotspotManager.Instance.GetHotspot(m_InventoryViewer.CurrentItem.name + "_OnOpen_Item");
            // The item-hotspot dictionary is searched only when the viewed item's '_OnOpen_Item'
            // hotspot is missing or has no action for this key.
            if ((hotspot == null || !hotspot.HasAction(_item.Key)) && MAUHotspotManager.Instance.ItemsHotspotsDictionary.ContainsKey(m_InventoryViewer.CurrentItem.name))
            {
                foreach (MAUHotspot hs in MAUHotspotManager.Instance.ItemsHotspotsDictionary[m_InventoryViewer.CurrentItem.name].Values)
                {
                    if (hs != null && hs.gameObject.activeInHierarchy)
                    {
                        if (hs.IsSubHotspot && hs.IsFocused && !hs.FullName.Contains("OnOpen") && hs.HasAction(_item.Key))
                        {
                            hotspot = hs;
                            break;
                        }
                    }
                }
            }            

            if (Debug.isDebugBuild && hotspot != null)
            {
                Debug.Log("[MAUWorld][UseItem] Use item " + _item.Key + " with " + hotspot.FullName);
            }

            UseItemInternal(hotspot, _item);
        }
    }

    /// <summary>
    /// Does nothing unless both arguments are non-null. An existing '&lt;hotspot
    /// incident&gt;_&lt;item key&gt;' incident means the combination was already done and shows
    /// forbidden. Items the hotspot does not list are tried as a single script action only when no
    /// multi-item selection is in progress.
    /// </summary>
    private void UseItemInternal(MAUHotspot _hotspot, MAUInventoryItem _item)
    {
        if (_hotspot != null && _item != null)
        {
            Debug.Log("[MAUWorld] Use " + _item.IncidentKey + " with " + _hotspot.IncidentKey);

            if (Instance.HasIncident(_hotspot.IncidentKey + "_" + _item.Key))
            {
                _item.ShowForbidden();
                return;
            }

            // Check hotspot needed items
            bool bItemNeeded = _hotspot.ItemsNeededCount == 0 ? false : _hotspot.CheckNeedsItem(_item);

            // Item is not needed
            if (!bItemNeeded)
            {
                // Is first item
                if (m_vUsingItems.Count > 0)
                {
                    // Action is not allowed
                    _item.ShowForbidden();
                }
                else
                {
                    if (!_hotspot.OnScriptAction(_item.Key))
                    {
                        _item.ShowForbidden();
                    }
                    else
                    {
                        _item.OnUseItem(_hotspot);
                        MAUInventoryManager.Instance.UseWindowController.OpenItemToUseWithWindow(_item, _hotspot.ItemsNeededCount);
                    }
                }
            }
            else
            {
                bool bLaunchAction = true;
                // Starting a new selection closes item windows left over from an earlier one.
                if (m_vUsingItems.Count == 0)
                {
                    if (MAUInventoryManager.Instance.UseWindowController.ShowingItems)
                    {
                        MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
                    }
                }

                // Using an item already in the selection changes nothing.
                if (!m_vUsingItems.Contains(_item.Key))
                {
                    m_vUsingItems.Add(_item.Key);
                    MAUInventoryManager.Instance.UseWindowController.OpenItemToUseWithWindow(_item, _hotspot.ItemsNeededCount);

                    // With a single required item the action runs directly with that item's key.
                    if (_hotspot.ItemsNeededCount == 1)
                    {
                    }
                    else
                    {
                        //Is last item
                        if (_hotspot.ItemsNeededCount == m_vUsingItems.Count)
                        {
                            bLaunchAction = false;

                            int iCorrectItems = 0;
                            for (int i = 0; i < _hotspot.ItemsNeededCount; ++i)
                            {
                                if (m_vUsingItems.Contains(_hotspot.ItemsNeeded[i]))
                                {
                                    ++iCorrectItems;
                                }
                                else
                                {
                                    break;
                                }
                            }

                            StartCoroutine(LaunchUsingItemsAction(_hotspot, 2f));
                            
                            return;
                        }
                        else
                        {
                            bLaunchAction = false;
                            MAUInventoryManager.Instance.UseWindowController.ShowQuestionMark = true;
                        }
                    }

                    if (bLaunchAction)
                    {
                        _item.OnUseItem(_hotspot);
                        _hotspot.OnScriptAction(_item.Key);
                    }
                    else
                    {
                        if (bItemNeeded)
                        {
                            StartCoroutine(LaunchUsingItemsAction(_hotspot, 0f));
                        }
                        
                    }
                }
            }
        }
    }


    /// <summary>
    /// Holds the input and cursor semaphores and hides inventory and hotspot UI for the whole run,
    /// releasing them at the end. First tries the selected keys joined with '&amp;' in selection
    /// order, e.g. 'key1&amp;key2'; if that is rejected, every combination from
    /// MAUUtils.GetAllPossileStringCombinations is tried without stopping at a success. The
    /// selection is read after the delay and is not cleared here.
    /// </summary>
    private IEnumerator LaunchUsingItemsAction(MAUHotspot _hotspot, float delay)
    {
        MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement);
        MAUMessaging.Send(GameEvent.CursorSemaphoreIncrement);
        MAUInventoryManager.Instance.Show(false, 0f);
        Instance.UIController.ViewportUI.HotspotsController.Hide();

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
       
        if (!_hotspot.OnScriptAction(String.Join("&", m_vUsingItems.ToArray())))
        {
            foreach (var comb in MAUUtils.GetAllPossileStringCombinations(m_vUsingItems.ToArray(), true))
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("[MAUWorld][UseItemInternal]" + comb);
                }
                _hotspot.OnScriptAction(comb);
            }
            
        }
        MAUInventoryManager.Instance.Show(true, 0f);
        MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
        MAUMessaging.Send(GameEvent.CursorSemaphoreDecrement);
    }
    #endregion

    #region Item Viewer
    /// <summary>
    /// Nos permite ver un objeto de inventario en la UI. Ignora si el objeto es visto o no, es decir, se puede ver
    /// siempre.
    /// </summary>
    /// <param name="_item"></param>
    public void ViewInventoryItem(MAUInventoryItem _item)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[MAUWorld][ViewInventoryItem] View inventory item: " + _item.Key);
        }
        if (m_InventoryViewer.Open3DItem(_item.Key, _item.IsInfoItem, true))
        {
        }

        CurrentInventoryItem = _item;
        StartCoroutine(CurrentInventoryItem.HideToShowViewport());
    }

    /// <summary>
    /// Nos permite ver un objeto de inventario en la UI. Ignora si el objeto es visto o no, es decir, se puede ver
    /// siempre.
    /// </summary>
    /// <param name="_strItemName"></param>
    public void ViewInventoryItem(string _strItemName)
    {
        MAUInventoryItem item = MAUInventoryManager.Instance.GetItem(_strItemName);
        if (item != null)
        {
            ViewInventoryItem(item);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][ViewInventoryItem] Item not found! " + _strItemName);
            }
        }
    }

    /// <summary>
    /// Works only while the inventory viewport is current; the viewport keeps its on-screen pixel
    /// rect while switching to the new item's camera.
    /// </summary>
    public void ChangeInventoryItemInViewport(MAUInventoryItem _item, bool launchHotspot = false)
    {
        if (MAUViewportManager.Instance.CurrentViewport != null && MAUViewportManager.Instance.CurrentViewport as MAUViewport3D == m_InventoryViewport)
        {
            Rect rect = m_InventoryViewport.ViewportCamera.pixelRect;
            m_InventoryViewer.Open3DItem(_item.Key, _item.IsInfoItem, launchHotspot);
            m_InventoryViewport.SetCamera(m_InventoryViewer.CurrentCamera);
            m_InventoryViewport.ViewportCamera.pixelRect = rect;
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][ChangeInventoryItemInViewport] No hay abierto ningun viewport de Inventario. Abre primero uno para poder hacer el cambio de objeto");
            }
        }
    }

    /// <summary>
    /// Nos permite cambiar el objeto de inventario en la UI. Ignora si el objeto es visto o no, es decir, se puede ver
    /// siempre.
    /// </summary>
    /// <param name="_strItemName"></param>
    public void ChangeInventoryItemInViewport(string _strItemName, bool launchHotspot = false)
    {
        MAUInventoryItem item = MAUInventoryManager.Instance.GetItem(_strItemName);
        if (item != null)
        {
            ChangeInventoryItemInViewport(item, launchHotspot);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][ChangeInventoryItemInViewport] Item not found! " + _strItemName);
            }
        }
    }

    /// <summary>
    /// The viewport opens only when Open3DItem succeeds, and the item's hotspot is not launched
    /// here.
    /// </summary>
    public void OpenInventoryViewport(MAUInventoryItem _item, bool _fromCenter = false)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[MAUWorld][ViewInventoryItem] View inventory item: " + _item.Key);
        }
        if (m_InventoryViewer.Open3DItem(_item.Key, _item.IsInfoItem, false, _fromCenter))
        {
            MAUViewportManager.Instance.OpenViewport(m_InventoryViewport, false, _fromCenter);
            m_InventoryViewport.SetCamera(m_InventoryViewer.CurrentCamera);
        }
    }

    #endregion

    #region Conversation

    /// <summary>
    /// Does nothing when a GameObject already carries the conversation's name, leaving
    /// IsLoadingConversation untouched. Otherwise it hides UI buttons and inventory, locks the UI
    /// buttons, loads the scene additively and expects a root object named like the scene.
    /// </summary>
    public IEnumerator LoadConversation(string _strConversationSceneName)
    {
        if (GameObject.Find(_strConversationSceneName) == null)
        {
            IsLoadingConversation = true;
            
            MAUMessaging.Send(GameEvent.ShowUIButtons, false);
            MAUMessaging.Send(GameEvent.ShowInventory, false);
            Instance.UIController.UIButtonsLocked = true;
            
            if (Debug.isDebugBuild)
            {
                Debug.Log("[MAUWorld][LoadConversation] Loading conversation " + _strConversationSceneName);
            }


            AsyncOperation loadAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_strConversationSceneName, LoadSceneMode.Additive);

            yield return loadAsync;
            
            if (Debug.isDebugBuild)
            {
                Debug.Log("[MAUWorld][LoadConversation] " + _strConversationSceneName + " succesfully loaded");
            }

            GameObject convGO = GameObject.Find(_strConversationSceneName);
            MAUDialogManager.Instance.CurrentConversationName = _strConversationSceneName;

            OnConversationLoaded(convGO);
        }
    }

    /// <summary>
    /// Carga un conversation de forma asíncrona y luego llama a la función Conv_Start del script.
    /// </summary>
    /// <param name="_strConversationSceneName"></param>
    public void LoadConversationFromMAUSL(string _strConversationSceneName)
    {
        // Runs the coroutine on this component.
        StartCoroutine(Instance.LoadConversation(_strConversationSceneName));
    }

    /// <summary>
    /// A previous conversation loading has been finished
    /// </summary>
    /// <param name="_conversationGO"></param>
    private void OnConversationLoaded(GameObject _conversationGO)
    {
        IsLoadingConversation = false;

        for (int i = 0; i < _conversationGO.transform.childCount; ++i)
        {
            Transform child = _conversationGO.transform.GetChild(i);
            if (Debug.isDebugBuild)
            {
                Debug.Log("[MAUWorld][OnConversationLoaded] Checking for unwanted object... " + child.name);
            }
            // If the GameObject starts with "MAU" is unwanted because is part of the main world
            if (child.name.StartsWith("MAU") || child.GetComponent<Camera>() != null)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.Log("[MAUWorld][OnConversationLoaded] Unwanted object found! Destroying " + child.name);
                }
                Destroy(child.gameObject);
            }
        }

        // Teleport the object to very far away so it doesn't show the conversation scene when it's none close.
        _conversationGO.transform.position = new Vector3(UnityEngine.Random.Range(500f, 600f), UnityEngine.Random.Range(500f, 600f), UnityEngine.Random.Range(500f, 600f));

        m_vConversationsDictionary.Add(_conversationGO.name, _conversationGO);

		MAUMessaging.Send(GameEvent.ConversationLoaded, null);
    }

    /// <summary>
    /// A conversation has been exited.
    /// </summary>
    /// <param name="_conversation"></param>
    public void OnStopConversation(MAUSetConversation _conversation)
    {
        if (_conversation != null)
        {
            string goName = _conversation.gameObject.name;
            m_vConversationsDictionary.Remove(goName);
        }
    }

    #endregion

    /// <summary>
    /// Se desactiva de forma segura y guardando en su incidencia correspondiente
    /// un game object. Siempre se refiere a "Screen de escena actual"
    /// ** Si en la escena hay varios game objects con el mismo nombre, se cogerá el primero
    /// ** Si el game object no se encuentra('FindGameObjectWithTag') se informará por consola, pero no se des-...
    /// </summary>
    /// <param name="_strGo">Game object name</param>
    public void DisableGameObject(string _strGo)
    {
        GameObject tGO = GetGameObject(_strGo);

        if (tGO != null)
        {
            DisableGameObject(tGO);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][DisableGameObject] GameObject " + _strGo + " not found! (NOTE: Maybe it is disabled and for that reason it can't be found)");
            }
        }
    }

    /// <summary>
    /// Acts only on an active object, updating its incident before deactivating it; an already
    /// inactive object is left alone without a message. screen defaults to the first three
    /// characters of the active scene name.
    /// </summary>
    public void DisableGameObject(GameObject go, string screen = null)
    {
        if (go != null && go.activeInHierarchy)
        {
            MAUIncidentGameObject incident = GetGameObjectIncident(go, screen);

            incident.OnDisable();
            go.SetActive(false);
        }
        else
        {
            if (go == null && Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][DisableGameObject] Given GameObject is null. You are calling DisableGameObject function with null GameObject");
            }
        }
    }

    /// <summary>
    /// Se activa de forma segura y guardando en su incidencia correspondiente
    /// un game object. Siempre se refiere a "Screen de escena actual"
    /// ** Si en la escena hay varios game objects con el mismo nombre, se cogerá el primero
    /// ** Si el game object no se encuentra('FindGameObjectWithTag') se informará por consola, pero no se des-...
    /// </summary>
    /// <param name="_strGo">Game object name</param>
    public void EnableGameObject(string _strGo)
    {
        GameObject tGO = GetGameObject(_strGo);

        if (tGO != null)
        {
            EnableGameObject(tGO);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][EnableGameObject] GameObject " + _strGo + " not found! (NOTE: Maybe it is disabled and for that reason it can't be found)");
            }
        }
    }

    /// <summary>
    /// Acts only when activeInHierarchy is false; if that is due to an inactive parent,
    /// SetActive(true) sets the object's own flag but it stays hidden.
    /// </summary>
    public void EnableGameObject(GameObject go, string screen = null)
    {
        if (go != null && !go.activeInHierarchy)
        {
            MAUIncidentGameObject incident = GetGameObjectIncident(go, screen);

            incident.OnEnable();
            go.SetActive(true);
        }
        else
        {
            if (go == null && Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][EnableGameObject] Given GameObject is null. You are calling EnableGameObject function with null GameObject");
            }
        }        
    }



    public bool IsEnabledGameObject(string _strGo)
    {
        GameObject go = GetGameObject(_strGo);

        if (go != null)
        {
            return IsEnabledGameObject(go);
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][IsEnableGameObject] GameObject " + _strGo + " not found! (NOTE: Maybe it is disabled and for that reason it can't be found)");
            }
        }

        return false;
    }

    /// <summary>
    /// Answers from the incident record, not from the object's active state; when no incident
    /// exists yet, a new one is built and its initial status decides.
    /// </summary>
    public bool IsEnabledGameObject(GameObject go, string screen = null)
    {

        if (go != null)
        {
            MAUIncidentGameObject incident = GetGameObjectIncident(go, screen);
            return incident.CurrentStatus == "Enabled";
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][IsEnableGameObject] Given GameObject is null. You are calling EnableGameObject function with null GameObject");
            }
        }

        return false;
    }

    /// <summary>
    /// Requires a non-null go; like IsEnabledGameObject it reads the incident, not the object.
    /// </summary>
    public bool IsGameObjectDisabled(GameObject go, string screen = null)
    {
        MAUIncidentGameObject incident = GetGameObjectIncident(go, screen);
        return incident.CurrentStatus == "Disabled";
    }

    /// <summary>
    /// Key is '&lt;screen&gt;_&lt;name&gt;GO', e.g. screen 'Z01' and object 'Door' give
    /// 'Z01_DoorGO'. When absent, a new MAUIncidentGameObject is built from the name and screen; an
    /// existing incident of another type under that key comes back as null.
    /// </summary>
    private MAUIncidentGameObject GetGameObjectIncident(GameObject go, string screen = null)
    {
        if (string.IsNullOrEmpty(screen))
        {
            screen = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0, 3);
        }

        string incidentKey = screen + "_" + go.name + "GO";

        MAUIncidentGameObject incident = null;

        if (HasIncident(incidentKey))
        {
            incident = GetIncident(incidentKey) as MAUIncidentGameObject;
        }
        else
        {
            incident = new MAUIncidentGameObject(go.name, screen);
        }

        return incident;
    }
        
    /// <summary>
    /// A cache hit returns the stored reference even if that object has since been destroyed; a
    /// miss warns in debug builds and falls back to GameObject.Find.
    /// </summary>
    public GameObject GetGameObject(string _strGo)
    {
        if (m_vGameObjectsCacheDictionary.ContainsKey(_strGo))
        {
            return m_vGameObjectsCacheDictionary[_strGo];
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("[MAUWorld][GetGameObject] GameObject " + _strGo + " is not added to cache. Add it to cache for better performance.");
            }
        }

        return GameObject.Find(_strGo);
    }

    /// <summary>
    /// Names already cached are not looked up again, so the first object cached under a name wins.
    /// </summary>
    public void CacheGameObject(string _strGo)
    {

        if (!m_vGameObjectsCacheDictionary.ContainsKey(_strGo))
        {
            GameObject go;
            go = GameObject.Find(_strGo);
            if (go != null)
            {
                CacheGameObject(go);
            }
            else
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogError("[MAUWorld][CacheGameObject] GameObject " + _strGo + " not found!");
                }
            }
        }
    }

    /// <summary>
    /// Keyed by the object's name at caching time: renaming later does not move the entry, and
    /// another object with the same name is ignored.
    /// </summary>
    public void CacheGameObject(GameObject _go)
    {
        if (_go != null)
        {
            if (!m_vGameObjectsCacheDictionary.ContainsKey(_go.name))
            {
                m_vGameObjectsCacheDictionary.Add(_go.name, _go);
            }
        }
        else
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("[MAUWorld][CacheGameObject] GameObject not found!");
            }
        }
    }

    public void RemoveFromCache(GameObject _go)
    {
        if (_go != null)
        {
            if (m_vGameObjectsCacheDictionary.ContainsKey(_go.name))
            {
                m_vGameObjectsCacheDictionary.Remove(_go.name);
            }
        } 
        else
        {
            if (Debug.isDebugBuild)
            {
                    Debug.LogError("[MAUWorld][CacheGameObject] GameObject not found!");
            }
        }
    }


    public void ClearGameObjectsCache()
    {
        m_vGameObjectsCacheDictionary.Clear();
    }

    /// <summary>
    /// Clears script engine state, the item selection, all incident collections, player control
    /// choices and item hotspots; the GameObject cache, conversations and entry points are left as
    /// they are.
    /// </summary>
    public void ResetAll()
    {
        // Reset script engine state machine
        MAUScriptEngine.Instance.Reset();

        // Items
        m_vUsingItems.Clear();

        // Incidents
        m_vPendingIncidentsPrepareDictionary.Clear();
        m_vPendingIncidentsRemovedPrepare.Clear();
        m_vIncidentsDictionary.Clear();

        // Player
        m_iNextScenePlayerControl = -1;
        CurrentPlayerControl = -1;

        MAUHotspotManager.Instance.ItemsHotspotsDictionary.Clear();
    }

    public void DebugLogHotspots()
    {
    }

    /// <summary>
    /// Debug builds only. Lists each incident as 'Key:&lt;key&gt;|Current status:&lt;status&gt;' on
    /// its own line; when asked, also writes the text to Incidents.txt under Application.dataPath,
    /// logging any I/O error instead of throwing.
    /// </summary>
    public void DebugLogIncidents(bool _bSaveToFile=false)
    {
        if(!Debug.isDebugBuild){
            return;
        }
        string strResult = " -------- [MAU] INCIDENTs ---------\n";
        foreach (string s in m_vIncidentsDictionary.Keys)
        {
            strResult = strResult + "Key:" + s + "|Current status:" + m_vIncidentsDictionary[s].CurrentStatus + "\n";
        }
        if (_bSaveToFile)
        {
            try
            {
                StreamWriter sw = new StreamWriter(Application.dataPath + "\\Incidents.txt");
                if (sw!=null)
                {
                    sw.Write(strResult);
                }
                sw.Dispose();
            }
            catch (Exception ex)
            {
                Debug.LogError("[MAUWorld][DebugLogIncidents] Error " + ex.Message);
            }
        }
        Debug.Log(strResult);
    }

    public void DebugGameObjects()
    {
    }

    /// <summary>
    /// Dictionary.Add throws if the animator is already registered. The list names viewports during
    /// which ShowVeil leaves the animator running; null means it is always paused.
    /// </summary>
    public void RegisterPausableAnimation(Animator animator, List<MAUViewport3D> dontPauseWhenOpenViewport)
    {
        if (animator != null)
        {
            pausableAnimations.Add(animator, dontPauseWhenOpenViewport);
        }
    }
    public void UnregisterPausableAnimation(Animator animator)
    {
        if (animator != null)
        {
            pausableAnimations.Remove(animator);
        }
    }

    Dictionary<Animator, List<MAUViewport3D>> pausableAnimations = new Dictionary<Animator, List<MAUViewport3D>>();
    List<ParticleSystem> pausableParticleSystem = new List<ParticleSystem>();
    /// <summary>
    /// The list allows duplicates, and Remove takes out one occurrence.
    /// </summary>
    public void RegisterPausableParticleSystem(ParticleSystem particleSystem)
    {
        if (particleSystem != null)
        {
            pausableParticleSystem.Add(particleSystem);
        }
    }
    public void UnregisterPausableParticleSystem(ParticleSystem particleSystem)
    {
        if (particleSystem != null)
        {
            pausableParticleSystem.Remove(particleSystem);
        }
    }
    /// <summary>
    /// Builds a new GameObject named after the video with a video viewport and controller; if
    /// loading fails the object is destroyed and null is returned, otherwise the controller is
    /// initialized before the viewport opens.
    /// </summary>
    public MAUViewportVideo ShowVideoFullScreenFromMAUSL(string sVideo, string getRowsFromHotspot = "", string getEventsFrom = "", string getAudioFromHotspot = "")
    {
        GameObject go = new GameObject(sVideo);
        MAUViewportVideo vp = go.AddComponent<MAUViewportVideo>();
        vp.hotspotName = getAudioFromHotspot;
        MAUVideoController video = go.AddComponent<MAUVideoController>();
        if (!vp.LoadVideoFullScreenVideo(sVideo))
        {
            Destroy(go);
            return null;
        }
        video.Initialize(vp, getRowsFromHotspot, getEventsFrom);
        MAUViewportManager.Instance.OpenViewport(vp, false, false);
        
        
        return vp;
    }

    #endregion

    /// <summary>
    /// Evita el uso de este método. Sólo debe usarse si no queda otro remedio.
    /// En intro.mau y en ending
    /// </summary>
    public void RemoveAllIncidents()
    {
        Debug.Log("[MAUWorld][RemoveAllIncidents] Borrando todas las incidencias existentes");
        m_vPendingIncidentsPrepareDictionary.Clear();
        m_vPendingIncidentsRemovedPrepare.Clear();
        m_vIncidentsDictionary = new Dictionary<string, MAUIIncident>();
    }
    bool m_showSemaphore = false;
    bool previousGreenState = true;
    /// <summary>
    /// Touch mode only: sends OnTouchUp on the first LateUpdate in which the touch count drops to
    /// zero after being positive.
    /// </summary>
    private void UpdateTouchState()
    {
        if (MAUWorld.Instance.InputMode != MAUInputMode.Touch)
            return;

        if (lastTouchingScreen && Input.touchCount == 0)
        {
            MAUMessaging.Send(GameEvent.OnTouchUp, null);
        }
        

        lastTouchingScreen = Input.touchCount > 0;
    }
    #endregion
    #region Test


    /// <summary>
    /// Seconds between releases that still count as a double click in Update.
    /// </summary>
    public float timeToDetectDoubleClick = 0.2f;
	private bool lastTouchingScreen=false;

	#endregion
	#endregion
}
