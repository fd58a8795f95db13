using UnityEngine;
using System.Collections;
using RenderHeads.Media.AVProVideo;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(AudioSource))]
public class MAUVideoPlayer_AVPro : MAUVideoPlayer
{
	public MediaPlayer mediaplayer;
	bool loop = false;
	private VideoState m_internalState = VideoState.Stopped;
	private bool m_loadError = false;

	//-------------------------------------------------------------------------------------------------
	//
	//	METODOS PÚBLICOS
	//
	//-------------------------------------------------------------------------------------------------
    public override IEnumerator LoadFromStreamingAssets(string movieName, int width, int height, OnVideoLoaded onVideoLoaded = null, string hotspotName = "")
    {
		m_videoState = VideoState.Loading;
		m_loadError = false;
		bool success = false;

		refWidth = width;
		refHeight = height;
		m_movieName = movieName;
		m_hotspotName = hotspotName;

		// Esperar a la inicialización
		while(!MediaPlayer.Initialized)
		{
			Debug.LogWarning("[MAUVideoPlayer_AVPro] Esperando a inicializacion de AVPro");
			yield return null;
		}

		Debug.Log("[MAUVideoPlayer]" + gameObject.name + " - LoadFromStreamingAssets: " + movieName);
		if(mediaplayer.OpenVideoFromFile(MediaPlayer.FileLocation.RelativeToPeristentDataFolder, "Movies/Mobile/"+movieName.Substring(0,2)+"/"+movieName+".mp4", false))
		{
			success = true;
			mediaplayer.Control.SetLooping(Loop);
			mediaplayer.Events.RemoveAllListeners();
			mediaplayer.Events.AddListener(OnVideoEvent);

			// Carga efectos y musica
			yield return StartCoroutine(LoadAudioStreamingAssets());

			while(m_videoState != VideoState.Loaded && !m_loadError)
			{
				Debug.Log("[MAUVideoPlayer] " + gameObject.name + " - Loading: " + m_movieName);
				yield return null;
			}
			if(m_loadError)
				success = false;
		}

		if(onVideoLoaded!=null)
			onVideoLoaded(success);
    }
    
    //-----------------------------------------------------------------------------------------------------------------------
    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
	{
		if(mp != this.mediaplayer)
			return;
	
		Debug.Log("[MAUVideoPlayer_AVPro] EVENT("+this.name+"): "+et.ToString());

		switch(et)
		{
			case MediaPlayerEvent.EventType.Started:
			{
				m_internalState = VideoState.Playing; 
				break;
			}
			case MediaPlayerEvent.EventType.FinishedPlaying:
			{
				m_internalState = VideoState.Stopped;
				break;
			}
			case MediaPlayerEvent.EventType.ReadyToPlay:
			{
				m_videoState = VideoState.Loaded;
				break;
			}
			case MediaPlayerEvent.EventType.Error:
			{
				m_loadError = true;
				break;
			}
		}
	}


	//-------------------------------------------------------------------------------------------------
	//
	//	PROPIEDADES
	//
	//-------------------------------------------------------------------------------------------------
	public override bool Loop
	{
		set
		{
			base.Loop = value;
			if(mediaplayer.Control != null)
				mediaplayer.Control.SetLooping(value);
		}

		get
		{
			return base.Loop;
		}
	}

	//-----------------------------------------------------------------------------------------------------------------------
    public override void Play(Rect? viewportRect = null)
    {
    	base.Play(viewportRect);
		if(mediaplayer.Control != null)
			mediaplayer.Play();
	}

	//-----------------------------------------------------------------------------------------------------------------------
    public override bool IsPlaying
    {
		get 
		{
			return m_internalState == VideoState.Playing;
		}
    }

	//-----------------------------------------------------------------------------------------------------------------------
    public override void Pause()
    {
    	base.Pause();
		if(mediaplayer.Control != null)
			mediaplayer.Pause();
	}

	//-----------------------------------------------------------------------------------------------------------------------
    public override void Resume()
    {
    	base.Resume();
		if(mediaplayer.Control != null)
			mediaplayer.Play();
	}

	//-----------------------------------------------------------------------------------------------------------------------
    public override void Stop()
    {
    	base.Stop();
		if(mediaplayer.Control != null)
		{
			mediaplayer.Stop();
			m_internalState = VideoState.Stopped; 
		}
	}
	
	//-----------------------------------------------------------------------------------------------------------------------
    public override void Unload()
    {
		base.Unload();
		if(mediaplayer != null)
			mediaplayer.CloseVideo();
		m_FXChannel.AudioSource.clip 	= null;
		m_MusicChannel.AudioSource.clip = null;
		m_VoiceChannel.AudioSource.clip = null;
	}

	//-----------------------------------------------------------------------------------------------------------------------
    public override MeshRenderer MeshRenderer
    {
        set
		{
            base.MeshRenderer = value;
            this.GetComponent<ApplyToMesh>().MeshRenderer = value;
        }

        get
		{
            return base.MeshRenderer;
        }
    }

	//-----------------------------------------------------------------------------------------------------------------------
	public void Seek(float time)
	{
		mediaplayer.Control.Seek(time * 1000);
		m_FXChannel.AudioSource.time    = time;
		m_MusicChannel.AudioSource.time = time;
		m_VoiceChannel.AudioSource.time = time;
	}
	
	public float currentTime
	{
		get
		{
			return mediaplayer.Control.GetCurrentTimeMs() / 1000.0f;
		}
    }
	
	//-----------------------------------------------------------------------------------------------------------------------
	public float length
	{
        get
		{
            return mediaplayer.Info.GetDurationMs() / 1000.0f;
        }
	}

	//-----------------------------------------------------------------------------------------------------------------------
    public override float Width
    {
        get
		{
#if UNITY_SWITCH
			return Screen.width;
#else
            return mediaplayer.Info.GetVideoWidth();
#endif
		}
    }

	//-----------------------------------------------------------------------------------------------------------------------
    public override float Height
    {
        get
		{
#if UNITY_SWITCH
			return Screen.height;
#else
			return mediaplayer.Info.GetVideoHeight(); 
#endif
		}
    }
}
