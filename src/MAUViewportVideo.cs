using UnityEngine;

/// <summary>
/// A viewport that plays a video, either in its own frame (a viewport placed in the scene, named
/// after its video) or full screen (created by MAUWorld.ShowVideoFullScreenFromMAUSL). The video
/// player is borrowed from MAUVideoManager's pool and given back when the viewport closes. Every
/// change of VideoState is sent with GameEvent.VideoStateChange, the viewport as parameter.
/// </summary>
public class MAUViewportVideo : MAUViewport3D
{
    public delegate void OnVideoEnds();

    /// <summary>
    /// Called once when the video ends, is skipped or is stopped.
    /// </summary>
    public OnVideoEnds onVideoEnds;

    /// <summary>
    /// When set, the viewport closes itself once its video ends. Otherwise it stays open on the
    /// last frame until someone closes it.
    /// </summary>
    public bool m_AutoClose = true;

    /// <summary>
    /// Hotspot whose FX, music and voice clips play with the video; empty means the video's own
    /// name.
    /// </summary>
    public string hotspotName = string.Empty;

    [SerializeField] private bool m_AllowSkip = true;
    [SerializeField] private float m_CameraDepth = 1f;

    private MAUVideoPlayer m_VideoPlayer = null;
    private string m_VideoName = string.Empty;
    private VideoState m_VideoState = VideoState.NotLoaded;
    private float m_PlayingTime = 0f;

    // The camera set in the scene; without one the video player's own camera is the viewport's.
    private Camera m_SceneCamera = null;
    private bool m_PlayRequested = false;
    private bool m_PauseRequested = false;
    private bool m_Finished = false;
    private bool m_LoadFailed = false;
    private bool m_ReleaseOnDisable = false;
    private bool m_DestroyOnClose = false;

    #region Properties

    /// <summary>
    /// Whether the player may skip the video with the skip buttons or input.
    /// </summary>
    public bool AllowSkip
    {
        get { return m_AllowSkip; }
        set { m_AllowSkip = value; }
    }

    /// <summary>
    /// Depth of the video camera while it plays.
    /// </summary>
    public float CameraDepth
    {
        set
        {
            m_CameraDepth = value;
            if (m_VideoPlayer != null)
            {
                m_VideoPlayer.Depth = value;
                if ((m_VideoState == VideoState.Playing || m_VideoState == VideoState.Paused) && m_VideoPlayer.GetCamera() != null)
                {
                    m_VideoPlayer.GetCamera().depth = value;
                }
            }
        }
    }

    public string VideoName { get { return string.IsNullOrEmpty(m_VideoName) ? Name : m_VideoName; } }

    public VideoState VideoState { get { return m_VideoState; } }

    public MAUVideoPlayer videoPlayer { get { return m_VideoPlayer; } }

    /// <summary>
    /// Seconds into the video: the media position when the player reports it, otherwise the time
    /// spent playing.
    /// </summary>
    public float CurrentTime
    {
        get
        {
            MAUVideoPlayer_AVPro avPro = m_VideoPlayer as MAUVideoPlayer_AVPro;
            if (avPro != null && avPro.mediaplayer != null && avPro.mediaplayer.Control != null)
            {
                return avPro.currentTime;
            }
            return m_PlayingTime;
        }
    }

    #endregion

    #region Unity

    void Awake()
    {
        m_SceneCamera = m_Camera;
    }

    public override void Update()
    {
        base.Update();

        // A full-screen video that could not be loaded ends one frame after opening, once the
        // caller has set onVideoEnds.
        if (m_LoadFailed && !m_Finished && IsFullScreen && State == UIElementState.Visible)
        {
            FinishVideo(true, true);
            return;
        }

        if (m_VideoPlayer == null || m_Finished)
        {
            return;
        }

        if (m_VideoState != VideoState.Playing && m_VideoState != VideoState.Paused && m_VideoPlayer.m_videoState == VideoState.Playing)
        {
            SetVideoState(VideoState.Playing);
            if (m_PauseRequested)
            {
                m_PauseRequested = false;
                Pause();
            }
        }

        if (m_VideoState == VideoState.Playing)
        {
            m_PlayingTime += Time.deltaTime;
        }
    }

    void OnDisable()
    {
        // A framed viewport gives its player back when its close animation has finished.
        if (m_ReleaseOnDisable)
        {
            m_ReleaseOnDisable = false;
            ReleaseVideoPlayer();
        }
    }

    public override void OnDestroy()
    {
        ReleaseVideoPlayer();
        base.OnDestroy();
    }

    #endregion

    #region Loading

    /// <summary>
    /// Makes this a full-screen viewport for the video and starts loading it. Returns false when no
    /// video player is free; a video that fails to load ends as soon as the viewport is open.
    /// </summary>
    public bool LoadVideoFullScreenVideo(string _strVideoName)
    {
        if (string.IsNullOrEmpty(_strVideoName))
        {
            Debug.LogError("[MAUViewportVideo] LoadVideoFullScreenVideo: no video name");
            return false;
        }

        m_IsFullScreen = true;
        m_DestroyOnClose = true;
        disableOnStart = false;
        Preload(_strVideoName);

        return m_VideoPlayer != null || m_LoadFailed;
    }

    /// <summary>
    /// Takes a video player from the pool and loads the video, so that opening the viewport plays
    /// it at once. An empty name means the viewport's own video.
    /// </summary>
    public void Preload(string _strVideoName)
    {
        if (!string.IsNullOrEmpty(_strVideoName))
        {
            m_VideoName = _strVideoName;
        }

        if (m_VideoPlayer == null)
        {
            if (MAUWorld.Instance == null || MAUWorld.Instance.VideoManager == null)
            {
                Debug.LogError("[MAUViewportVideo] No video manager to play " + VideoName);
                return;
            }
            m_VideoPlayer = MAUWorld.Instance.VideoManager.Get(IsFullScreen);
            if (m_VideoPlayer == null)
            {
                Debug.LogError("[MAUViewportVideo] No free video player for " + VideoName);
                return;
            }
        }

        if (m_SceneCamera == null)
        {
            SetCamera(m_VideoPlayer.GetCamera());
        }
        m_VideoPlayer.Depth = m_CameraDepth;
        m_VideoPlayer.onVideoFinished = null;

        m_Finished = false;
        m_LoadFailed = false;
        m_PauseRequested = false;
        m_PlayingTime = 0f;
        SetVideoState(VideoState.Loading);

        Debug.Log("[MAUViewportVideo] Load " + VideoName);
        int width = IsFullScreen ? MAUConstants.REFERENCE_RESOLUTION_WIDTH : OriginalWidth;
        int height = IsFullScreen ? MAUConstants.REFERENCE_RESOLUTION_HEIGHT : OriginalHeight;
        m_VideoPlayer.LoadFromStreamingAssetsSync(VideoName, width, height, OnVideoLoaded, hotspotName != null ? hotspotName : string.Empty);
    }

    private void OnVideoLoaded(bool _bSuccess)
    {
        // The player may have been given back while it was loading.
        if (m_VideoPlayer == null || m_Finished)
        {
            return;
        }

        if (!_bSuccess)
        {
            Debug.LogError("[MAUViewportVideo] Video " + VideoName + " could not be loaded");
            m_LoadFailed = true;
            if (State == UIElementState.Hidden)
            {
                // Not open: nothing to keep the player for.
                ReleaseVideoPlayer();
            }
            else
            {
                // An open viewport ends as if the video had played, so nobody waits for it.
                FinishVideo(true, true);
            }
            return;
        }

        SetVideoState(VideoState.Loaded);
        TryPlay();
    }

    private void TryPlay()
    {
        if (!m_PlayRequested || m_VideoPlayer == null || m_VideoState != VideoState.Loaded)
        {
            return;
        }
        m_PlayRequested = false;

        Debug.Log("[MAUViewportVideo] Play " + VideoName);
        m_VideoPlayer.onVideoFinished = OnFinishedVideo;
        m_VideoPlayer.Depth = m_CameraDepth;
        if (!IsFullScreen)
        {
            // The player keeps its camera on this viewport's rect while it animates.
            m_VideoPlayer.referenceViewport = this;
        }
        m_VideoPlayer.Play();
    }

    #endregion

    #region Open and close

    public override void OnOpen(bool fromCenter, bool animate = true)
    {
        m_Finished = false;
        m_ReleaseOnDisable = false;

        if (!m_LoadFailed && (m_VideoPlayer == null || m_VideoState == VideoState.End || m_VideoState == VideoState.NotLoaded))
        {
            Preload(string.Empty);
        }

        if (IsFullScreen && (m_VideoPlayer != null || m_LoadFailed))
        {
            // No frame and no scale animation: the video covers the screen.
            m_State = UIElementState.Visible;
            m_PlayRequested = true;
            TryPlay();
            return;
        }

        if (m_VideoPlayer == null || m_Camera == null || m_LoadFailed)
        {
            // Nothing to show: the viewport stays closed and reports the end at once.
            Debug.LogError("[MAUViewportVideo] " + Name + " cannot play " + VideoName);
            FinishVideo(true, false);
            ReleaseVideoPlayer();
            if (!m_DestroyOnClose)
            {
                gameObject.SetActive(false);
            }
            return;
        }

        m_PlayRequested = true;
        base.OnOpen(fromCenter, animate);
        TryPlay();
    }

    public override void OnClose(bool animate)
    {
        // Closing before the end still reports the end, so nobody keeps waiting for the video.
        FinishVideo(false, false);
        m_PlayRequested = false;

        if (!IsFullScreen)
        {
            m_ReleaseOnDisable = true;
            base.OnClose(animate);
            return;
        }

        // The input semaphore ignores the events of a full-screen viewport, so this end has no
        // begin to match.
        m_State = UIElementState.Hidden;
        ReleaseVideoPlayer();
        MAUMessaging.Send(GameEvent.ViewportCloseAnimationEnds, new object[] { this });

        if (m_DestroyOnClose)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    #endregion

    #region Playback

    public void Pause()
    {
        if (m_VideoState == VideoState.Playing && m_VideoPlayer != null)
        {
            m_VideoPlayer.Pause();
            SetVideoState(VideoState.Paused);
        }
        else if (!m_Finished && (m_VideoState == VideoState.Loading || m_VideoState == VideoState.Loaded))
        {
            // Not playing yet: it pauses as soon as it starts.
            m_PauseRequested = true;
        }
    }

    public void Resume()
    {
        m_PauseRequested = false;
        if (m_VideoState == VideoState.Paused && m_VideoPlayer != null)
        {
            m_VideoPlayer.Resume();
            SetVideoState(VideoState.Playing);
        }
    }

    /// <summary>
    /// Skips the rest of the video: the player announces GameEvent.VideoSkipped (its timed events
    /// flagged runOnSkip still run), then the video ends.
    /// </summary>
    public void Skip()
    {
        if (m_Finished)
        {
            return;
        }
        Debug.Log("[MAUViewportVideo] Skip " + VideoName);
        if (m_VideoPlayer != null)
        {
            m_VideoPlayer.Skip();
        }
        FinishVideo(true, true);
    }

    public void Stop()
    {
        if (m_Finished)
        {
            return;
        }
        Debug.Log("[MAUViewportVideo] Stop " + VideoName);
        if (m_VideoPlayer != null)
        {
            m_VideoPlayer.Stop();
        }
        FinishVideo(true, true);
    }

    /// <summary>
    /// The video shown in this viewport has finished.
    /// </summary>
    public void OnFinishedVideo()
    {
        FinishVideo(true, true);
    }

    private void FinishVideo(bool _bInvokeCallback, bool _bAllowAutoClose)
    {
        if (m_Finished)
        {
            return;
        }
        m_Finished = true;
        m_PlayRequested = false;
        m_PauseRequested = false;

        if (m_VideoPlayer != null)
        {
            m_VideoPlayer.onVideoFinished = null;
            if (m_VideoPlayer.m_videoState == VideoState.Playing || m_VideoPlayer.m_videoState == VideoState.Paused)
            {
                m_VideoPlayer.Stop();
            }
        }

        SetVideoState(VideoState.End);

        if (_bInvokeCallback && onVideoEnds != null)
        {
            OnVideoEnds callback = onVideoEnds;
            onVideoEnds = null;
            callback();
        }

        if (_bAllowAutoClose && m_AutoClose && !IsClosingViewport && (State == UIElementState.Showing || State == UIElementState.Visible))
        {
            if (MAUViewportManager.Instance != null)
            {
                MAUViewportManager.Instance.CloseViewport(this, !IsFullScreen);
            }
            else
            {
                OnClose(false);
            }
        }
    }

    private void SetVideoState(VideoState _state)
    {
        if (m_VideoState == _state)
        {
            return;
        }
        m_VideoState = _state;
        MAUMessaging.Send(GameEvent.VideoStateChange, new object[] { this });
    }

    private void ReleaseVideoPlayer()
    {
        if (m_VideoPlayer == null)
        {
            return;
        }

        MAUVideoPlayer player = m_VideoPlayer;
        m_VideoPlayer = null;
        player.onVideoFinished = null;
        if (m_SceneCamera == null && m_Camera == player.GetCamera())
        {
            // The borrowed camera goes back with the player.
            m_Camera = null;
        }
        if (MAUWorld.Instance != null && MAUWorld.Instance.VideoManager != null)
        {
            MAUWorld.Instance.VideoManager.Release(player);
        }
    }

    #endregion
}
