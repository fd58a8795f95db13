using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the close-up viewports of the world: the ones registered by name, the ones opened (in
/// opening order) and the current one. It opens and closes them through MAUViewport3D.OnOpen and
/// OnClose, which run the animations and send the open and close events, and it owns the veil
/// while any viewport is open. It also lays out the viewports of a conversation.
/// </summary>
public class MAUViewportManager : MonoBehaviour
{
    #region Singleton

    private static MAUViewportManager instance = null;

    public static MAUViewportManager Instance { get { return instance; } }
    public static bool isLoaded { get { return instance != null; } }

    #endregion

    #region Inspector

    // ---- Open and close animation of every viewport ----
    public float aniTimeIn = 0.3f;
    public MAUEasingType aniEaseIn = MAUEasingType.CubicEaseOut;
    public float aniTimeOut = 0.25f;
    public MAUEasingType aniEaseOut = MAUEasingType.CubicEaseIn;

    /// <summary>
    /// Area, in reference-resolution units with y from the top, that a viewport must stay inside.
    /// MAUResolutionManager and MAUCameraRender move yMax up so viewports keep clear of the
    /// letterbox and of the inventory band at the bottom.
    /// </summary>
    public Rect ViewportsPositionSafeZone = new Rect(0, 0, MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_HEIGHT);

    /// <summary>
    /// When set, every viewport opened while another is open is drawn over it and the earlier one
    /// stays open.
    /// </summary>
    [SerializeField] private bool m_ForceOverlapCurrentViewport = false;

    #endregion

    #region Variables

    private Dictionary<string, MAUIViewport> m_AvailableViewports = new Dictionary<string, MAUIViewport>();
    /// <summary>
    /// Opened viewports and their opening order. Enumeration follows the order of opening, so the
    /// last key is the viewport drawn on top.
    /// </summary>
    private Dictionary<MAUIViewport, int> m_OpenedViewports = new Dictionary<MAUIViewport, int>();
    private int m_OpenCounter = 0;
    private Dictionary<MAUIViewport, float> m_OpenTimes = new Dictionary<MAUIViewport, float>();
    /// <summary>
    /// Begin events (open or close animation) whose matching end event has not been sent yet. The
    /// input semaphore of MAUWorld counts them, so an unmatched begin would lock the input.
    /// </summary>
    private Dictionary<MAUIViewport, int> m_PendingAnimationEnds = new Dictionary<MAUIViewport, int>();

    private MAUIViewport m_CurrentViewport = null;

    private bool m_AvoidCloseViewportWithClick = false;
    private bool m_AvoidOpenSecondaryCharacterViewportInConversation = false;
    private bool m_UIButtonsLocked = false;

    // ---- Conversation ----
    private Dictionary<string, MAUViewport3D> m_ConversationViewports = new Dictionary<string, MAUViewport3D>();
    private MAUSetConversation m_ConversationSettings = null;
    private MAUViewport3D m_MainCharacterViewport = null;
    private int m_ConversationGeneration = 0;

    #endregion

    #region Properties

    /// <summary>
    /// Registered viewports by name (their GameObject name).
    /// </summary>
    public Dictionary<string, MAUIViewport> AvailableViewports { get { return m_AvailableViewports; } }

    public Dictionary<MAUIViewport, int> OpenedViewports { get { return m_OpenedViewports; } }

    public bool HasViewportsOpened { get { return m_OpenedViewports.Count > 0; } }

    /// <summary>
    /// The last opened viewport that is still open, or null.
    /// </summary>
    public MAUIViewport CurrentViewport
    {
        get { return m_CurrentViewport; }
        set { m_CurrentViewport = value; }
    }

    public MAUViewportCommonSettings CurrentViewportSettings
    {
        get
        {
            if (!IsAlive(m_CurrentViewport))
            {
                return null;
            }
            return m_CurrentViewport.UnityGameObject.GetComponent<MAUViewportCommonSettings>();
        }
    }

    /// <summary>
    /// While set, a click outside the current viewport does not close it, and a playing video
    /// cannot be skipped by clicking.
    /// </summary>
    public bool AvoidCloseViewportWithClick
    {
        get { return m_AvoidCloseViewportWithClick; }
        set { m_AvoidCloseViewportWithClick = value; }
    }

    /// <summary>
    /// While set, the viewports of the characters other than the main one are opened hidden in a
    /// conversation and are not shown when those characters speak.
    /// </summary>
    public bool AvoidOpenSecondaryCharacterViewportInConversation
    {
        get { return m_AvoidOpenSecondaryCharacterViewportInConversation; }
        set { m_AvoidOpenSecondaryCharacterViewportInConversation = value; }
    }

    public bool ForceOverlapCurrentViewport { get { return m_ForceOverlapCurrentViewport; } }

    /// <summary>
    /// Locks the talk/explore buttons of the viewport frame while one viewport is opened from
    /// another. It is released when the next viewport has finished opening.
    /// </summary>
    public bool UIButtonsLocked
    {
        set
        {
            m_UIButtonsLocked = value;
            if (MAUWorld.Instance != null && MAUWorld.Instance.UIController != null && MAUWorld.Instance.UIController.ViewportUI != null &&
                MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController != null)
            {
                MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.LockShowButtons(value);
            }
        }
    }

    /// <summary>
    /// Viewports of the current conversation by viewport name.
    /// </summary>
    public Dictionary<string, MAUViewport3D> ConversationViewports { get { return m_ConversationViewports; } }

    /// <summary>
    /// The conversation viewport of the hero, on the side given by SetMainCharacterViewport.
    /// </summary>
    public MAUIViewport MainCharacterViewport { get { return m_MainCharacterViewport; } }

    #endregion

    #region Unity

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.LogError("[MAUViewportManager] A second viewport manager was created; it is ignored.");
            return;
        }

        MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.Low);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationBegin, OnAnimationBegin, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationBegin, OnAnimationBegin, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnAnimationEnds, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnAnimationEnds, MAUMessaging.Priority.Highest);
    }

    void OnDestroy()
    {
        if (instance != this)
        {
            return;
        }

        MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
        MAUMessaging.RemoveListener(GameEvent.ViewportOpenAnimationBegin, OnAnimationBegin);
        MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationBegin, OnAnimationBegin);
        MAUMessaging.RemoveListener(GameEvent.ViewportOpenAnimationEnds, OnAnimationEnds);
        MAUMessaging.RemoveListener(GameEvent.ViewportCloseAnimationEnds, OnAnimationEnds);
    }

    void Update()
    {
        if (m_OpenedViewports.Count == 0)
        {
            return;
        }

        // Viewports closed or destroyed without passing through the manager (a direct OnClose,
        // a scene unload) leave the opened set here.
        List<MAUIViewport> gone = null;
        List<MAUIViewport> expired = null;
        foreach (MAUIViewport viewport in m_OpenedViewports.Keys)
        {
            if (!IsAlive(viewport) || viewport.State == UIElementState.Hidden || !viewport.UnityGameObject.activeInHierarchy)
            {
                if (gone == null) gone = new List<MAUIViewport>();
                gone.Add(viewport);
                continue;
            }

            // A close time of -1 keeps the viewport open; any other value closes it that many
            // seconds after it was opened.
            MAUViewport3D viewport3D = viewport as MAUViewport3D;
            float openTime;
            if (viewport3D != null && viewport3D.CloseTime >= 0 && viewport.State == UIElementState.Visible && !viewport3D.IsClosingViewport &&
                m_OpenTimes.TryGetValue(viewport, out openTime) && Time.time - openTime >= viewport3D.CloseTime)
            {
                if (expired == null) expired = new List<MAUIViewport>();
                expired.Add(viewport);
            }
        }

        if (gone != null)
        {
            foreach (MAUIViewport viewport in gone)
            {
                SendPendingAnimationEnds(viewport);
                RemoveOpened(viewport);
            }
        }
        if (expired != null)
        {
            foreach (MAUIViewport viewport in expired)
            {
                CloseViewport(viewport, true);
            }
        }
    }

    #endregion

    #region Registration

    /// <summary>
    /// Called by every MAUViewport3D in Start. A later viewport with the same name replaces the
    /// earlier one in AvailableViewports.
    /// </summary>
    public void RegisterViewport(MAUViewport3D viewport)
    {
        if (viewport == null)
        {
            return;
        }
        m_AvailableViewports[viewport.Name] = viewport;
    }

    /// <summary>
    /// Called by every MAUViewport3D in OnDestroy. A viewport destroyed in the middle of an
    /// animation still gets its end event, so the input semaphore is left balanced.
    /// </summary>
    public void UnregisterViewport(MAUViewport3D viewport)
    {
        if (ReferenceEquals(viewport, null))
        {
            return;
        }

        // Looked up by value: the name of an object being destroyed is not read.
        string registeredName = null;
        foreach (KeyValuePair<string, MAUIViewport> entry in m_AvailableViewports)
        {
            if (ReferenceEquals(entry.Value, viewport))
            {
                registeredName = entry.Key;
                break;
            }
        }
        if (registeredName != null)
        {
            m_AvailableViewports.Remove(registeredName);
        }

        SendPendingAnimationEnds(viewport);
        RemoveOpened(viewport);

        if (ReferenceEquals(m_MainCharacterViewport, viewport))
        {
            m_MainCharacterViewport = null;
        }
    }

    #endregion

    #region Open

    /// <summary>
    /// Opens a registered viewport by name. Returns it, or null when no viewport has that name.
    /// </summary>
    public MAUIViewport OpenViewport(string _strName, bool _bInstant, bool _bFromCenter, bool _bAnimate)
    {
        MAUIViewport viewport = FindViewport(_strName);
        if (viewport == null)
        {
            Debug.LogError("[MAUViewportManager] OpenViewport: viewport " + _strName + " not found!");
            return null;
        }

        OpenViewport(viewport, _bInstant, _bFromCenter, _bAnimate);
        return viewport;
    }

    /// <summary>
    /// Opens a viewport and makes it the current one. Unless it is full screen, overlaps, or has
    /// m_CloseOpenViewports off, the viewports already open are closed (conversation viewports
    /// and viewports flagged AvoidAutoclose stay); _bInstant closes them without animation.
    /// _bFromCenter makes the viewport grow from its own centre instead of the last click, and
    /// _bAnimate false shows it at once.
    /// </summary>
    public void OpenViewport(MAUIViewport _viewport, bool _bInstant, bool _bFromCenter, bool _bAnimate = true)
    {
        if (!IsAlive(_viewport))
        {
            Debug.LogError("[MAUViewportManager] OpenViewport: viewport is null!");
            return;
        }

        MAUViewport3D viewport3D = _viewport as MAUViewport3D;
        if (viewport3D == null)
        {
            Debug.LogError("[MAUViewportManager] OpenViewport: " + _viewport.Name + " is not a MAUViewport3D");
            return;
        }

        // Already open: it only becomes the current one again.
        if (m_OpenedViewports.ContainsKey(_viewport) && !viewport3D.IsClosingViewport &&
            (_viewport.State == UIElementState.Showing || _viewport.State == UIElementState.Visible))
        {
            AddOpened(_viewport);
            m_CurrentViewport = _viewport;
            return;
        }

        Debug.Log("[MAUViewportManager] Open viewport " + _viewport.Name);

        // Re-opening a viewport that is still closing replaces its close animation.
        if (_viewport.State == UIElementState.Showing || _viewport.State == UIElementState.Hidding)
        {
            SendPendingAnimationEnds(_viewport);
        }

        List<MAUIViewport> others = new List<MAUIViewport>(m_OpenedViewports.Keys);

        PrepareToOpen(viewport3D);
        AddOpened(_viewport);
        m_CurrentViewport = _viewport;

        // The new viewport is in the opened set first, so closing the others keeps the veil.
        bool keepOthers = _viewport.IsFullScreen || _viewport.Overlap || m_ForceOverlapCurrentViewport || !viewport3D.CloseOpenViewports;
        if (!keepOthers)
        {
            foreach (MAUIViewport other in others)
            {
                if (ReferenceEquals(other, _viewport) || !IsAlive(other) || other.AvoidAutoclose || IsConversationViewport(other))
                {
                    continue;
                }
                CloseViewport(other, !_bInstant);
            }
        }

        if (MAUWorld.Instance != null)
        {
            MAUWorld.Instance.ShowVeil(_bAnimate ? aniTimeIn : 0f);
        }

        viewport3D.OnOpen(_bFromCenter || viewport3D.ForceOpenFromCenter, _bAnimate);

        if (!_bAnimate && m_UIButtonsLocked)
        {
            UIButtonsLocked = false;
        }
    }

    /// <summary>
    /// The viewport is activated before OnOpen. Its first Update would otherwise switch it off
    /// (disableOnStart) when it is opened before that Update runs.
    /// </summary>
    private void PrepareToOpen(MAUViewport3D _viewport)
    {
        _viewport.UnityGameObject.SetActive(true);
        _viewport.disableOnStart = false;
        _viewport.IsClosingViewport = false;
        if (!_viewport.IsFullScreen)
        {
            RectifyPosition(_viewport);
        }
    }

    #endregion

    #region Close

    public void CloseViewport(string _strName, bool _bAnimate)
    {
        MAUIViewport viewport = null;
        foreach (MAUIViewport opened in m_OpenedViewports.Keys)
        {
            if (IsAlive(opened) && opened.Name == _strName)
            {
                viewport = opened;
                break;
            }
        }
        if (viewport == null)
        {
            viewport = FindViewport(_strName);
        }

        if (viewport == null)
        {
            Debug.LogWarning("[MAUViewportManager] CloseViewport: viewport " + _strName + " not found");
            return;
        }

        CloseViewport(viewport, _bAnimate);
    }

    /// <summary>
    /// Closes a viewport through its OnClose. It leaves the opened set at once, so the previous
    /// open viewport (or none) becomes current, and the veil goes away with the last one.
    /// </summary>
    public void CloseViewport(MAUIViewport _viewport, bool _bAnimate)
    {
        if (ReferenceEquals(_viewport, null))
        {
            return;
        }

        RemoveOpened(_viewport);
        if (!IsAlive(_viewport))
        {
            return;
        }

        MAUViewport3D viewport3D = _viewport as MAUViewport3D;
        if (viewport3D == null)
        {
            return;
        }

        // Closed already, or closing: nothing to start.
        if (_viewport.State == UIElementState.Hidden)
        {
            SendPendingAnimationEnds(_viewport);
            return;
        }
        if (viewport3D.IsClosingViewport || _viewport.State == UIElementState.Hidding)
        {
            return;
        }

        Debug.Log("[MAUViewportManager] Close viewport " + _viewport.Name);

        viewport3D.IsClosingViewport = true;

        // While the open animation still runs, its begin event is matched by the end of the close
        // animation, so no second begin is sent.
        if (_bAnimate && _viewport.State == UIElementState.Visible && !_viewport.IsFullScreen)
        {
            MAUMessaging.Send(GameEvent.ViewportCloseAnimationBegin, new object[] { viewport3D });
        }

        viewport3D.OnClose(_bAnimate);

        // A close without animation sends no end event: any pending begin is matched here.
        if (!_bAnimate)
        {
            SendPendingAnimationEnds(_viewport);
        }
    }

    public void CloseCurrentViewport()
    {
        if (m_CurrentViewport != null)
        {
            CloseViewport(m_CurrentViewport, true);
        }
    }

    /// <summary>
    /// Closes the viewport that is current now, after _fDelay seconds, if it is still open then.
    /// </summary>
    public void CloseCurrentViewportDelayed(float _fDelay)
    {
        if (m_CurrentViewport != null)
        {
            StartCoroutine(CloseViewportDelayed(m_CurrentViewport, _fDelay));
        }
    }

    private IEnumerator CloseViewportDelayed(MAUIViewport _viewport, float _fDelay)
    {
        yield return new WaitForSeconds(_fDelay);
        if (IsAlive(_viewport) && m_OpenedViewports.ContainsKey(_viewport))
        {
            CloseViewport(_viewport, true);
        }
    }

    public void CloseAllViewports()
    {
        foreach (MAUIViewport viewport in new List<MAUIViewport>(m_OpenedViewports.Keys))
        {
            CloseViewport(viewport, true);
        }
    }

    #endregion

    #region Position

    /// <summary>
    /// Moves the viewport, in reference units, so that it lies inside ViewportsPositionSafeZone.
    /// When it is larger than the zone, its top-left corner is kept inside.
    /// </summary>
    public void RectifyPosition(MAUViewport3D _viewport)
    {
        if (_viewport == null)
        {
            return;
        }

        Rect zone = ViewportsPositionSafeZone;
        int x = _viewport.OriginalX;
        int y = _viewport.OriginalY;

        if (x + _viewport.OriginalWidth > zone.xMax) x = (int)zone.xMax - _viewport.OriginalWidth;
        if (y + _viewport.OriginalHeight > zone.yMax) y = (int)zone.yMax - _viewport.OriginalHeight;
        if (x < zone.xMin) x = (int)zone.xMin;
        if (y < zone.yMin) y = (int)zone.yMin;

        if (x != _viewport.OriginalX || y != _viewport.OriginalY)
        {
            _viewport.SetScreenPosition(x, y);
        }
    }

    #endregion

    #region Conversation

    /// <summary>
    /// Opens every viewport of the conversation (the character setups first, then m_Viewports),
    /// makes the hero's one current, and hides the others when
    /// AvoidOpenSecondaryCharacterViewportInConversation is set.
    /// </summary>
    public void OpenConversationViewports(MAUSetConversation _settings)
    {
        if (_settings == null)
        {
            Debug.LogError("[MAUViewportManager] OpenConversationViewports: no conversation settings");
            return;
        }

        m_ConversationGeneration++;
        m_ConversationSettings = _settings;
        m_ConversationViewports.Clear();
        m_MainCharacterViewport = null;

        if (_settings.m_CharactersSetup != null)
        {
            foreach (MAUSetConversation.MAUConversationCharacterSetup setup in _settings.m_CharactersSetup)
            {
                if (setup != null)
                {
                    AddConversationViewport(setup.m_Viewport);
                }
            }
        }
        if (_settings.m_Viewports != null)
        {
            foreach (MAUViewport3D viewport in _settings.m_Viewports)
            {
                AddConversationViewport(viewport);
            }
        }

        SetMainCharacterViewport(_settings.GetHeroPosition(MAUDialogManager.Instance != null ? MAUDialogManager.Instance.CurrentConversationLevel : 0));
        if (m_MainCharacterViewport != null)
        {
            m_CurrentViewport = m_MainCharacterViewport;
        }

        if (MAUWorld.Instance != null)
        {
            MAUWorld.Instance.ShowVeil(aniTimeIn);
        }

        foreach (MAUViewport3D viewport in m_ConversationViewports.Values)
        {
            if (viewport.State == UIElementState.Showing || viewport.State == UIElementState.Visible)
            {
                AddOpened(viewport);
                continue;
            }

            if (viewport.State == UIElementState.Hidding)
            {
                SendPendingAnimationEnds(viewport);
            }
            PrepareToOpen(viewport);
            AddOpened(viewport);
            viewport.OnOpen(true, true);

            if (!ReferenceEquals(viewport, m_MainCharacterViewport) && m_AvoidOpenSecondaryCharacterViewportInConversation)
            {
                viewport.Hide();
            }
        }

        // The hero's viewport is the last opened, so it is drawn on top and stays current.
        if (m_MainCharacterViewport != null)
        {
            AddOpened(m_MainCharacterViewport);
            m_CurrentViewport = m_MainCharacterViewport;
        }
    }

    private void AddConversationViewport(MAUViewport3D _viewport)
    {
        if (_viewport == null || m_ConversationViewports.ContainsValue(_viewport))
        {
            return;
        }
        if (m_ConversationViewports.ContainsKey(_viewport.Name))
        {
            Debug.LogError("[MAUViewportManager] Two conversation viewports are named " + _viewport.Name);
            return;
        }
        m_ConversationViewports.Add(_viewport.Name, _viewport);
    }

    /// <summary>
    /// The main character's viewport is the first conversation viewport on the hero's side of the
    /// screen (left when its X is left of the centre), in character setup order.
    /// </summary>
    public void SetMainCharacterViewport(HeroPosition _position)
    {
        MAUViewport3D main = null;
        MAUViewport3D first = null;
        foreach (MAUViewport3D viewport in m_ConversationViewports.Values)
        {
            if (viewport == null)
            {
                continue;
            }
            if (first == null)
            {
                first = viewport;
            }
            if (GetSide(viewport) == _position)
            {
                main = viewport;
                break;
            }
        }

        m_MainCharacterViewport = main != null ? main : first;

        if (m_MainCharacterViewport != null && (m_CurrentViewport == null || IsConversationViewport(m_CurrentViewport)) &&
            m_OpenedViewports.ContainsKey(m_MainCharacterViewport))
        {
            m_CurrentViewport = m_MainCharacterViewport;
        }
    }

    /// <summary>
    /// Shows the viewport of the character that speaks. A secondary character's viewport hides the
    /// other secondary ones on its side, and is not shown at all while
    /// AvoidOpenSecondaryCharacterViewportInConversation is set.
    /// </summary>
    public void ShowConversationViewports(string _strCharacter)
    {
        if (m_ConversationSettings == null)
        {
            return;
        }

        MAUViewport3D speaker = m_ConversationSettings.GetConversationViewportFromCharacter(_strCharacter);
        if (speaker == null || !m_OpenedViewports.ContainsKey(speaker))
        {
            return;
        }

        if (ReferenceEquals(speaker, m_MainCharacterViewport))
        {
            speaker.Show();
            return;
        }

        if (m_AvoidOpenSecondaryCharacterViewportInConversation)
        {
            return;
        }

        HeroPosition side = GetSide(speaker);
        foreach (MAUViewport3D viewport in m_ConversationViewports.Values)
        {
            if (viewport != null && !ReferenceEquals(viewport, speaker) && !ReferenceEquals(viewport, m_MainCharacterViewport) &&
                m_OpenedViewports.ContainsKey(viewport) && GetSide(viewport) == side)
            {
                viewport.Hide();
            }
        }
        speaker.Show();
    }

    public void HideConversationViewports()
    {
        foreach (MAUViewport3D viewport in m_ConversationViewports.Values)
        {
            if (viewport != null && m_OpenedViewports.ContainsKey(viewport))
            {
                viewport.Hide();
            }
        }
    }

    public void HideSecondaryConversationViewports()
    {
        foreach (MAUViewport3D viewport in m_ConversationViewports.Values)
        {
            if (viewport != null && !ReferenceEquals(viewport, m_MainCharacterViewport) && m_OpenedViewports.ContainsKey(viewport))
            {
                viewport.Hide();
            }
        }
    }

    /// <summary>
    /// Closes the conversation viewports with their animation. GameEvent.ConversationViewportsClosed
    /// is sent once all of them are closed, never before the next frame.
    /// </summary>
    public void CloseConversationViewports()
    {
        List<MAUViewport3D> closing = new List<MAUViewport3D>();
        foreach (MAUViewport3D viewport in m_ConversationViewports.Values)
        {
            if (viewport != null)
            {
                closing.Add(viewport);
                CloseViewport(viewport, true);
            }
        }

        StartCoroutine(WaitForConversationViewportsClosed(closing, m_ConversationGeneration));
    }

    private IEnumerator WaitForConversationViewportsClosed(List<MAUViewport3D> _closing, int _iGeneration)
    {
        yield return null;

        bool allClosed = false;
        while (!allClosed)
        {
            allClosed = true;
            foreach (MAUViewport3D viewport in _closing)
            {
                if (viewport != null && viewport.gameObject.activeInHierarchy && viewport.State != UIElementState.Hidden)
                {
                    allClosed = false;
                    break;
                }
            }
            if (!allClosed)
            {
                yield return null;
            }
        }

        // A conversation opened meanwhile keeps its own viewports.
        if (_iGeneration == m_ConversationGeneration)
        {
            m_ConversationViewports.Clear();
            m_MainCharacterViewport = null;
            m_ConversationSettings = null;
        }

        Debug.Log("[MAUViewportManager] Conversation viewports closed");
        MAUMessaging.Send(GameEvent.ConversationViewportsClosed);
    }

    private HeroPosition GetSide(MAUIViewport _viewport)
    {
        return _viewport.OriginalX < MAUConstants.REFERENCE_RESOLUTION_WIDTH / 2 ? HeroPosition.Left : HeroPosition.Right;
    }

    private bool IsConversationViewport(MAUIViewport _viewport)
    {
        MAUViewport3D viewport3D = _viewport as MAUViewport3D;
        return viewport3D != null && m_ConversationViewports.ContainsValue(viewport3D);
    }

    #endregion

    #region Opened set

    private void AddOpened(MAUIViewport _viewport)
    {
        // Re-adding moves the viewport to the end of the opening order.
        if (m_OpenedViewports.ContainsKey(_viewport))
        {
            RemoveOpenedEntry(_viewport);
        }
        m_OpenedViewports.Add(_viewport, m_OpenCounter++);
        m_OpenTimes[_viewport] = Time.time;
    }

    /// <summary>
    /// Removes a viewport from the opened set. The current viewport falls back to the last opened
    /// one, and with no viewport left the veil is hidden (unless the inventory still shows).
    /// </summary>
    private void RemoveOpened(MAUIViewport _viewport)
    {
        bool removed = RemoveOpenedEntry(_viewport);

        if (ReferenceEquals(m_CurrentViewport, _viewport))
        {
            m_CurrentViewport = GetLastOpened();
        }

        if (removed && m_OpenedViewports.Count == 0)
        {
            if (MAUWorld.Instance != null && (MAUInventoryManager.Instance == null || !MAUInventoryManager.Instance.IsShowing))
            {
                MAUWorld.Instance.HideVeil(aniTimeOut);
            }
        }
    }

    private bool RemoveOpenedEntry(MAUIViewport _viewport)
    {
        if (!m_OpenedViewports.ContainsKey(_viewport))
        {
            return false;
        }

        // The dictionary is rebuilt so that its enumeration keeps the opening order.
        Dictionary<MAUIViewport, int> rebuilt = new Dictionary<MAUIViewport, int>();
        foreach (KeyValuePair<MAUIViewport, int> entry in m_OpenedViewports)
        {
            if (!ReferenceEquals(entry.Key, _viewport))
            {
                rebuilt.Add(entry.Key, entry.Value);
            }
        }
        m_OpenedViewports = rebuilt;
        m_OpenTimes.Remove(_viewport);
        return true;
    }

    private MAUIViewport GetLastOpened()
    {
        MAUIViewport last = null;
        int order = int.MinValue;
        foreach (KeyValuePair<MAUIViewport, int> entry in m_OpenedViewports)
        {
            if (IsAlive(entry.Key) && entry.Value > order)
            {
                order = entry.Value;
                last = entry.Key;
            }
        }
        return last;
    }

    private MAUIViewport FindViewport(string _strName)
    {
        if (string.IsNullOrEmpty(_strName))
        {
            return null;
        }
        MAUIViewport viewport;
        if (m_AvailableViewports.TryGetValue(_strName, out viewport) && IsAlive(viewport))
        {
            return viewport;
        }
        return null;
    }

    /// <summary>
    /// False for null and for destroyed Unity objects.
    /// </summary>
    private static bool IsAlive(MAUIViewport _viewport)
    {
        return (_viewport as Object) != null;
    }

    #endregion

    #region Events

    private bool OnAnimationBegin(GameEvent gameEvent, params object[] param)
    {
        MAUIViewport viewport = (param != null && param.Length == 1) ? param[0] as MAUIViewport : null;
        if (viewport != null)
        {
            int pending;
            m_PendingAnimationEnds.TryGetValue(viewport, out pending);
            m_PendingAnimationEnds[viewport] = pending + 1;
        }
        return false;
    }

    private bool OnAnimationEnds(GameEvent gameEvent, params object[] param)
    {
        MAUIViewport viewport = (param != null && param.Length == 1) ? param[0] as MAUIViewport : null;
        if (viewport != null)
        {
            int pending;
            if (m_PendingAnimationEnds.TryGetValue(viewport, out pending))
            {
                if (pending <= 1)
                {
                    m_PendingAnimationEnds.Remove(viewport);
                }
                else
                {
                    m_PendingAnimationEnds[viewport] = pending - 1;
                }
            }

            if (gameEvent == GameEvent.ViewportOpenAnimationEnds && m_UIButtonsLocked && ReferenceEquals(viewport, m_CurrentViewport))
            {
                UIButtonsLocked = false;
            }
        }
        return false;
    }

    /// <summary>
    /// Sends the close end event for every begin of this viewport still waiting for its end.
    /// </summary>
    private void SendPendingAnimationEnds(MAUIViewport _viewport)
    {
        int pending;
        if (!m_PendingAnimationEnds.TryGetValue(_viewport, out pending))
        {
            return;
        }
        for (int i = 0; i < pending; i++)
        {
            MAUMessaging.Send(GameEvent.ViewportCloseAnimationEnds, new object[] { _viewport });
        }
        m_PendingAnimationEnds.Remove(_viewport);
    }

    /// <summary>
    /// A click outside the current viewport closes it, unless the click belongs to a dialog, the
    /// UI, the inventory band at the bottom of the screen, or closing by click is not allowed.
    /// </summary>
    private bool OnClick(GameEvent gameEvent, params object[] param)
    {
        MAUViewport3D current = m_CurrentViewport as MAUViewport3D;
        if (current == null || current.State != UIElementState.Visible || current.IsClosingViewport)
        {
            return false;
        }
        if (m_AvoidCloseViewportWithClick || current.LockCloseByPlayer || current.IsFullScreen || IsConversationViewport(current))
        {
            return false;
        }
        if (MAUDialogManager.Instance != null && (MAUDialogManager.Instance.IsWorking || MAUDialogManager.Instance.IsShowingConversation))
        {
            return false;
        }
        if (MAUInventoryManager.Instance != null && MAUInventoryManager.Instance.UseWindowController != null && MAUInventoryManager.Instance.UseWindowController.ShowingItems)
        {
            return false;
        }
        if (MAUWorld.Instance == null || MAUWorld.Instance.UIController == null)
        {
            return false;
        }
        if (MAUWorld.Instance.UIController.Cursor != null && MAUWorld.Instance.UIController.Cursor.currentFocusedUIGameObject != null)
        {
            return false;
        }
        if (MAUInventoryManager.Instance != null && MAUInventoryManager.Instance.IsShowing)
        {
            // The band below the safe zone holds the inventory; y here is from the bottom.
            float inventoryBandTop = MAUResolutionManager.BottomSpace + (MAUConstants.REFERENCE_RESOLUTION_HEIGHT - ViewportsPositionSafeZone.yMax);
            if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y <= inventoryBandTop)
            {
                return false;
            }
        }
        if (current.IsPointInViewport(MAUResolutionManager.GetMousePositionFromTopLeft()))
        {
            return false;
        }

        CloseViewport(current, true);
        return true;
    }

    #endregion
}
