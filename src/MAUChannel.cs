/*
 * Wraps the AudioSource on the same GameObject and drives it from messaging events that start,
 * stop, fade, pan, or pause and resume sound. Each event handler acts only when the event's sound
 * type equals this channel's soundType and its name matches either the GameObject name or the
 * current clip name. Fades are stored as a MAUAnimatedFloat and sampled every 0.1 seconds through
 * InvokeRepeating until they finish. In Start the channel registers with the world's sound
 * controller, either at once or when the world-initialized event arrives, and it unregisters in
 * OnDestroy. Subclasses set soundType in their Awake and override Play, Stop and Fade to track
 * state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MAUChannel : MonoBehaviour
{
	public enum MAUChannelState
	{
		Idle,
		Playing,
		Waiting
	}
	/// <summary>
	/// Read here only by the music check in OnStartSound and set to Idle when music fades to zero;
	/// subclasses maintain it for their own types.
	/// </summary>
	public MAUChannelState state = MAUChannelState.Idle;
	public MAUSoundType soundType;
	/// <summary>
	/// Applied to the AudioSource in Awake and again whenever a matching StartSound event plays the
	/// channel.
	/// </summary>
	public float volume = 1;
	public float fadeInTime = 3;
	public MAUEasingType fadeInEase = MAUEasingType.SineEaseIn;

	public float fadeOutTime = 3;
	public MAUEasingType fadeOutEase = MAUEasingType.SineEaseOut;

    public enum PlayOnSpeakerMode
    {
        None,
        Solo,
        BothChannels
    }
    public PlayOnSpeakerMode m_playOnPadSpeakerMode = PlayOnSpeakerMode.None;

	/// <summary>
	/// OnLevelLoaded applies the first entry whose levelName equals the active scene name.
	/// </summary>
	public List<AudioSourceConfiguration> audioSourceConfiguration = new List<AudioSourceConfiguration>();

	protected AudioSource audioSource;
	public AudioSource AudioSource
	{
		get { return audioSource; }
		set { audioSource = value; }
	}

	protected bool isPaused;

	/// <summary>
	/// Interval in seconds between ProcessFade samples.
	/// </summary>
	const float fadeRefreshRate = 0.1f;
	/// <summary>
	/// Holds the current fade and is replaced on every call to Fade.
	/// </summary>
	MAUAnimatedFloat aniFade;

	/// <summary>
	/// Both defaults are captured in Awake after volume is applied, so ResetDefault restores the
	/// inspector volume and the original reverb mix.
	/// </summary>
	private float m_defaultVolume;
	private float m_defaultReverb;

	public bool IsPlaying
	{
		get
		{
			// Reads the AudioSource directly and does not consult isPaused.
			return AudioSource.isPlaying;
		}
	}

	public bool IsPaused
	{
		get
		{
			return isPaused;
		}
	}

	#region MonoBehaviour

	/// <summary>
	/// Subclasses call this first and then overwrite soundType, so their type is the one the
	/// handlers compare against.
	/// </summary>
	public virtual void Awake()
	{
		// Set a generic sound type (overriden by child classes)
		soundType = MAUSoundType.Generic;

		MAUMessaging.AddListener(GameEvent.StartSound, OnStartSound);
		MAUMessaging.AddListener(GameEvent.StopSound, OnStopSound);
		MAUMessaging.AddListener(GameEvent.FadeSound, OnFadeSound);
		MAUMessaging.AddListener(GameEvent.PanSound, OnPanSound);
		MAUMessaging.AddListener(GameEvent.UserPauseResumeVideo, OnUserPauseResumeVideo);

		audioSource = gameObject.GetComponent<AudioSource>();
		AudioSource.playOnAwake = false;
		AudioSource.volume = volume;

		m_defaultVolume = AudioSource.volume;
		m_defaultReverb = AudioSource.reverbZoneMix;
	}

	void Start()
	{
		// Registration needs the world's SoundController, so it waits for the initialized event if
		// the world is not yet loaded.
		if (MAUWorld.isLoaded)
		{
			MAUWorld.Instance.SoundController.RegisterChannel(this);
		}
		else
		{
			MAUMessaging.AddListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized, true);
		}
	}

	bool OnMAUWorldInitialized(GameEvent gameEvent, object[] param)
	{
		MAUWorld.Instance.SoundController.RegisterChannel(this);
		return false;
	}

	public virtual void OnDestroy()
	{
		MAUWorld.Instance.SoundController.UnregisterChannel(this);

		MAUMessaging.RemoveListener(GameEvent.StartSound, OnStartSound);
		MAUMessaging.RemoveListener(GameEvent.StopSound, OnStopSound);
		MAUMessaging.RemoveListener(GameEvent.FadeSound, OnFadeSound);
		MAUMessaging.RemoveListener(GameEvent.PanSound, OnPanSound);
		MAUMessaging.RemoveListener(GameEvent.UserPauseResumeVideo, OnUserPauseResumeVideo);
	}

	void RegisterChannel()
	{
	}

	#region MAUMessaging

	//---------------------------------------------------------
	bool OnStartSound(GameEvent gameEvent, object[] param)
	{
		// The param layout is type, clip or object name, an optional fade flag and an optional
		// start time in seconds.
		if (param == null || (param != null && param.Length == 0))
		{
			return false;
		}
		
		MAUSoundType _type = (MAUSoundType)param[0];
		string _clipName = (string)param[1];
		
		bool _fade = false;
		if (param.Length > 2)
		{
			_fade = (bool)param[2];
		}
		
		if (_type == soundType)
		{
			if (_clipName == gameObject.name ||
			    
			    (AudioSource != null &&
			     AudioSource.clip != null &&
			     _clipName == AudioSource.clip.name))
			{
				// Music that is already Playing or Waiting is not restarted, but the event still
				// reports true.
				if(soundType == MAUSoundType.Music)
				{
					if(state == MAUChannelState.Playing || state == MAUChannelState.Waiting)
						return true;
				}

				// While general sound is paused, nothing starts, yet the event still counts as
				// handled.
				if( MAUWorld.Instance.SoundController.GeneralSoundPaused )
					return true;

				// The volume is reset before FadeIn because FadeIn fades from 0 up to the current
				// volume; with volume 0.8 the fade runs from 0 to 0.8 over fadeInTime.
				AudioSource.volume = volume;
				if (_fade)
				{
					FadeIn();
				}
				Play();
				
				if (param.Length > 3)
				{
					// The seek is applied after Play so that it lands on the started source.
					AudioSource.time = (float)param[3];
				}

				return true;
			}
		}
		return false;
	}

	//---------------------------------------------------------
	bool OnStopSound(GameEvent gameEvent, object[] param)
	{
		// The param layout is type and name; a match turns off looping and stops the source, and
		// the handler returns false even then.
		if (param == null || (param != null && param.Length == 0))
		{
			return false;
		}
		
		MAUSoundType _type = (MAUSoundType)param[0];
		string _clipName = (string)param[1];
		
		if (_type == soundType)
		{
			if (_clipName == gameObject.name ||
			    (AudioSource != null &&
			     AudioSource.clip != null &&
			     _clipName == AudioSource.clip.name))
			{
				if (AudioSource != null)
				{
					if (AudioSource.clip != null)
					{
						AudioSource.loop = false;
					}
					Stop();
				}
			}
		}
		return false;
	}

	//---------------------------------------------------------
	bool OnFadeSound(GameEvent gameEvent, object[] param)
	{
		if (param == null || (param != null && param.Length == 0))
		{
			return false;
		}

		MAUSoundType _type = (MAUSoundType)param[0];
		string _clipName = (string)param[1];
		// The param layout is type, name, target volume and fade time in seconds, where 0 selects
		// fadeInTime or fadeOutTime.
		float _volume = (float)param[2];
		float _fadeTime = (float)param[3];

		if (_type == soundType)
		{
			if (_clipName == gameObject.name ||
			    (AudioSource != null &&
			     AudioSource.clip != null &&
			     _clipName == AudioSource.clip.name))
			{
				Fade(AudioSource.volume, _volume, _fadeTime);

				// Marking faded-out music as Idle lets a later StartSound for it pass the
				// Playing/Waiting check.
				if(soundType == MAUSoundType.Music && _volume == 0)
				{
					state = MAUChannelState.Idle;
				}

				return true;
			}
		}
		return false;
	}

	//---------------------------------------------------------
	bool OnPanSound(GameEvent gameEvent, object[] param)
	{
		if (param == null || (param != null && param.Length == 0))
		{
			return false;
		}
		
		MAUSoundType _type = (MAUSoundType)param[0];
		string _clipName = (string)param[1];
		float _pan = (float)param[2];
		
		if (_type == soundType)
		{
			if (_clipName == gameObject.name ||
			    (AudioSource != null &&
			     AudioSource.clip != null &&
			     _clipName == AudioSource.clip.name))
			{
				// panStereo runs from -1 (left) to 1 (right).
				AudioSource.panStereo = _pan;
				return true;
			}
		}
		return false;
	}

	//---------------------------------------------------------
	bool OnUserPauseResumeVideo(GameEvent gameEvent, object[] param)
	{
		// Only a single boolean parameter is acted on: true pauses, false resumes.
		if( param != null && param.Length == 1 )
		{
			bool paused = (bool)param[0];
			if( paused )
				Pause();
			else
				Resume();
		}
		
		return false;
	}

	#endregion
	#endregion

	/// <summary>
	/// First ResetDefault clears the clip and restores the default volume. Then the first mixer
	/// group matching the type's name is picked, the volume is set, any fade is started, the clip
	/// is assigned and playback begins at seekTimeSeconds. A negative _volume, such as the default
	/// -1, means the volume field is used. Without an AudioMixer on the controller, nothing plays
	/// and only a warning is logged.
	/// </summary>
	public void Play(MAUSoundType type, AudioClip clip, bool fadeIn = false, float seekTimeSeconds = 0, float _volume = -1, bool forceStart = false)
	{
		if( MAUWorld.Instance.SoundController.GeneralSoundPaused && !forceStart )
			return;

		ResetDefault();

		if (MAUWorld.Instance.SoundController.AudioMixer != null)
		{
			// Get mixer group for that type
			UnityEngine.Audio.AudioMixerGroup[] mixerGroups = MAUWorld.Instance.SoundController.AudioMixer.FindMatchingGroups(type.ToString());
			
			// Found group
			if (mixerGroups.Length > 0)
				AudioSource.outputAudioMixerGroup = mixerGroups[0];
			else Debug.LogError("[MAUSoundPlayOnce] No se ha encontrado el mixing group: " + type.ToString());

			AudioSource.volume = (_volume >= 0)? _volume : volume;

			if (fadeIn)
			{
				FadeIn();
			}

			// Interface sounds get no reverb-zone mix; ResetDefault restores the default on the
			// next call.
			if (type == MAUSoundType.Interface)
			{
				AudioSource.reverbZoneMix = 0;
			}
			
			AudioSource.clip = clip;

			Play(0, forceStart);
			AudioSource.time = seekTimeSeconds;
		} else {
			Debug.LogWarning("[MAUChannel] No hay MAUSoundController, puede ser que MAUWorld aun no se haya inicializado");
		}
	}

	/// <summary>
	/// Multiplies the current volume by the controller's per-category level; Ambience shares the FX
	/// level, and other types stay unchanged.
	/// </summary>
	void ScaleVolume()
	{
		switch (soundType)
		{
			case MAUSoundType.Ambience:
			case MAUSoundType.FX: AudioSource.volume *= MAUWorld.Instance.SoundController.FXVolume; break;
			case MAUSoundType.Music: AudioSource.volume *= MAUWorld.Instance.SoundController.MusicVolume; break;
			case MAUSoundType.Voice: AudioSource.volume *= MAUWorld.Instance.SoundController.VoiceVolume; break;
		}
	}

	public virtual void PlayFromEvent()
	{
		Play();
	}

	/// <summary>
	/// Blocked while general sound is paused unless forceStart is set; it clears the pause flag so
	/// that Resume does not later call UnPause.
	/// </summary>
	public virtual void Play(float time = 0, bool forceStart = false)
	{
		if( MAUWorld.Instance.SoundController.GeneralSoundPaused && !forceStart )
			return;
		isPaused = false;
		AudioSource.Play();
	}

	public virtual void Stop()
	{
		isPaused = false;
		AudioSource.Stop();
	}

	/// <summary>
	/// Pauses only a source that is actually playing and not already paused, and the flag it sets
	/// is what allows Resume to call UnPause.
	/// </summary>
	public virtual void Pause()
	{
		if (IsPlaying && !isPaused)
		{
			isPaused = true;
			AudioSource.Pause();
		}
	}

	public virtual void Resume()
	{
		if (isPaused)
		{
			isPaused = false;
			AudioSource.UnPause();
		}
	}

	/// <summary>
	/// Restores the values captured in Awake and drops the clip and looping, so each Play with a
	/// clip starts from a known state.
	/// </summary>
	public void ResetDefault()
	{
		isPaused = false;
		AudioSource.clip = null;
		AudioSource.loop = false;
		AudioSource.volume = m_defaultVolume;
		AudioSource.reverbZoneMix = m_defaultReverb;
	}

	/// <summary>
	/// Called when a level is loaded.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		OnLevelLoaded(level);
	}

	/// <summary>
	/// Load configuration for the channel
	/// </summary>
	protected virtual void OnLevelLoaded(int level)
	{
		// The level index is ignored; the entry is matched against the active scene's name, and if
		// none matches the AudioSource is left untouched.
		AudioSourceConfiguration config = null;
		
		foreach (AudioSourceConfiguration _config in audioSourceConfiguration)
		{
			if (_config.levelName.Equals(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name))
			{
				config = _config;
				break;
			}
		}

		if (config != null)
		{
			// The AudioSource is fetched here if the field is still unset.
			if (AudioSource == null)
			{
				audioSource = gameObject.GetComponent<AudioSource>();
			}

			AudioSource.volume = config.volume;
			AudioSource.pitch = config.pitch;
			AudioSource.panStereo = config.panStereo;
			AudioSource.spatialBlend = config.spatialBlend;
			AudioSource.reverbZoneMix = config.reverbZoneMix;
		}
	}

	#region Fading

	/// <summary>
	/// Fades from silence up to the volume already on the source, over fadeInTime.
	/// </summary>
	public void FadeIn()
	{
		if(AudioSource != null)
			Fade(0, AudioSource.volume);
	}
	
	/// <summary>
	/// Fades to zero, and reaching zero makes ProcessFade stop the source.
	/// </summary>
	public void FadeOut(float fadeTime = 0)
	{
		if(AudioSource != null)
			Fade(AudioSource.volume, 0, fadeTime);
	}

	/// <summary>
	/// The start volume is applied at once, and a target above zero starts playback if the source
	/// is idle. A zero fadeTime and the easing are both chosen by direction, with equal volumes
	/// counting as a fade-out. For example, Fade(1, 0) uses fadeOutTime 3 with SineEaseOut.
	/// Sampling begins immediately and repeats every fadeRefreshRate seconds.
	/// </summary>
	public virtual void Fade(float initVolume, float endVolume, float fadeTime = 0.0f)
	{
		if (AudioSource == null)
		{
			return;
		}

		AudioSource.volume = initVolume;
		if (endVolume > 0 && !IsPlaying)
		{
			Play();
		}

		if (fadeTime == 0)
		{
			fadeTime = (initVolume < endVolume) ? fadeInTime : fadeOutTime;
		}

		aniFade = new MAUAnimatedFloat(initVolume, endVolume, fadeTime,
		                               (initVolume < endVolume) ? fadeInEase : fadeOutEase);
		InvokeRepeating("ProcessFade", 0, fadeRefreshRate);
	}

	/// <summary>
	/// Copies the eased value to the source each tick; once done it snaps to the end value, stops
	/// the source if that value is 0, and cancels the repetition.
	/// </summary>
	void ProcessFade()
	{
		AudioSource.volume = aniFade.Value;
		if (aniFade.IsDone)
		{
			AudioSource.volume = aniFade.EndValue;
			if (aniFade.EndValue == 0)
			{
				AudioSource.Stop();
			}
			CancelInvoke("ProcessFade");
		}
	}
	#endregion

	/// <summary>
	/// Hook with no behaviour here; MAUChannelAmbience overrides it to restore its playing state.
	/// </summary>
	public virtual void DoAfterLoad()
	{
	}
}
