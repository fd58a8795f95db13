/*
 * A singleton component that plays queued script rows one at a time as speech balloons and runs
 * branching conversations built from numbered levels of rows. Callers queue rows and start
 * playback. GoToNextDialogRow takes each row off the queue, skips any whose phrase ID is marked,
 * and hands the rest to PlayDialogRow, which runs the row's script and then shows a GOD, INFO or
 * character balloon through ShowBalloon. Update moves to the next row when the phrase countdown
 * runs out, and a click does the same once a short guard time has passed. PlayConversation groups
 * conversation rows by level and opens the conversation viewports once the current viewport has
 * closed. Each time the queue empties during a conversation, the code either shows the player's
 * options for the level or moves to the next level, and chosen options queue their reply rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MAUDialogManager : MonoBehaviour {

    private static MAUDialogManager instance = null;
    /// <summary>
    /// Guard time in seconds after a row starts, during which a click cannot skip it. PlayDialogRow
    /// resets the countdown to this value and Update lowers it.
    /// </summary>
    private const float SECURE_SKIP_DIALOG_TIME = 0.25f;

    public delegate void OnCurrentRowEndsType();

    /// <summary>
    /// While this is positive, Update lowers it and returns early, so the phrase timer, the video
    /// wait and listener cleanup all pause. -1 means no wait, and OnClick sets it to 0 to cancel a
    /// wait.
    /// </summary>
    private float m_fWaitSeconds = -1f;
    /// <summary>
    /// Set by WaitForCurrentVideo. Update holds only while the current viewport is a
    /// MAUViewportVideo whose state is not yet End, and clears the flag when it reaches End.
    /// </summary>
    private bool waitForCurrentVideo;
    private bool m_bShowDialog;
    private MAUScriptRow m_CurrentDialogRow;
    /// <summary>
    /// Phrase countdown in seconds; Update advances when it reaches 0 or less. Balloon rows set it
    /// to float.MaxValue so they wait for a click, MAUSL rows set it to 0 so the next Update
    /// advances, and Paused sets it to -1.
    /// </summary>
    private float m_fCurrentPhraseTime;
    /// <summary>
    /// Phrase IDs to drop. It is checked both when a row is dequeued and again after the row's
    /// script has run. It is cleared when the queue runs out.
    /// </summary>
    private List<int> m_vSkipPhrase = new List<int>();
    private Queue<MAUScriptRow> m_vDialogsQueue = new Queue<MAUScriptRow>();
    /// <summary>
    /// Rows added through AddRowToDialogInCurrentPosition. At the next advance they move ahead of
    /// everything still in m_vDialogsQueue and keep their own order.
    /// </summary>
    private Queue<MAUScriptRow> m_vDialogsQueueToInsert = new Queue<MAUScriptRow>();
    private float m_fSecureSkipDialogTime = SECURE_SKIP_DIALOG_TIME;
    //---------------------------------------------------------------------
    private bool m_bShowConversation;
    /// <summary>
    /// One conversation level: every row whose SubHotspot is "lv&lt;n&gt;", in script order.
    /// strScriptCode is that sub-hotspot's script, run before the level is used. conv and key are
    /// the arguments passed to ExecuteInternalScript for it.
    /// </summary>
    public struct ConversationLevel
    {
        public List<MAUScriptRow> vRows;
        public string strScriptCode;
        public string conv;
        public string key;
    }

    /// <summary>
    /// Starts at 0. GoToNextConversationLevel adds one before looking the level up, so with no
    /// override the first level played is 1.
    /// </summary>
    private int m_iCurrentConversationLevel;
    private int m_iPreviousConversationLevel = -1;
    /// <summary>
    /// Override for the next level. -1 means none, so the level number goes up by one. -2 stops
    /// GoToNextConversationLevel from doing anything.
    /// </summary>
    private int m_iNextConversationLevel = -1;
    private Dictionary<int, ConversationLevel> m_vConversationLevelsDictionary = new Dictionary<int, ConversationLevel>();
    private MAUConversationController m_ConversationController;
    private MAUSetConversation m_ConversationSettings;
    private bool m_bEnableGoBack = false;
    private bool m_bEnableExit = true;
    /// <summary>
    /// Option numbers hidden for the level being built. RemoveConversationOption fills it. It is
    /// cleared before each run of a level script, so the script rebuilds it each time.
    /// </summary>
    private List<int> m_vSkipConvOptions = new List<int>();
    /// <summary>
    /// PLAYER rows collected for the current level. While the list is not empty, an empty dialog
    /// queue shows them as options instead of moving to another level. The list is cleared once the
    /// options are shown.
    /// </summary>
    private List<MAUScriptRow> m_vConversationCurrentLevelStrOptions = new List<MAUScriptRow>();
    /// <summary>
    /// Records which options were chosen in this conversation. CheckTickEnabled reads it to decide
    /// which options get a tick.
    /// </summary>
    private MAUIncidentConversation m_CurrentConversationIncident;
    public List<MAUScriptRow> currentConversationOnOpenRows = new List<MAUScriptRow>();

    private BallonPeakPosition fixedPeak = BallonPeakPosition.NoPeak;

    public bool Paused;

    private bool queueFlushed = false;

    private Vector2? fixedPosition;
    /// <summary>
    /// The getter can only be read once per value: it returns the stored position and clears it, so
    /// a value set here applies only to the next balloon that reads it.
    /// </summary>
    public Vector2? FixedPosition
    {
        get
        {
            if (fixedPosition != null)
            {
                Vector2 pos = new Vector2(fixedPosition.Value.x, fixedPosition.Value.y);
                fixedPosition = null;
                return pos;
            }
            else
            {
                return null;
            }
        }

        set
        {
            fixedPosition = value;
        }
    }

    private float fixedWidth;
    /// <summary>
    /// The getter can only be read once per value: it returns the stored width and resets it to 0,
    /// the same value SetDialogFixedPositionAndWidth uses by default.
    /// </summary>
    public float FixedWidth
    {
        get
        {
            float _fixedWidth = fixedWidth;
            fixedWidth = 0;
            return _fixedWidth;
        }

        set
        {
            fixedWidth = value;
        }
    }

    /// <summary>
    /// The getter can only be read once per value: it returns the stored peak and resets it to
    /// NoPeak. PlayDialogRow reads it for every row, even when conversation settings then override
    /// the peak.
    /// </summary>
    public BallonPeakPosition FixedPeak
    {
        get
        {
            BallonPeakPosition _fixedPeak = fixedPeak;
            fixedPeak = BallonPeakPosition.NoPeak;
            return _fixedPeak;
        }

        set
        {
            fixedPeak = value;
        }
    }

    /// <summary>
    /// Set inside OnViewportCloseAnimationEnds. The listener is removed in the next Update that
    /// gets past the wait and video checks, not inside the handler itself.
    /// </summary>
    private bool removeViewportCloseAnimationEndsListener = false;
    /// <summary>
    /// Called at the start of the next GoToNextDialogRow and then cleared, so it runs at most once
    /// per assignment.
    /// </summary>
    public OnCurrentRowEndsType OnCurrentRowEnds;

    /// <summary>
    /// True while any of the three dialog canvases is still building its balloon. OnClick refuses
    /// to skip during that time.
    /// </summary>
    public bool BuildingBalloon
    {
        get
        {
            return (MAUWorld.Instance.UIController.defaultDialogCanvas.BuildingBalloon ||
                    MAUWorld.Instance.UIController.godDialogCanvas.BuildingBalloon ||
                    MAUWorld.Instance.UIController.infoDialogCanvas.BuildingBalloon);
        }
    }

    //-------------------------------------------------------------------------------

    public static bool isLoaded
    {
        get { return instance != null; }
    }

    public static MAUDialogManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Returns the live list, so changes made by callers affect which rows are skipped.
    /// </summary>
    public List<int> SkipPhraseList
    {
        get
        {
            return m_vSkipPhrase;
        }
    }

    public Dictionary<int, ConversationLevel> ConversationLevelsDictionary
    {
        get
        {
            return m_vConversationLevelsDictionary;
        }
    }

    public MAUSetConversation ConversationSettings
    {
        get
        {
            return m_ConversationSettings;
        }
    }

    public string CurrentConversationName
    {
        get;
        set;
    }

    public bool IsWorking
    {
        get
        {
            return (m_bShowConversation || m_bShowDialog);
        }
    }

    public bool IsShowingDialog
    {
        get
        {
            return m_bShowDialog;
        }

        set
        {
            m_bShowDialog = value;
        }
    }

    public bool IsShowingConversation
    {
        get
        {
            return m_bShowConversation;
        }

        set
        {
            m_bShowConversation = value;
        }
    }

    public bool IsConversationGoBackEnabled
    {
        get
        {
            return m_bEnableGoBack;
        }
    }

    public bool IsConversationExitEnabled
    {
        get
        {
            return m_bEnableExit;
        }
    }

    public int CurrentConversationLevel
    {
        get
        {
            return m_iCurrentConversationLevel;
        }
    }

    public int PreviousConversationLevel
    {
        get
        {
            return m_iPreviousConversationLevel;
        }
    }

    public MAUScriptRow CurrentDialogRow
    {
        get
        {
            return m_CurrentDialogRow;
        }
    }

    /// <summary>
    /// Counts only the main queue. Rows waiting to be inserted are not included until the next
    /// advance moves them in.
    /// </summary>
    public int DialogRowsCount
    {
        get
        {
            return m_vDialogsQueue.Count;
        }
    }


    //-------------------------------------------------------------------------------
    private void Awake()
    {
        // Only the first instance becomes the singleton and survives scene loads. The listeners
        // below are added for every instance.
        if (instance == null) 
        {
            instance = this;
            DontDestroyOnLoad(this);
        }

        //Click event
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputModeChange);
        // Registered at High priority. OnInputModeChange later swaps this between the Click and
        // GamepadButtonPressed events, so only one of them drives OnClick at a time.
        MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.High);
    }

    private void Start() 
    {
    }

    private void OnDestroy()
    {
        // Both registrations are removed because which one is active depends on the last input
        // mode.
        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnClick);
    }

    /// <summary>
    /// Returns true only when the click advanced the dialog. In gamepad mode, only the Accept
    /// button counts, and video rows ignore clicks.
    /// </summary>
    bool OnClick(GameEvent gameEvent, params object[] param)
    {
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad && param != null && param.Length > 0)
        {
            MAUGamePadButton button = (MAUGamePadButton)param[0];
            if (button != MAUGamePadButton.Accept)
            {
                return false;
            }
        }

        if (m_CurrentDialogRow != null && m_CurrentDialogRow.Screen == "Video")
        {
            return false;
        }
        
        // The skip needs a dialog on screen, the guard time used up and no balloon being built.
        // For example, a click 0.1 s into a row still has 0.15 s of guard left and is ignored.
        if (m_bShowDialog && m_fSecureSkipDialogTime <= 0 && !BuildingBalloon) 
        {
            MAUMessaging.Send(GameEvent.DialogSkipped, m_CurrentDialogRow, m_vDialogsQueue);

            // GOD and INFO rows have no voice, so only other characters get SkipVoice.
            if (m_CurrentDialogRow != null && m_CurrentDialogRow.Character.ToUpper().CompareTo("GOD") != 0 && m_CurrentDialogRow.Character.ToUpper().CompareTo("INFO") != 0)
            {
                MAUWorld.Instance.SoundController.SkipVoice(m_CurrentDialogRow.Character);
            }
            // Clearing the wait means the next row's timer starts counting on the following
            // Update.
            m_fWaitSeconds = 0;
            GoToNextDialogRow();
            return true;
        }
        return false;
    }

    //-------------------------------------------------------------------------------
    private void Update() 
    {
        // The guard time always counts down, even during a Wait or while paused.
        if (m_fSecureSkipDialogTime > 0)
        {
            m_fSecureSkipDialogTime -= Time.deltaTime;
        }

        if (m_fWaitSeconds > 0)
        {
            m_fWaitSeconds -= Time.deltaTime;
            return;
        }

        // If the current viewport is not a video, the flag stays set but does not block anything.
        if (waitForCurrentVideo && MAUViewportManager.Instance.CurrentViewport is MAUViewportVideo)
        {
            if ((MAUViewportManager.Instance.CurrentViewport as MAUViewportVideo).VideoState == VideoState.End)
            {
                waitForCurrentVideo = false;
            }
            else
            {
                return;
            }
        }

        // The phrase timer does not run while paused or when no script row is current, for example
        // after PlayGeneralRow.
        if (m_bShowDialog && !Paused && m_CurrentDialogRow != null)
        {
            m_fCurrentPhraseTime -= Time.deltaTime;
            if (m_fCurrentPhraseTime <= 0.0f) 
            {
                GoToNextDialogRow();
            }
        }

        // Deferred removal of the listener flagged by OnViewportCloseAnimationEnds.
        if (removeViewportCloseAnimationEndsListener)
        {
            MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationEnds, OnViewportCloseAnimationEnds);
            removeViewportCloseAnimationEndsListener = false;
        }
    }

    public void Wait(float _fSeconds) 
    {
        m_fWaitSeconds = _fSeconds;
    }

    public void WaitForCurrentVideo()
    {
        waitForCurrentVideo = true;
    }

    /// <summary>
    /// Duplicate IDs may be added. The list is only checked with Contains, so duplicates have no
    /// further effect.
    /// </summary>
    public void SkipPhrase(int[] _vPhrasesID) 
    {
        for (int i = 0; i < _vPhrasesID.Length; ++i) 
        {
            m_vSkipPhrase.Add(_vPhrasesID[i]);
        }
    }

    public void SkipPhrase(int _iPhraseID)
    {
        int[] phrasesID = { _iPhraseID };
        SkipPhrase(phrasesID);
    }

    /// <summary>
    /// Marks every queued row and the current row for skipping, except the IDs given. Example:
    /// current row 3 and queue 4, 5, 6 with KeepPhrase(5) adds 4, 6 and 3. m_CurrentDialogRow must
    /// not be null, and rows waiting in the insert queue are not looked at.
    /// </summary>
    public void KeepPhrase(params int[] keepPhrases)
    {
        List<int> keepList = new List<int>(keepPhrases);

        foreach (MAUScriptRow row in m_vDialogsQueue)
        {
            if (!keepList.Contains(row.PharseID))
            {
                m_vSkipPhrase.Add(row.PharseID);
            }
        }
        if (!keepList.Contains(m_CurrentDialogRow.PharseID))
        {
            m_vSkipPhrase.Add(m_CurrentDialogRow.PharseID);
        }
    }

    public void ClearSkipPhraseList()
    {
        m_vSkipPhrase.Clear();
    }

    public void ForceSkipAll()
    {
        // Works only outside conversations. Each queued row's script runs without a balloon, and
        // pending delayed code is forced before each one. Internal scripts are not run here.
        if (!m_bShowConversation)
        {

            while (m_vDialogsQueue.Count > 0)
            {
                MAUScriptEngine.Instance.ForceExecuteDelayedCode();
                MAUScriptRow row = m_vDialogsQueue.Dequeue();
                if (row != null)
                {
                    MAUScriptEngine.Instance.ExecuteScript(row.ScriptCode);
                }
            }
            // The queue is already empty, so StopDialog ends the dialog through
            // GoToNextDialogRow's end branch.
            StopDialog();
        }
    }

    public void SetDialogFixedPositionAndWidth(Vector2 _vectorPos, float width = 0, BallonPeakPosition peak = BallonPeakPosition.NoPeak) 
    {
        this.FixedPosition = _vectorPos;
        this.FixedWidth = width;
        this.FixedPeak = peak;
    }

    public void AddRowToDialog(MAUScriptRow _row) 
    {
        m_vDialogsQueue.Enqueue(_row);
    }

    /// <summary>
    /// Example: with queue A, B, inserting X then Y gives the order X, Y, A, B at the next advance.
    /// </summary>
    public void AddRowToDialogInCurrentPosition(MAUScriptRow _row)
    {
        m_vDialogsQueueToInsert.Enqueue(_row);
    }

    private void EnqueuePendingRows()
    {
        // The queue is rebuilt rather than having rows put at its front, because Queue only
        // supports adding at the back.
        Queue<MAUScriptRow> previousDialogs = m_vDialogsQueue;
        m_vDialogsQueue = new Queue<MAUScriptRow>();

        while (m_vDialogsQueueToInsert.Count > 0)
        {
            m_vDialogsQueue.Enqueue(m_vDialogsQueueToInsert.Dequeue());
        }

        while (previousDialogs.Count > 0)
        {
            m_vDialogsQueue.Enqueue(previousDialogs.Dequeue());
        }
    }

    /// <summary>
    /// Set to play the first dialogue row
    /// </summary>
    public void PlayDialog()
    {
        if (m_vDialogsQueue.Count > 0 && !Paused)
        {
            MAUMessaging.Send(GameEvent.DialogStarts);
            GoToNextDialogRow();
        }
    }

    /// <summary>
    /// Only GOD is exempt from SkipVoice here, unlike in OnClick. Only the main queue is cleared,
    /// so rows waiting to be inserted still play when GoToNextDialogRow moves them in.
    /// </summary>
    public void StopDialog()
    {
        if (m_CurrentDialogRow != null && m_CurrentDialogRow.Character.ToUpper().CompareTo("GOD") != 0)
        {
            MAUWorld.Instance.SoundController.SkipVoice(m_CurrentDialogRow.Character);
        }
        m_vDialogsQueue.Clear();
        GoToNextDialogRow();
    }

    /// <summary>
    /// Acts only when the current row's Key starts with "Video_". It skips just that row and keeps
    /// the rest of the queue.
    /// </summary>
    public void SkipVideoPhrases()
    {
        if (m_CurrentDialogRow != null && m_CurrentDialogRow.Key.StartsWith("Video_"))
        {
            if (m_CurrentDialogRow.Character.ToUpper().CompareTo("GOD") != 0)
            {
                MAUWorld.Instance.SoundController.SkipVoice(m_CurrentDialogRow.Character);
            }
            GoToNextDialogRow();
        }
    }

    /// <summary>
    /// queueFlushed tells PlayDialogRow that a script called this while a row was starting, so that
    /// row is dropped instead of shown.
    /// </summary>
    public void FlushQueue()
    {
        m_vDialogsQueue.Clear();
        m_vSkipPhrase.Clear();
        queueFlushed = true;
    }

    /// <summary>
    /// Returns true when a row was started, including MAUSL rows, and false when paused or when the
    /// queue has run out. A skipped row recurses once per row, so a long run of skipped IDs means
    /// deep recursion.
    /// </summary>
    public bool GoToNextDialogRow() 
    {
        //Method to do something after a dialog row ends
        if (OnCurrentRowEnds != null)
        {
            OnCurrentRowEnds();
            OnCurrentRowEnds = null;
        }

        // While paused, the queue and current row are kept and only the balloons are hidden.
        // PlayDialog or a later advance resumes from the next row.
        if (Paused)
        {
            MAUWorld.Instance.UIController.defaultDialogCanvas.Hide();
            MAUWorld.Instance.UIController.godDialogCanvas.Hide();
            MAUWorld.Instance.UIController.infoDialogCanvas.Hide();
            m_fCurrentPhraseTime = -1;
            return false;
        }

        if (m_vDialogsQueueToInsert.Count > 0)
        {
            EnqueuePendingRows();
        }

        if (m_vDialogsQueue.Count > 0) 
        {
            MAUScriptRow row = m_vDialogsQueue.Dequeue();
            // Hotspots stay hidden while rows play and are shown again in the end branch below.
            if (MAUViewportManager.Instance.CurrentViewport != null)
            {
                MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Hide();
            }
            if (m_vSkipPhrase.Contains(row.PharseID))
            {
                return GoToNextDialogRow();
            }
            else
            {
                return PlayDialogRow(row);
            }
        }
        else 
        {
            m_bShowDialog = false;
            m_fCurrentPhraseTime = 0;
            m_CurrentDialogRow = null;
            queueFlushed = false;
            
            MAUWorld.Instance.UIController.defaultDialogCanvas.Hide();
            MAUWorld.Instance.UIController.godDialogCanvas.Hide();
            MAUWorld.Instance.UIController.infoDialogCanvas.Hide();

            ClearSkipPhraseList();
            // Inside a conversation, the options still pending from PlayConversationLevel are
            // shown. If there are none, the next level is played, which is either the level set by
            // a script or the current one plus one.
            if (m_bShowConversation) 
            {
                if (m_vConversationCurrentLevelStrOptions.Count > 0)
                {
                    ShowConversationCurrentLevelOptions();
                }
                else
                {
                    GoToNextConversationLevel();
                }
            }
            // Hotspots come back only while a viewport exists and the inventory is not showing
            // items.
            if (MAUViewportManager.Instance.CurrentViewport != null && !MAUInventoryManager.Instance.UseWindowController.ShowingItems)
            {
                MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show(MAUViewportManager.Instance.CurrentViewport as MAUViewport3D);
            }
            MAUMessaging.Send(GameEvent.DialogEnds);
            MAUGC.Collect();
            return false;
        }
    }

   
    
    /// <summary>
    /// Sets the guard time, runs the row's script and then shows the balloon. The script runs
    /// first, so it can change timing, flush the queue or skip this very row before anything is
    /// shown.
    /// </summary>
    private bool PlayDialogRow(MAUScriptRow _row) 
    {
        m_CurrentDialogRow = _row;
        MAUMessaging.Send(GameEvent.PlayDialogRow, m_CurrentDialogRow);
        m_fSecureSkipDialogTime = SECURE_SKIP_DIALOG_TIME;
        
        // INFO rows do not run their ScriptCode. ShowBalloon reads it instead as layout text.
        if (_row.Character != "INFO")
        {
            // Compatibilidad script-código interno.
            bool scriptEvalued = MAUScriptEngine.Instance.ExecuteScript(_row.ScriptCode, this);
            // The internal script is keyed by Screen, or by Hotspot when Screen is "Conv".
            bool internalEvalued = MAUScriptEngine.Instance.ExecuteInternalScript(_row.Screen != "Conv" ? _row.Screen : _row.Hotspot, _row.Key);
            if (scriptEvalued && internalEvalued)
            {
                Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
            }
        }

        // A FlushQueue call made by the script above drops this row and ends or continues
        // playback.
        if (queueFlushed)
        {
            queueFlushed = false;
            return GoToNextDialogRow();
        }

        // The script may have added this row's own ID to the skip list.
        if (m_vSkipPhrase.Contains(_row.PharseID))
        {
            return GoToNextDialogRow();
        }

        // if this is an action row that only manages code, go to next row
        if (_row.Character.ToUpper().CompareTo("MAUSL") == 0)
        {
            Debug.Log("[MAUDialogManager][PlayDialogRow] Executing just MAUSL code");
            m_fCurrentPhraseTime = 0.0f;
            m_bShowDialog = true;
			return true;
        }

        BallonPeakPosition peak = FixedPeak;
        float peakOffset = 0.2f;
        // Conversation settings override the peak and offset when a setup's
        // m_CharacterNameInScript equals the uppercased character, so only names stored in
        // uppercase can match.
        if (m_ConversationSettings != null)
        {
            MAUSetConversation.MAUConversationCharacterSetup conversationCharacter = null;
            foreach (MAUSetConversation.MAUConversationCharacterSetup characterSetup in m_ConversationSettings.m_CharactersSetup)
            {
                if (characterSetup.m_CharacterNameInScript == _row.Character.ToUpper())
                {
                    conversationCharacter = characterSetup;
                    break;
                }
            }

            if (conversationCharacter != null)
            {
                peak = conversationCharacter.balloonPeakPosition;
                peakOffset = conversationCharacter.balloonPeakOffsetPercent;
            }
        }

        ShowBalloon(m_CurrentDialogRow.Character, m_CurrentDialogRow.GetTranslatedText(), peak, peakOffset);

        // During a conversation, the viewports of the speaking character are shown for the row.
        if (m_bShowConversation) 
        {
            MAUViewportManager.Instance.ShowConversationViewports(_row.Character.ToUpper());
        }
        return true;
    }

    /// <summary>
    /// Shows a general string uppercased without queueing it or changing the current row. For
    /// ordinary characters, the voice played is the one of whatever row is current.
    /// </summary>
    public void PlayGeneralRow(string key, BallonPeakPosition peak = BallonPeakPosition.NoPeak)
    {
        MAUScriptGeneralString row = MAUWorld.Instance.Script.GetGeneralString(key);
        ShowBalloon(row.Character, row.GetTranslatedText().ToUpper(), peak);
    }

    public void PlayGeneralRow(MAUScriptGeneralString row, BallonPeakPosition peak = BallonPeakPosition.NoPeak)
    {
        ShowBalloon(row.Character, row.GetTranslatedText().ToUpper(), peak);
    }

    /// <summary>
    /// Shows a row without running its scripts, sending PlayDialogRow or resetting the guard time.
    /// The integer peak is cast straight to BallonPeakPosition and no voice is played.
    /// </summary>
    public MAUDialogCanvas PlayVideoRow(MAUScriptRow _row, int peak)
    {
        m_CurrentDialogRow = _row;

        return ShowBalloon(m_CurrentDialogRow.Character, m_CurrentDialogRow.GetTranslatedText(), (BallonPeakPosition)peak, playVoice:false);
        
    }

    /// <summary>
    /// Sets IsShowingDialog, hides the other canvases and shows one of three balloons. GOD uses the
    /// god canvas with no peak, INFO uses the info canvas, and every other name uses the default
    /// canvas with voice. Name matching ignores case.
    /// </summary>
    private MAUDialogCanvas ShowBalloon(string character, string text, BallonPeakPosition peak, 
                                        float offsetPercent = 0.2f, bool playVoice = true, MAUDialogCanvasInfo.InfoType infoType = MAUDialogCanvasInfo.InfoType.NORMAL)
    {
        m_bShowDialog = true;
        if (Debug.isDebugBuild)
        {
            Debug.Log("[MAUDialogManager][PlayDialogRow]" + character + " - " + text);
        }
        if (character.ToUpper().CompareTo("GOD") == 0)
        {
            // GOD balloons never time out, and they use the one-shot fixed position and width but
            // not the given peak.
            SetDialogRowTime(float.MaxValue);

            MAUWorld.Instance.UIController.defaultDialogCanvas.Hide();
            MAUWorld.Instance.UIController.infoDialogCanvas.Hide();
            MAUWorld.Instance.UIController.godDialogCanvas.Show(text, FixedPosition, FixedWidth, BallonPeakPosition.NoPeak, 0.2f);

            return MAUWorld.Instance.UIController.godDialogCanvas;
        }
        else if (character.ToUpper().CompareTo("INFO") == 0)
        {
            // YES_NO boxes clear IsShowingDialog, so neither clicks nor the timer move past them.
            if (infoType == MAUDialogCanvasInfo.InfoType.YES_NO)
            {
                m_bShowDialog = false;
            }

            SetDialogRowTime(float.MaxValue);


            MAUWorld.Instance.UIController.defaultDialogCanvas.Hide();
            MAUWorld.Instance.UIController.godDialogCanvas.Hide();
            Vector2? infoPos = null;
            bool center = false;
            // The current row's ScriptCode, with newlines removed, is read as "center|x|y". For
            // example, "true|120|40" centres the box and places it at (120, 40). Two fields set
            // only center, and bool.Parse or int.Parse throw on text in another form. This branch
            // leaves the one-shot fixed values unread.
            if (m_CurrentDialogRow != null &&
                m_CurrentDialogRow.ScriptCode != null &&
                m_CurrentDialogRow.ScriptCode.Replace("\n", string.Empty) != string.Empty)
            {
                string[] infoArray = m_CurrentDialogRow.ScriptCode.Replace("\n", string.Empty).Split('|');
                if (infoArray.Length > 0)
                {
                    center = bool.Parse(infoArray[0]);
                }

                if (infoArray.Length == 3)
                {
                    infoPos = new Vector2(int.Parse(infoArray[1]), int.Parse(infoArray[2]));
                }
            }

            MAUWorld.Instance.UIController.infoDialogCanvas.Show(text, infoType, null, null, infoPos, center);
            return MAUWorld.Instance.UIController.infoDialogCanvas;
        }
        else
        {
            // The timer is only reset when it has run out. A positive value, such as one set
            // through SetDialogRowTime by the row's own script, is kept.
            if (m_fCurrentPhraseTime <= 0)
            {
                SetDialogRowTime(float.MaxValue);
            }
            MAUWorld.Instance.UIController.godDialogCanvas.Hide();
            MAUWorld.Instance.UIController.infoDialogCanvas.Hide();
            // Outside conversations, a MAUViewportDialogPeaksNoConv on the viewport can set the
            // peak and offset for the character it names, compared without case.
            if (!Instance.IsShowingConversation && MAUViewportManager.Instance.CurrentViewport != null && MAUViewportManager.Instance.CurrentViewport != null)
            {
                MAUViewportDialogPeaksNoConv peaksNoConv = MAUViewportManager.Instance.CurrentViewport.UnityGameObject.GetComponent<MAUViewportDialogPeaksNoConv>();

                if (peaksNoConv != null && character.ToUpper() == peaksNoConv.m_CharacterNameInScript.ToUpper())
                {
                    peak = peaksNoConv.balloonPeakPosition;
                    offsetPercent = peaksNoConv.balloonPeakOffsetPercent;
                }

            }
            MAUWorld.Instance.UIController.defaultDialogCanvas.Show(text, FixedPosition, FixedWidth, peak, offsetPercent);
            if (playVoice)
            {
                // The voice comes from m_CurrentDialogRow, not from the character argument.
                MAUWorld.Instance.SoundController.PlayVoice(m_CurrentDialogRow);
            }
            return MAUWorld.Instance.UIController.defaultDialogCanvas;
        }
    }

    /// <summary>
    /// Plays no voice. The layout still comes from the current row's ScriptCode when one is set.
    /// </summary>
    public void ShowBalloonInfo(string text, MAUDialogCanvasInfo.InfoType infoType = MAUDialogCanvasInfo.InfoType.NORMAL)
    {
        ShowBalloon("INFO", text, BallonPeakPosition.NoPeak, playVoice: false, infoType: infoType);
    }

    /// <summary>
    /// Uses its own gamepad canvas. It leaves IsShowingDialog and the other canvases as they are
    /// and only sets the timer.
    /// </summary>
    public void ShowBalloonInfoGamepad(string text)
    {
        SetDialogRowTime(float.MaxValue);
        MAUWorld.Instance.UIController.infoGamepadDialogCanvas.Show(text, MAUDialogCanvasInfo.InfoType.NORMAL, null, null, null, false);
    }

    private void CalcDialogRowTime()
    {
        if (m_bShowConversation)
        {
            m_fCurrentPhraseTime = 5000f;
        }
        else
        {
            m_fCurrentPhraseTime = 5000f;
        }
    }

    public void SetDialogRowTime(float time)
    {
        m_fCurrentPhraseTime = time;
    }


    public MAUScriptRow GetCurrentRow()
    {
        return m_CurrentDialogRow;
    }


    /// <summary>
    /// Prepares a conversation. It fetches or creates the incident named after the id, runs the
    /// hotspot's script and its OnOpen script, queues "onopen" rows and groups "lv&lt;n&gt;" rows
    /// by level. Then it waits for the current viewport to close before opening the conversation
    /// viewports.
    /// </summary>
    public void PlayConversation(string _strConvId, MAUSetConversation _settings)
    {
        if (Debug.isDebugBuild)
        {
            Debug.Log("[MAUDialogManager] Play conversation (" + m_vDialogsQueue.Count + " rows). Skip " + m_vSkipPhrase.Count.ToString() + " rows");
        }
        m_bEnableGoBack = false;
        m_bEnableExit = true;

        // The incident is named after the conversation id, so choices recorded in an earlier run
        // of the same conversation still tick options.
        if (!MAUWorld.Instance.HasIncident(_strConvId + "_Conversation"))
        {
            m_CurrentConversationIncident = new MAUIncidentConversation(_strConvId + "_Conversation", new List<string>());
        }
        else
        {
            m_CurrentConversationIncident = MAUWorld.Instance.GetIncident(_strConvId + "_Conversation") as MAUIncidentConversation;
        }
        m_CurrentConversationIncident.OnConversationOpen();

        MAUScriptHotspot hotspot = MAUWorld.Instance.Script.Conversations.GetHotspot(_strConvId);
        
        if (hotspot != null)
        {
            // The settings are kept only when the conversation is found in the script.
            m_ConversationSettings = _settings;

            // Compatibilidad script-código interno.
            bool scriptEvalued = MAUScriptEngine.Instance.ExecuteScript(hotspot.ScriptCode, this);
            bool internalEvalued = MAUScriptEngine.Instance.ExecuteInternalScript(hotspot.Name, "Conv_" + hotspot.Name);
            if (scriptEvalued && internalEvalued)
            {
                Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
            }

            MAUScriptSubHotspot subHot = hotspot.GetSubHotspot("OnOpen");
            if (subHot != null)
            {
                // Compatibilidad script-código interno.
                scriptEvalued = MAUScriptEngine.Instance.ExecuteScript(subHot.ScriptCode);
                internalEvalued = MAUScriptEngine.Instance.ExecuteInternalScript(subHot.Hotspot.Name, "Conv_" + hotspot.Name + "_" + subHot.Name);
                if (scriptEvalued && internalEvalued)
                {
                    Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
                }
            }

            MAUScriptRow[] rows = MAUWorld.Instance.Script.Conversations.GetRowsFromHotspot(hotspot.Name);
            currentConversationOnOpenRows.Clear();
            foreach (MAUScriptRow row in rows)
            {
                if (row.SubHotspot.ToLower().StartsWith("onopen"))
                {
                    AddRowToDialog(row);
                    currentConversationOnOpenRows.Add(row); //used for actions that requires specify what type of closureMode use
                }
                else if (row.SubHotspot.ToLower().StartsWith("lv"))
                {
                    // The level is the number after the first two characters, so "lv3" and "LV12"
                    // give 3 and 12. int.Parse throws on anything else. The dictionary is not
                    // cleared here, so it relies on StopConversation having emptied it, or rows
                    // are added to existing levels.
                    int level = int.Parse(row.SubHotspot.Substring(2));
                    if (!m_vConversationLevelsDictionary.ContainsKey(level))
                    {
                        ConversationLevel levelStruct = new ConversationLevel();
                        levelStruct.vRows = new List<MAUScriptRow>();
                        levelStruct.strScriptCode = hotspot.GetSubHotspot(row.SubHotspot).ScriptCode;
                        levelStruct.conv = hotspot.Name;
                        levelStruct.key = "Conv_" + hotspot.Name + "_" + hotspot.GetSubHotspot(row.SubHotspot).Name;
                        m_vConversationLevelsDictionary.Add(level, levelStruct);
                    }
                    m_vConversationLevelsDictionary[level].vRows.Add(row);
                }
            }
            
            // Viewports marked AvoidAutoclose stay open, and the conversation starts at once by
            // calling the handler directly.
            if (MAUViewportManager.Instance.CurrentViewport != null && !MAUViewportManager.Instance.CurrentViewport.AvoidAutoclose)
            {
                MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnViewportCloseAnimationEnds, MAUMessaging.Priority.Low);
                MAUViewportManager.Instance.CloseCurrentViewport(); 
            }
            else
            {
                OnViewportCloseAnimationEnds(GameEvent.ViewportCloseAnimationEnds,null);
            }
        }
        else
        {
            Debug.LogError("[MAUDialogManager][PlayConversation] ERROR! Conversation " + _strConvId + " not found in script!");
        }
    }

    /// <summary>
    /// Runs once per conversation start; later close events are ignored while the conversation is
    /// showing. It plays the OnOpen rows first, and the first level follows when they run out. With
    /// no OnOpen rows, the first level starts at once.
    /// </summary>
    private bool OnViewportCloseAnimationEnds(GameEvent gameEvent, params object[] param)
    {
        if (m_bShowConversation)
        {
            return false;
        }
        
        MAUViewportManager.Instance.OpenConversationViewports(m_ConversationSettings);
        m_bShowConversation = true;
        if (m_vDialogsQueue.Count > 0)
        {
            PlayDialog();
        }
        else
        {
            GoToNextConversationLevel();
        }
        removeViewportCloseAnimationEndsListener = true;
        return false;
    }
    
    /// <summary>
    /// If no level has the resulting number, nothing is played and no options are shown.
    /// </summary>
    public void GoToNextConversationLevel()
    {
        if (m_iNextConversationLevel == -2)
        {
            return;
        }
        
        if (m_iNextConversationLevel != -1)
        {
            m_iCurrentConversationLevel = m_iNextConversationLevel;
            m_iNextConversationLevel = -1;
        }
        else
        {
            m_iCurrentConversationLevel++;
        }

        if (m_vConversationLevelsDictionary.ContainsKey(m_iCurrentConversationLevel))
        {
            PlayConversationLevel(m_iCurrentConversationLevel);
        }
    }

    /// <summary>
    /// Returns true when every MAUSL "Ch&lt;n&gt;" row of the level counts as ticked, and adds the
    /// ticked option numbers to tickedOptions. An option that jumps forward with
    /// CONV_SETNEXTLEVEL(k) is ticked when level k is fully ticked. Any other option is ticked when
    /// it was chosen before or removed by the level script.
    /// </summary>
    private bool CheckTickEnabled(int level, ref List<int> tickedOptions)
    {
        Dictionary<int, bool> checkedLevels = new Dictionary<int, bool>();

        bool tick = true;
        string navigationLevel = "CONV_SETNEXTLEVEL(";
        // we clear and reset removed Options
        ClearRemovedConversationOptions();
        // Compatibilidad script-código interno.
        bool scriptEvalued = MAUScriptEngine.Instance.ExecuteScript(m_vConversationLevelsDictionary[level].strScriptCode, this);
        bool internalEvalued = MAUScriptEngine.Instance.ExecuteInternalScript(m_vConversationLevelsDictionary[level].conv, m_vConversationLevelsDictionary[level].key);
        if (scriptEvalued && internalEvalued)
        {
            Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
        }

        foreach (MAUScriptRow actionRow in m_vConversationLevelsDictionary[level].vRows)
        {
            if (actionRow.Character.ToUpper().CompareTo("MAUSL") == 0)
            {
                bool isActionTicked = false;
                int nextLevel = level;
                int optionId = -1;
                string enableKey = actionRow.Action.ToUpper();
                try
                {
                    // Set Option ID
                    if (enableKey.Contains("CH"))
                    {
                        optionId = int.Parse(enableKey.Replace("CH", string.Empty));
                    }
                    // in case the string is not fitting into the format we infer the option was already chosen
                    else continue;

                    // Set next level
                    if (actionRow.ScriptCode.Contains(navigationLevel))
                    {
                        int start = actionRow.ScriptCode.IndexOf(navigationLevel) + navigationLevel.Length;
                        int end = actionRow.ScriptCode.IndexOf(")", start);
                        string nextLevelString = actionRow.ScriptCode.Substring(start, end - start);
                        nextLevel = int.Parse(nextLevelString);
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.Log(string.Format("[CheckTickEnabled] Error: {0} Action: {1} Script code: {2}", ex.Message, enableKey, actionRow.ScriptCode));
                    continue;
                }

                // Only forward jumps recurse, so a jump back to an earlier level cannot loop. Each
                // target level is checked once per call and the result is stored in checkedLevels.
                if (nextLevel > level)
                {
                    if (checkedLevels.ContainsKey(nextLevel))
                    {
                        isActionTicked = checkedLevels[nextLevel];
                    }
                    else
                    {
                        List<int> nLevelTikedOptions = new List<int>();
                        isActionTicked = CheckTickEnabled(nextLevel, ref nLevelTikedOptions);
                        // to reset options that might be removed in the next level
                        checkedLevels.Add(nextLevel, isActionTicked);

                        // Compatibilidad script-código interno.
                        MAUScriptEngine.Instance.ExecuteScript(m_vConversationLevelsDictionary[level].strScriptCode, this);
                        MAUScriptEngine.Instance.ExecuteInternalScript(m_vConversationLevelsDictionary[level].conv, m_vConversationLevelsDictionary[level].key);
                    }
                }
                else
                {
                    // m_CurrentConversationIncident must be set, as it is by PlayConversation.
                    int chooseOptionTimes = m_CurrentConversationIncident.GetConversationOptionChosenTimes(level, optionId);
                    isActionTicked = chooseOptionTimes > 0 || m_vSkipConvOptions.Contains(optionId);
                }

                if (isActionTicked)
                {
                    tickedOptions.Add(optionId);
                }

                tick &= isActionTicked;
            }
        }
        // we clear but do the check again for nexts levels
        // each time a new conversation is created
        ClearRemovedConversationOptions();
        return tick;
    }

    void ResetCharacterExpresions()
    {
    }

    /// <summary>
    /// Runs the level script, which can remove options, then collects PLAYER rows as options and
    /// queues rows whose Action is exactly "Enable". Queued rows play first, and the options appear
    /// when the queue empties. With nothing queued, the options appear at once.
    /// </summary>
    public void PlayConversationLevel(int _iLevel)
    {
        ResetCharacterExpresions();
        // we clear but do the check again for nexts levels
        // each time a new conversation is created
        ClearRemovedConversationOptions();

        // Compatibilidad script-código interno.
        bool scriptEvalued = MAUScriptEngine.Instance.ExecuteScript(m_vConversationLevelsDictionary[_iLevel].strScriptCode, this);
        bool internalEvalued = MAUScriptEngine.Instance.ExecuteInternalScript(m_vConversationLevelsDictionary[_iLevel].conv, m_vConversationLevelsDictionary[_iLevel].key);
        if (scriptEvalued && internalEvalued)
        {
            Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
        }

        for (int i = 0; i < m_vConversationLevelsDictionary[_iLevel].vRows.Count; ++i)
        {
            MAUScriptRow row = m_vConversationLevelsDictionary[_iLevel].vRows[i];

            if (row != null)
            {
                if (row.Character.ToUpper().CompareTo("PLAYER") == 0)
                {
                    // PLAYER rows must have an Action such as "Ch2", or int.Parse throws.
                    int option = int.Parse(row.Action.ToUpper().Replace("CH", string.Empty));
                    if (!m_vSkipConvOptions.Contains(option))
                    {
                        m_vConversationCurrentLevelStrOptions.Add(row);
                    }
                }
                else if (row.Action.Equals("Enable"))
                {
                    AddRowToDialog(row);
                }
            }
        }
        
        if (m_vDialogsQueue.Count > 0 )
        {
            // Playback goes straight through GoToNextDialogRow, so DialogStarts is not sent for
            // level rows.
            GoToNextDialogRow();
        }
        else
        {
            ShowConversationCurrentLevelOptions();
        }
    }

    void ShowConversationCurrentLevelOptions()
    {
        m_ConversationController = MAUWorld.Instance.UIController.GetConversationController();

        int[] vOptions;
        // Options beyond MAUConstants.CONVERSATION_MAX_OPTIONS are dropped, in row order.
        if (m_vConversationCurrentLevelStrOptions.Count < MAUConstants.CONVERSATION_MAX_OPTIONS)
        {
            vOptions = new int[m_vConversationCurrentLevelStrOptions.Count];
        }
        else
        {
            vOptions = new int[MAUConstants.CONVERSATION_MAX_OPTIONS];
        }

        for (int i = 0; i < vOptions.Length; ++i)
        {
            // Here the option number is taken by removing exactly "Ch", so these actions must use
            // that spelling.
            vOptions[i] = int.Parse(m_vConversationCurrentLevelStrOptions[i].Action.Replace("Ch", string.Empty));
        }
        
        HeroPosition mainCharacterPosition = m_ConversationSettings.GetHeroPosition(m_iCurrentConversationLevel);

        m_ConversationController.Initialize(vOptions.Length, vOptions, mainCharacterPosition);

        MAUViewportManager.Instance.SetMainCharacterViewport(mainCharacterPosition);

        List<int> checkedOptions = new List<int>();
        // Only the ticked option list is used; the overall result is ignored. The check clears the
        // skip list at the end, so the level script runs again below to restore it while the
        // options are on screen.
        CheckTickEnabled(m_iCurrentConversationLevel, ref checkedOptions);


        // Compatibilidad script-código interno.
        bool scriptEvalued = MAUScriptEngine.Instance.ExecuteScript(m_vConversationLevelsDictionary[m_iCurrentConversationLevel].strScriptCode, this);
        bool internalEvalued = MAUScriptEngine.Instance.ExecuteInternalScript(m_vConversationLevelsDictionary[m_iCurrentConversationLevel].conv, m_vConversationLevelsDictionary[m_iCurrentConversationLevel].key);
        if (scriptEvalued && internalEvalued)
        {
            Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
        }

        for (int i = 0; i < vOptions.Length; ++i)
        {
            m_ConversationController.SetOptionText(i, m_vConversationCurrentLevelStrOptions[i].GetTranslatedText());
            if (checkedOptions.Contains(vOptions[i]))
            {
                m_ConversationController.SetTicActive(i);
            }
        }
        
        m_ConversationController.LocateOptions();

        // Clearing the list means that after the chosen reply plays, the empty queue moves to a
        // level instead of showing these options again.
        m_vConversationCurrentLevelStrOptions.Clear();

        MAUViewportManager.Instance.HideSecondaryConversationViewports();
        MAUMessaging.Send(GameEvent.ShowConversationOptions);
    }

    /// <summary>
    /// Ignored unless a conversation is showing and its current level exists. It records the
    /// choice, then queues every non-PLAYER row of the level whose Action names the same number,
    /// such as NPC replies and MAUSL code rows for "Ch3".
    /// </summary>
    public void OnConversationOption(int _iOption)
    {
        if (!IsShowingConversation || m_vConversationLevelsDictionary.Count == 0 || !m_vConversationLevelsDictionary.ContainsKey(m_iCurrentConversationLevel))
        {
            return;
        }

        if (m_CurrentConversationIncident != null)
        {
            m_CurrentConversationIncident.OnConversationOptionChoosen(m_iCurrentConversationLevel, _iOption);
        }
        

        for (int i = 0; i < m_vConversationLevelsDictionary[m_iCurrentConversationLevel].vRows.Count; ++i)
        {
            MAUScriptRow row = m_vConversationLevelsDictionary[m_iCurrentConversationLevel].vRows[i];

            int option = 0;
            // Rows whose Action is not "Ch<n>", such as "Enable", fail TryParse and are left out.
            if (int.TryParse(row.Action.ToUpper().Replace("CH", string.Empty), out option))
            {
                if (row != null && option == _iOption && row.Character.ToUpper().CompareTo("PLAYER") != 0)
                {
                    AddRowToDialog(row);
                }
            }
        }

        RemoveConversationOptions();
        
        // PlayDialog runs only when MAUMessaging.Send returns false for this event.
        if (!MAUMessaging.Send(GameEvent.ChooseConversationOptionBeforePlayDialog, m_iCurrentConversationLevel, _iOption))
        {
            PlayDialog();
        }
    }

    public void RemoveConversationOptions()
    {
        if (m_ConversationController != null)
        {
            m_ConversationController.RemoveOptions();
        }
    }

    /// <summary>
    /// -1 clears the override and -2 stops any further level change.
    /// </summary>
    public void SetNextConversationLevel(int _iLevel)
    {
        m_iNextConversationLevel = _iLevel;
    }

    public void SetPreviousConversationLevel(int _iLevel)
    {
        m_iPreviousConversationLevel = _iLevel;
    }

    /// <summary>
    /// Resets every conversation field to its starting value. It tells the world about the settings
    /// before dropping them and waits for ConversationViewportsClosed to unload the scene. The
    /// dialog queue is left as it is.
    /// </summary>
    public void StopConversation()
    {
        m_iCurrentConversationLevel = 0;
        m_iPreviousConversationLevel = -1;
        m_iNextConversationLevel = -1;
        m_vConversationLevelsDictionary.Clear();
        m_CurrentConversationIncident = null;
        m_vSkipConvOptions.Clear();
        m_vConversationCurrentLevelStrOptions.Clear();
        m_bShowConversation = false;
        MAUWorld.Instance.UIController.UIButtonsLocked = false;
        MAUViewportManager.Instance.CloseConversationViewports();
        MAUWorld.Instance.OnStopConversation(m_ConversationSettings);
        m_ConversationSettings = null;
        MAUWorld.Instance.UIController.ReleaseConversationController();
        MAUMessaging.AddListener(GameEvent.ConversationViewportsClosed, UnloadConversation);
    }

    /// <summary>
    /// Removes itself first, so it runs once for each StopConversation. Nothing is unloaded when no
    /// scene name was set.
    /// </summary>
    private bool UnloadConversation(GameEvent gameEvent, params object[] param)
    {
        MAUMessaging.RemoveListener(GameEvent.ConversationViewportsClosed, UnloadConversation);
        if (!string.IsNullOrEmpty(CurrentConversationName))
        {
            SceneManager.UnloadScene(CurrentConversationName);
        }
        CurrentConversationName = null;
        return false;
    }
    
    public void SetConversationEnableGoBack(bool _bEnable)
    {
        m_bEnableGoBack = _bEnable;
    }
    
    public void SetConversationEnableExit(bool _bEnable)
    {
        m_bEnableExit = _bEnable;
    }

    /// <summary>
    /// Adds each option number only once.
    /// </summary>
    public void RemoveConversationOption(int[] _vOptions)
    {
        for (int o = 0; o < _vOptions.Length; ++o)
        {
            if (!m_vSkipConvOptions.Contains(_vOptions[o]))
            {
                m_vSkipConvOptions.Add(_vOptions[o]);
            }
        }
    }
    
    public void ClearRemovedConversationOptions()
    {
        m_vSkipConvOptions.Clear();
    }

    /// <summary>
    /// Moves OnClick between the Click and GamepadButtonPressed events to match the new mode. It
    /// acts only when exactly one parameter is passed, and it never consumes the event.
    /// </summary>
    bool OnInputModeChange(GameEvent gameEvent, params object[] param)
    {
        if(param.Length == 1)
        {
            MAUInputMode mode = (MAUInputMode)param[0];
            if (mode == MAUInputMode.GamePad)
            {
                MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
                MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnClick, MAUMessaging.Priority.High);
            }
            else
            {
                MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnClick);
                MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.High);
            }
        }
        return false;
    }
}
