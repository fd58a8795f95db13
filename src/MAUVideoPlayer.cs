/*
 * Base video player that owns three audio channels and an orthographic camera, and tracks playback
 * through m_videoState. Loading records the requested size and movie name, then reports through a
 * callback. Play lays out the camera and quad and starts WaitForBuffering. Once IsPlaying holds,
 * that coroutine disables the main camera, marks the state Playing, broadcasts
 * VideoPlayerStartPlaying and starts audio after an optional delay. Update then watches for
 * playback to stop, marks End, fires the finish callback once and may return the player to the
 * pool. Most members are virtual and can be overridden.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MAUVideoPlayer : MonoBehaviour
{
    // --- VARIABLES ---

    /// <summary>
    /// Channels are can be overriden and delivered to the MAUVideoPlayer.
    /// By default, MAUVideoPlayer use his own instances.
    /// </summary>
    public MAUChannelFX m_FXChannel;
    public MAUChannelMusic m_MusicChannel;
    public MAUChannelVoice m_VoiceChannel;

    public string m_hotspotName = string.Empty;
    public Camera orthoCamera;

    public string m_movieName;
    /// <summary>
    /// Reference size returned by Width and Height and used for layout in Play. Loading overwrites
    /// it with the requested size.
    /// </summary>
    protected float refWidth = 1920;
    protected float refHeight = 1080;

    public delegate void OnVideoFinished();
    public OnVideoFinished onVideoFinished;

    public delegate void OnVideoLoaded(bool success);

    public VideoState m_videoState = VideoState.NotLoaded;

    /// <summary>
    /// This delay is used to start the audio after the 
    /// video texture is stopped changing in the frame buffer.
    /// </summary>
    public float delayAudioPlayingSeconds = 0;

    private MeshRenderer meshRenderer;
    protected string m_currentMovieNameFullPath;

    protected bool m_hasPlayed = false;
    protected bool autoRelease = false;
    protected bool m_loop = false;

    /// <summary>
    /// Camera depth applied when buffering ends. LoadAndPlayOverlaping sets it from its depth
    /// argument.
    /// </summary>
    public float Depth = 0;

    private string audioFolder;

    /// <summary>
    /// Viewport this player overlays. When set, Update copies its camera rect every frame, and the
    /// end of playback can auto-release the player.
    /// </summary>
    internal MAUIViewport referenceViewport = null;
	
	// --- PROPIEDADES ---

    internal virtual void Awake()
    {
        if (this.orthoCamera != null)
        {
            this.orthoCamera.enabled = false;
            this.orthoCamera.depth = this.Depth;
        }

        this.m_FXChannel = this.gameObject.AddComponent<MAUChannelFX>();
        this.m_MusicChannel = this.gameObject.AddComponent<MAUChannelMusic>();
        this.m_VoiceChannel = this.gameObject.AddComponent<MAUChannelVoice>();

        // Expects at least three AudioSource components on this object, assigned in component
        // order to FX, music and voice. Fewer throws IndexOutOfRangeException.
        AudioSource[] audioSources = GetComponents<AudioSource>();
        this.m_FXChannel.AudioSource = audioSources[0];
        this.m_MusicChannel.AudioSource = audioSources[1];
        this.m_VoiceChannel.AudioSource = audioSources[2];

        meshRenderer = GetComponent<MeshRenderer>();
    }

    internal virtual void OnDestroy()
    {
        Unload();
    }

    internal virtual string GetFullPath(string movieName, string type, bool withExt = true)
    {
        string path = Application.streamingAssetsPath + "/Movies/";
        // Example: movieName "AB123" with type "mp4" gives
        // <streamingAssets>/Movies/MP4/AB/AB123.mp4. A name shorter than two characters makes
        // Substring throw.
        string IDPath = movieName.Substring(0, 2) + "/";
        path += type.ToUpper() + "/";

        return path + IDPath + movieName + (withExt ? "." + type : string.Empty);
    }

    public virtual IEnumerator LoadAudioStreamingAssets()
    {
        Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - LoadAudioStreamingAssets: " + HotspotName);

        if (string.IsNullOrEmpty(audioFolder))
        {
            audioFolder = "Movies/Audio/";
        }

        // Audio lives in a folder named by the first two characters of HotspotName, which falls
        // back to the movie name. The voice clip also carries the current audio language as a
        // suffix.
        string folder = audioFolder + HotspotName.Substring(0, 2) + "/";
        ResourceRequest FXRequest = Resources.LoadAsync<AudioClip>(folder + HotspotName + "_fx");
        ResourceRequest MusicRequest = Resources.LoadAsync<AudioClip>(folder + HotspotName + "_music");
        ResourceRequest VoiceRequest = Resources.LoadAsync<AudioClip>(folder + HotspotName + "_voice_" + MAUWorld.Instance.LanguageManager.currentAudioLanguage);

        while (!FXRequest.isDone && !MusicRequest.isDone && !VoiceRequest.isDone)
        {
            yield return null;
        }

        // A missing clip clears the channel instead of keeping audio from the previous video.
        if (FXRequest.asset != null)
        {
            this.m_FXChannel.AudioSource.clip = FXRequest.asset as AudioClip;
        }
        else
        {
            this.m_FXChannel.AudioSource.clip = null;
        }

        if (MusicRequest.asset != null)
        {
            this.m_MusicChannel.fragments = new AudioClip[] { MusicRequest.asset as AudioClip };
        }
        else
        {
            this.m_MusicChannel.fragments = null;
        }

        if (VoiceRequest.asset != null)
        {
            this.m_VoiceChannel.AudioSource.clip = VoiceRequest.asset as AudioClip;
        }
        else
        {
            this.m_VoiceChannel.AudioSource.clip = null;
        }
    }

    public virtual IEnumerator LoadFromStreamingAssets(string movieName, int width, int height, OnVideoLoaded onVideoLoaded = null, string hotspotName = "")
    {
        bool success = false;

        this.m_videoState = VideoState.Loading;
        this.refWidth = width;
        this.refHeight = height;
        this.m_movieName = movieName;
        Debug.Log("[MAUVideoPlayer] Load: " + movieName);

        // The base load waits one frame, then marks the state Loaded and invokes the callback.
        yield return null;

        this.m_videoState = VideoState.Loaded;
        if (onVideoLoaded != null)
            onVideoLoaded(success);
    }

    /// <summary>
    /// Returns at once. Loading runs as a coroutine on this component, and the result arrives
    /// through onVideoLoaded.
    /// </summary>
    public virtual void LoadFromStreamingAssetsSync(string movieName, int width, int height, OnVideoLoaded onVideoLoaded = null, string hotspotName = "")
    {
        StartCoroutine(LoadFromStreamingAssets(movieName, width, height, onVideoLoaded, hotspotName));
    }

    public virtual void Unload()
    {
        // Unloading stops playback first. A player that is already NotLoaded is left untouched.
        if (this.m_videoState != VideoState.NotLoaded)
        {
            Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Unload: " + this.m_movieName);
            this.Stop();
            this.m_videoState = VideoState.NotLoaded;
        }
    }

    public virtual void Play(Rect? viewportRect = null)
    {
        Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Play: " + this.m_movieName);

        if(this.orthoCamera != null)
        { 
            this.orthoCamera.enabled = true;

            if (viewportRect == null)
            {
                // The default rect centres the video in reference space. Example: refWidth 1920
                // and refHeight 1080 on a 1920x1200 screen give height 1200, so the rect is (0,
                // -60, 1920, 1080).
                float height = Screen.height * this.refWidth / Screen.width;
                viewportRect = new Rect(this.refWidth * 0.5f - Width * 0.5f, this.refHeight * 0.5f - Height * 0.5f - (height - this.refHeight) * 0.5f, Width, Height);
            }

            float ratio = Screen.width / this.refWidth;
            Vector2 screenPos = new Vector2(Mathf.RoundToInt(viewportRect.Value.x),
                Mathf.RoundToInt(this.refHeight - viewportRect.Value.height - viewportRect.Value.y));
            
            if (referenceViewport == null)
            {
                
                orthoCamera.rect = MAUWorld.Instance.Veil.orthoCamera.rect;
            }
            else
            {
                orthoCamera.rect = referenceViewport.ViewportCamera.rect;
            }
            
            Vector3 scale = transform.localScale;
            // Sets the x scale to aspect times the y scale. The NaN check below leaves the scale
            // unchanged when the aspect is not a number.
            scale.x = orthoCamera.aspect * scale.y;

            // guapura para no petar 
            if (!Single.IsNaN(scale.x))
                transform.localScale = scale;

            if (referenceViewport == null)
            {
                // Without a reference viewport, the quad is scaled to the whole orthographic view,
                // which is 2 × orthographicSize tall. For example, size 5 and aspect 16/9 give
                // about 17.8 × 10.
                transform.localScale = new Vector3(orthoCamera.aspect * orthoCamera.orthographicSize * 2, 
                    orthoCamera.orthographicSize * 2, 0.1f);
            }
        }
        
        StartCoroutine(WaitForBuffering());
    }

    internal virtual IEnumerator WaitForBuffering()
    {
        // IsPlaying is virtual. The loop logs and waits one frame at a time until it reports true.
        while (!this.IsPlaying)
        {
            Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Buffering: " + this.m_movieName);
            yield return null;
        }

        if(Camera.main != null)
        {
            // Disables whichever camera is Camera.main, leaving the player's orthographic camera
            // at Depth.
            Camera.main.enabled = false;
        }

        orthoCamera.depth = Depth;

        Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Playing: " + this.m_movieName);
		
        m_videoState = VideoState.Playing;
        MAUMessaging.Send(GameEvent.VideoPlayerStartPlaying, this);
		m_hasPlayed = true;
		
		// With a delay of zero or less, audio starts in the same frame that the state turns
		// Playing.
		if(this.delayAudioPlayingSeconds > 0)
		{
			yield return new WaitForSeconds(this.delayAudioPlayingSeconds);
		}
		PlayAudio();
    }

    public virtual void Pause()
    {
        Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Pause: " + this.m_movieName);

        this.m_FXChannel.Pause();
        this.m_MusicChannel.Pause();
        this.m_VoiceChannel.Pause();

        this.m_videoState = VideoState.Paused;
    }

    public virtual void Resume()
    {
        Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Resume: " + this.m_movieName);

        this.m_FXChannel.Resume();
        this.m_MusicChannel.Resume();
        this.m_VoiceChannel.Resume();

        this.m_videoState = VideoState.Playing;
    }

    public virtual void Stop()
    {
        
        // Only a Playing or Paused player stops its audio and becomes Stopped. The hotspot name is
        // cleared in every case, so HotspotName falls back to the movie name.
        if (this.m_videoState == VideoState.Playing || this.m_videoState == VideoState.Paused)
        {
            Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Stop: " + this.m_movieName);

            StopAudio();

            this.m_videoState = VideoState.Stopped;
        }

        this.m_hotspotName = string.Empty;
    }

    public virtual void Skip()
    {
        Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Skip: " + this.m_movieName);
        // The skip message goes out before Stop, so listeners still see the player Playing or
        // Paused.
        MAUMessaging.Send(GameEvent.VideoSkipped, this.m_movieName);
        Stop();
    }

    public Camera GetCamera()
    {
        return orthoCamera;
    }

    public virtual float Width
    {
        get { return this.refWidth; }
    }

    public virtual float Height
    {
        get { return this.refHeight; }
    }

    public virtual MeshRenderer MeshRenderer 
    {
        get {return this.meshRenderer; }
        set { this.meshRenderer = value; }
    }


    public virtual void LoadAndPlayOverlaping(string movieName, MAUIViewport vp, int depth, bool _autoRelease, OnVideoFinished _onVideoFinished = null)
    {
        referenceViewport = vp;
        // Links the viewport to this player. Reset clears that link only if it still points here.
        vp.OverlapedVideo = this;

        Debug.Log("[MAUVideoPlayer]" + base.name + " - " + movieName);
        
        LoadAndPlayOverlaping(movieName, vp.ViewportCamera.rect, depth, _autoRelease, _onVideoFinished);
    }
    
    public virtual void LoadAndPlayOverlaping(string movieName, Rect rect, int depth, bool _autoRelease, OnVideoFinished _onVideoFinished = null)
    {
        Debug.Log("[MAUVideoPlayer]" + gameObject.name + " - LoadAndPlayOverlaping: " + m_movieName);

        Depth = depth;
        orthoCamera.rect = rect;

        Vector3 scale = transform.localScale;
        scale.x = orthoCamera.aspect * scale.y;
        transform.localScale = scale;

        // The load size is the rect's share of the screen in pixels. For example, a rect 0.5 wide
        // on a 1920-pixel screen loads at 960.
        StartCoroutine(LoadFromStreamingAssets(movieName, (int)(rect.width * Screen.width), (int)(rect.height * Screen.height), (success) => 
        {
            orthoCamera.enabled = true;
            Play(rect);
            // autoRelease and onVideoFinished are set after Play, inside the load callback, which
            // ignores the success flag.
            autoRelease = _autoRelease;
            onVideoFinished = _onVideoFinished;

			if(MAUViewportManager.Instance.CurrentViewport != null)
			{
				MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Hide();
			}
        }
        ));
    }

    internal virtual void Update() 
    {
        if (this.m_hasPlayed)
        {
            // Stopped counts here too, so a Stop or Skip after playback also leads to End on the
            // next frame. The callback is cleared after its call so it fires once.
            if (this.m_videoState == VideoState.Playing || this.m_videoState == VideoState.Stopped)
            {
                if (!IsPlaying)
                {
                    Debug.Log("[MAUVideoPlayer]" + gameObject.name + " - End: " + m_movieName);

                    m_videoState = VideoState.End;

                    if (onVideoFinished != null)
                    {
                        onVideoFinished();
                        onVideoFinished = null;
                    }

                    if (MAUViewportManager.Instance.CurrentViewport != null && !MAUWorld.Instance.UIController.ViewportUI.HotspotsController.IsShowing)
                    {
                        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show(MAUViewportManager.Instance.CurrentViewport as MAUViewport3D);
                    }
					
					// Auto-release happens only for a reference viewport that is not full screen
					// and only with autoRelease set. A video viewport is notified before the
					// player returns to the pool.
					if (referenceViewport != null && !referenceViewport.IsFullScreen && autoRelease == true) {
                        if (referenceViewport is MAUViewportVideo)
                        {
                            ((MAUViewportVideo) referenceViewport).OnFinishedVideo();
                        }
                        
                        MAUWorld.Instance.VideoManager.Release(this);
					}
                }
            }
        }

        // Runs every frame, so the camera rect and the aspect-based x scale follow the reference
        // viewport's camera as it changes.
        if (referenceViewport != null)
        {
            if (referenceViewport.ViewportCamera != null)
            {
                orthoCamera.rect = referenceViewport.ViewportCamera.rect;
                Vector3 scale = transform.localScale;
                scale.x = orthoCamera.aspect * scale.y;
                transform.localScale = scale;
            }
            else
            {
                Debug.LogError("[MAUVideoPlayer] ViewportCamera is NULL!");
            }
        }
    }

	internal virtual void PlayAudio()
    {
		// Each channel's AudioSource volume is set back to 1 before it plays, whatever value it
		// was left at.
		m_FXChannel.AudioSource.volume = 1;
		m_FXChannel.Play(0);
        m_MusicChannel.AudioSource.volume = 1;
		m_MusicChannel.Play(0);
        m_VoiceChannel.AudioSource.volume = 1;
		m_VoiceChannel.Play(0);

		
	}

	public virtual void StopAudio()
	{
		
		if (this.m_FXChannel != null)
        {
            this.m_FXChannel.Stop();
        }

        if (this.m_MusicChannel != null)
        {
            this.m_MusicChannel.Stop();
        }
        if (this.m_VoiceChannel != null)
        {
            this.m_VoiceChannel.Stop();
        }

	}
    public virtual void Reset()
    {
        // MAUVideoManager.Release calls this after Unload. It clears the callback, auto-release,
        // play history and loop so the next user starts fresh.
        onVideoFinished = null;
        autoRelease = false;
        m_hasPlayed = false;
        Loop = false;
        m_videoState = VideoState.NotLoaded;
        if (referenceViewport != null && referenceViewport.OverlapedVideo == this)
        {
            referenceViewport.OverlapedVideo = null;
        }
        referenceViewport = null;

        orthoCamera.gameObject.SetActive(true);
        orthoCamera.depth = -10;
    }

    public virtual bool AutoRelease
    {
        get { return autoRelease; }
    }

    public string HotspotName
    {
        get { return m_hotspotName != string.Empty ? m_hotspotName : m_movieName; }
    }

    public virtual bool HasPlayed { get { return m_hasPlayed; } }

    public virtual bool IsLoading { get { return this.m_videoState == VideoState.Loading; } }

    public virtual bool Loop
    {
        get { return this.m_loop; }
        set { m_loop = value; }
    }

    public virtual bool IsPlaying { get { return this.m_videoState == VideoState.Playing; } }
}
