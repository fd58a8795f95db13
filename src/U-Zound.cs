/// <summary>
/// Runs in-game sound through several Unity components: looping music and random-effect channels
/// that replay clips after random pauses, a voice channel, animator-state and animation-event hooks
/// that fire one-shot sounds, and a persistent controller that owns the mixer, the voices and the
/// channels of each scene block. On each fully loaded level, the controller takes the block from
/// the scene name, instantiates that block's sound prefab, and after a saved game calls DoAfterLoad
/// on every channel in it. Music channels write their state into a world incident named "Audio_"
/// plus their name and rebuild from it in DoAfterLoad. The controller's GeneralSoundPaused flag
/// freezes the wait countdown of both music and effect channels.
/// </summary>
public class MAUChannelMusic : MAUChannel {
  public UnityEngine.AudioClip[] fragments;
  public int currentFragmentIndex;
  public System.Collections.Generic.List<string> scenesAvailableOn;
  public System.Collections.Generic.List<string> removeSceneFromAvailableListWhenIncident;
  /// <summary>
  /// Bounds in seconds for the random pause between the end of one fragment and the start of the
  /// next; Random.Range picks a float between them.
  /// </summary>
  public float minWaitingTime = 60;
  public float maxWaitingTime = 120;
  /// <summary>
  /// Set only while the channel is suspended: Suspend fills it and Restore clears it, so HasValue
  /// doubles as the "suspended" flag for this channel and for the saved incident.
  /// </summary>
  private System.Nullable<MAUChannel.MAUChannelState> backupState;
  private int backupFragmentIndex;
  /// <summary>
  /// Playback position captured at suspension, used to resume the same fragment at the same point.
  /// </summary>
  private float backupTime;
  /// <summary>
  /// Seconds left before the next fragment starts; counts down only in Waiting state and only while
  /// general sound is not paused.
  /// </summary>
  private float waitingTime;
  public  MAUChannelMusic() {
  }
  public override void Awake() {
    base.Awake();
    soundType = MAUSoundType.Music;
    // The three listeners let other code suspend music for a fixed time, or suspend and restore
    // one channel by its GameObject name.
    MAUMessaging.AddListener(GameEvent.SuspendAmbienceMusicDuring, new MAUMessaging.Callback(OnSuspendAmbienceMusicDuring), false);
    MAUMessaging.AddListener(GameEvent.SuspendMusic, new MAUMessaging.Callback(OnSuspendMusic), false);
    MAUMessaging.AddListener(GameEvent.RestoreMusic, new MAUMessaging.Callback(OnRestoreMusic), false);
  }
  public override void OnDestroy() {
    base.OnDestroy();
    MAUMessaging.RemoveListener(GameEvent.SuspendAmbienceMusicDuring, new MAUMessaging.Callback(OnSuspendAmbienceMusicDuring));
    MAUMessaging.RemoveListener(GameEvent.SuspendMusic, new MAUMessaging.Callback(OnSuspendMusic));
    MAUMessaging.RemoveListener(GameEvent.RestoreMusic, new MAUMessaging.Callback(OnRestoreMusic));
    // Drops this channel's saved-state incident so it does not outlive the channel.
    MAUWorld.Instance.UnregisterIncident("Audio_" + name);
  }
  /// <summary>
  /// Does nothing when there are no fragments; otherwise starts the fragment at
  /// currentFragmentIndex from the given offset and records the new Playing state in the incident.
  /// </summary>
  public override void Play(float time = 0f, bool forceStart = false) {
    if (fragments != null && fragments.Length > 0) {
      AudioSource.clip = fragments[currentFragmentIndex];
      AudioSource.volume = volume;
      base.Play(time, forceStart);
      // The offset is set again on the AudioSource after base.Play so that resumed playback starts
      // at the stored time.
      AudioSource.time = time;
      state = MAUChannel.MAUChannelState.Playing;
      SaveChannelState();
    }
  }
  /// <summary>
  /// Small state machine: Playing turns into Waiting once the clip has ended by itself (not
  /// paused), and Waiting turns back into Playing with a different fragment when the timer runs
  /// out.
  /// </summary>
  private void Update() {
    switch (state) {
      case MAUChannel.MAUChannelState.Playing:
        if (!IsPlaying && !IsPaused) {
          state = MAUChannel.MAUChannelState.Waiting;
          // With the defaults, the next fragment starts somewhere between 60 and 120 seconds after
          // this one ends.
          waitingTime = UnityEngine.Random.Range(minWaitingTime, maxWaitingTime);
          SaveChannelState();
        }
        break;
      case MAUChannel.MAUChannelState.Waiting:
        if (fragments != null) {
          // Returning here leaves waitingTime untouched, so a global pause stretches the gap
          // rather than shortening it.
          if (MAUWorld.Instance.SoundController.GeneralSoundPaused) {
            return;
          }
          waitingTime -= UnityEngine.Time.deltaTime;
          if (waitingTime < 0f) {
            // With several fragments, the integer Random.Range excludes its upper bound and the
            // loop redraws until the index differs; for 3 fragments with current index 1 it keeps
            // drawing from 0..2 until it gets 0 or 2, so the same piece never plays twice in a
            // row.
            if (fragments.Length > 1) {
              int nextIndex = -1;
              do {
                nextIndex = UnityEngine.Random.Range(0, fragments.Length);
              } while (nextIndex == currentFragmentIndex);
              currentFragmentIndex = nextIndex;
            } else {
              currentFragmentIndex = 0;
            }
            Play(0f, false);
          }
        }
        break;
    }
  }
  /// <summary>
  /// Entries have the form Scene|Incident|State; when the named incident is in the given state, the
  /// scene is removed from scenesAvailableOn for good, because the list itself is changed.
  /// </summary>
  private void UpdateScenesAvailableList() {
    if (removeSceneFromAvailableListWhenIncident != null) {
      foreach (string entry in removeSceneFromAvailableListWhenIncident) {
        // Any entry that does not split into exactly three parts is only logged and skipped.
        string[] parts = entry.Split(new char[] { '|' });
        if (parts != null && parts.Length == 3) {
          if (MAUSL.CheckIncidentState(parts[1], parts[2])) {
            scenesAvailableOn.Remove(parts[0]);
          }
        } else {
          UnityEngine.Debug.LogError("[MAUChannelMusic] removeSceneFromAvailableListWhenIncident necesita tres par�metros separados por pipe (Escena|Incidencia|Estado) Si se cumple el estado de la incidencia se elimina la escena");
        }
      }
    }
  }
  /// <summary>
  /// On each scene change except the loading screen, the channel resumes in listed scenes and is
  /// suspended everywhere else, after the incident-based removals have been applied.
  /// </summary>
  protected override void OnLevelLoaded(int level) {
    base.OnLevelLoaded(level);
    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Loading") {
      return;
    }
    UpdateScenesAvailableList();
    if (scenesAvailableOn.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)) {
      Restore();
    } else {
      Suspend();
    }
  }
  /// <summary>
  /// Calling it twice has no extra effect: only the first call saves the state, fragment and
  /// position, so a second suspend cannot overwrite the real backup with Idle.
  /// </summary>
  private void Suspend() {
    if (!backupState.HasValue) {
      backupState = state;
      backupFragmentIndex = currentFragmentIndex;
      // The position is only meaningful while playing; a Waiting channel keeps its waitingTime,
      // which Idle state leaves frozen because Update ignores Idle.
      if (state == MAUChannel.MAUChannelState.Playing) {
        backupTime = AudioSource.time;
        FadeOut(0f);
      }
      state = MAUChannel.MAUChannelState.Idle;
      SaveChannelState();
    }
  }
  /// <summary>
  /// Returns the channel to whatever it was doing before Suspend; a Playing backup replays the
  /// saved fragment from the saved time with a fade-in, while a Waiting backup simply resumes the
  /// frozen countdown.
  /// </summary>
  private void Restore() {
    if (backupState.HasValue) {
      state = backupState.Value;
      if (state == MAUChannel.MAUChannelState.Playing) {
        currentFragmentIndex = backupFragmentIndex;
        Play(backupTime, false);
        FadeIn();
      }
      // The backup is cleared before saving so that SaveChannelState writes the live state and not
      // suspended data.
      backupState = null;
      SaveChannelState();
    }
  }
  /// <summary>
  /// Expects a float duration in param[0]; music is only suspended when the current scene is one
  /// this channel plays in, and TryToRestore runs after that many seconds.
  /// </summary>
  private bool OnSuspendAmbienceMusicDuring(GameEvent gameEvent, object[] param) {
    float duration = (float)param[0];
    UpdateScenesAvailableList();
    if (scenesAvailableOn != null) {
      if (scenesAvailableOn.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)) {
        Suspend();
        // Invoke calls the method by name, so renaming TryToRestore requires changing this string
        // too.
        Invoke("TryToRestore", duration);
      }
    }
    return false;
  }
  private bool OnSuspendMusic(GameEvent gameEvent, object[] param) {
    string channelName = (string)param[0];
    // Matches the GameObject name, which is the same name used in the incident key.
    if (channelName == gameObject.name) {
      Suspend();
      return true;
    }
    return false;
  }
  private bool OnRestoreMusic(GameEvent gameEvent, object[] param) {
    string channelName = (string)param[0];
    if (channelName == gameObject.name) {
      Restore();
      return true;
    }
    return false;
  }
  /// <summary>
  /// Checks availability again at the moment the suspension ends, so music does not come back if
  /// the scene has changed or an incident has removed the scene in the meantime.
  /// </summary>
  private void TryToRestore() {
    UpdateScenesAvailableList();
    if (scenesAvailableOn.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)) {
      Restore();
    }
  }
  /// <summary>
  /// Called by the controller after a saved game loads: it stops whatever is playing, resets to
  /// Idle with no backup, then rebuilds from the saved incident if there is one.
  /// </summary>
  public override void DoAfterLoad() {
    base.DoAfterLoad();
    Stop();
    state = MAUChannel.MAUChannelState.Idle;
    backupState = null;
    MAUIncidentSound incident = null;
    if (MAUWorld.Instance.HasIncident("Audio_" + name)) {
      incident = MAUWorld.Instance.GetIncident("Audio_" + name) as MAUIncidentSound;
    }
    // A channel with no saved incident stays Idle.
    if (incident != null) {
      if (!incident.suspended) {
        currentFragmentIndex = incident.fragmentIndex;
        // incident.time means a playback position for Playing and the remaining wait for Waiting;
        // any other saved state leaves the channel Idle.
        switch (incident.channelState) {
          case MAUChannel.MAUChannelState.Playing:
            Play(incident.time, false);
            FadeIn();
            break;
          case MAUChannel.MAUChannelState.Waiting:
            state = MAUChannel.MAUChannelState.Waiting;
            waitingTime = incident.time;
            break;
        }
      } else {
        backupState = incident.channelState;
        backupFragmentIndex = incident.fragmentIndex;
        backupTime = incident.time;
      }
    }
  }
  /// <summary>
  /// Keeps one incident per channel, reused when it already exists and created otherwise, and
  /// writes the state a future DoAfterLoad needs to rebuild the channel.
  /// </summary>
  private void SaveChannelState() {
    MAUIncidentSound incident = null;
    if (MAUWorld.Instance.HasIncident("Audio_" + name)) {
      incident = MAUWorld.Instance.GetIncident("Audio_" + name) as MAUIncidentSound;
    } else {
      incident = new MAUIncidentSound("Audio_" + name, new System.Collections.Generic.List<string>());
    }
    UnityEngine.Debug.Log("[MAUChannelMusic] SaveChannelState: " + name + " - " + state);
    incident.soundType = soundType;
    // While suspended, the saved values come from the backup, so a game saved during a suspension
    // reloads the music that was interrupted and not the Idle placeholder.
    incident.suspended = backupState.HasValue;
    incident.fragmentIndex = backupState.HasValue ? backupFragmentIndex : currentFragmentIndex;
    incident.channelState = backupState.HasValue ? backupState.Value : state;
    // Example: a channel suspended while playing at 42.5 seconds is saved as suspended, Playing,
    // time 42.5; a Waiting channel with 30 seconds left is saved as Waiting, time 30.
    if (backupState.HasValue) {
      incident.time = backupTime;
    } else if (state == MAUChannel.MAUChannelState.Playing) {
      incident.time = AudioSource.time;
    } else if (state == MAUChannel.MAUChannelState.Waiting) {
      incident.time = waitingTime;
    } else {
      incident.time = 0f;
    }
  }
}
/// <summary>
/// Plays random one-shot effects from soundFX, each at a random volume and stereo position, with a
/// 10 to 30 second pause between them, but only in the scenes listed in scenesAvailableOn.
/// </summary>
public class MAUChannelRandomFX : MAUChannel {
  public MAUChannel.MAUChannelState state;
  public UnityEngine.AudioClip[] soundFX;
  public int currentFragmentIndex;
  public System.Collections.Generic.List<string> scenesAvailableOn;
  private float waitingTime;
  public  MAUChannelRandomFX() {
  }
  public override void Awake() {
    base.Awake();
    soundType = MAUSoundType.FX;
  }
  public override void Play(float time = 0f, bool forceStart = false) {
    if (soundFX != null && soundFX.Length > 0) {
      AudioSource.clip = soundFX[currentFragmentIndex];
      // The volume lies between half and all of the channel volume; for a volume of 0.8 it ends up
      // between 0.4 and 0.8.
      AudioSource.volume = UnityEngine.Random.Range(0.5f, 1f) * volume;
      // Random.value in 0..1 is mapped to a pan of -1 (left) through 1 (right).
      AudioSource.panStereo = UnityEngine.Random.value * 2f - 1f;
      base.Play(time, forceStart);
      state = MAUChannel.MAUChannelState.Playing;
    }
  }
  /// <summary>
  /// Works like the music channel's loop but with a fixed 10 to 30 second gap, and without writing
  /// any saved state.
  /// </summary>
  private void Update() {
    switch (state) {
      case MAUChannel.MAUChannelState.Playing:
        if (!IsPlaying && !IsPaused) {
          state = MAUChannel.MAUChannelState.Waiting;
          waitingTime = UnityEngine.Random.Range(10f, 30f);
        }
        break;
      case MAUChannel.MAUChannelState.Waiting:
        if (MAUWorld.Instance.SoundController.GeneralSoundPaused) {
          return;
        }
        waitingTime -= UnityEngine.Time.deltaTime;
        if (waitingTime < 0f) {
          // As with music, the redraw loop keeps the same effect from playing twice in a row when
          // there is more than one.
          if (soundFX.Length > 1) {
            int nextIndex = -1;
            do {
              nextIndex = UnityEngine.Random.Range(0, soundFX.Length);
            } while (nextIndex == currentFragmentIndex);
            currentFragmentIndex = nextIndex;
          } else {
            currentFragmentIndex = 0;
          }
          Play(0f, false);
        }
        break;
    }
  }
  protected override void OnLevelLoaded(int level) {
    base.OnLevelLoaded(level);
    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Loading") {
      return;
    }
    // Entering a listed scene only starts the countdown from Idle, so an effect already playing or
    // waiting is not restarted; leaving for an unlisted scene sets Idle, which stops new effects
    // from being scheduled.
    if (scenesAvailableOn.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)) {
      if (state == MAUChannel.MAUChannelState.Idle) {
        state = MAUChannel.MAUChannelState.Waiting;
        waitingTime = UnityEngine.Random.Range(10f, 30f);
      }
    } else {
      state = MAUChannel.MAUChannelState.Idle;
    }
  }
}
/// <summary>
/// Only marks the channel as a Voice channel for the shared base behaviour.
/// </summary>
public class MAUChannelVoice : MAUChannel {
  public  MAUChannelVoice() {
  }
  public override void Awake() {
    base.Awake();
    soundType = MAUSoundType.Voice;
  }
}
/// <summary>
/// Animator state behaviour that plays one named sound at a chosen point in the state's life: once
/// on enter or exit, or again and again on update or move once the previous play has finished.
/// </summary>
public class MAUPlaySoundFSM : UnityEngine.StateMachineBehaviour {
  public enum Trigger {
    OnEnter,
    OnExit,
    OnMove,
    OnUpdate,
  }
  public string m_soundName;
  public float m_volume = 1;
  public bool m_loop;
  public MAUSoundType m_type;
  public MAUPlaySoundFSM.Trigger m_trigger;
  /// <summary>
  /// Holds the channel of the most recent play, so later callbacks can check whether it is still
  /// sounding and pause or resume it.
  /// </summary>
  private MAUChannel m_cacheChannel;
  public  MAUPlaySoundFSM() {
  }
  public override void OnStateEnter(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundFSM.Trigger.OnEnter) {
      m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundName, false, 0f, m_volume, false);
    }
  }
  public override void OnStateExit(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundFSM.Trigger.OnExit) {
      m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundName, false, 0f, m_volume, false);
    }
    // The cache is cleared on every exit, so the next visit to the state starts with no channel.
    m_cacheChannel = null;
  }
  public override void OnStateUpdate(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundFSM.Trigger.OnUpdate) {
      // Replays as soon as the previous play has ended, giving continuous back-to-back playback
      // while the state is active.
      if (m_cacheChannel == null || !m_cacheChannel.IsPlaying) {
        m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundName, false, 0f, m_volume, false);
      }
    }
  }
  public override void OnStateMove(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundFSM.Trigger.OnMove) {
      // The condition comes down to "no channel yet, or it has stopped".
      if (m_cacheChannel != null && !m_cacheChannel.IsPlaying || m_cacheChannel == null) {
        m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundName, false, 0f, m_volume, false);
        // Loop is only applied to plays started from this move trigger.
        m_cacheChannel.AudioSource.loop = m_loop;
      }
    }
    // Runs for any cached channel, whatever the trigger: the sound is paused while the animator
    // speed is 0 and resumed once it moves again.
    if (m_cacheChannel != null) {
      if (animator.speed == 0f) {
        if (m_cacheChannel.IsPlaying) {
          m_cacheChannel.Pause();
        }
      } else if (!m_cacheChannel.IsPlaying) {
        m_cacheChannel.Resume();
      }
    }
  }
}
public class MAUPlaySoundOnAnimationEvent : UnityEngine.MonoBehaviour {
  public float volume = 1;
  public  MAUPlaySoundOnAnimationEvent() {
  }
  /// <summary>
  /// Plays an FX sound by name at this component's volume when an animation event calls this
  /// method.
  /// </summary>
  public void OnPlaySound(string soundName) {
    MAUSL.PlaySoundOnce(MAUSoundType.FX, soundName, false, 0f, volume, false);
  }
}
/// <summary>
/// Like the single-sound state behaviour, but every play picks a random name from m_soundNames, and
/// the update trigger plays at random intervals instead of back to back.
/// </summary>
public class MAUPlaySoundRandomFSM : UnityEngine.StateMachineBehaviour {
  public enum Trigger {
    OnEnter,
    OnExit,
    OnMove,
    OnUpdate,
  }
  public System.Collections.Generic.List<string> m_soundNames = new System.Collections.Generic.List<string>();
  public float m_volume = 1;
  public MAUSoundType m_type;
  public MAUPlaySoundRandomFSM.Trigger m_trigger;
  public float m_randomMaxTime;
  public float m_randomMinTime;
  /// <summary>
  /// m_timer counts up to m_targetTime; both stay as they are between visits to the state, since
  /// nothing resets them on enter or exit.
  /// </summary>
  private float m_timer;
  private float m_targetTime;
  private MAUChannel m_cacheChannel;
  public  MAUPlaySoundRandomFSM() {
  }
  public override void OnStateEnter(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundRandomFSM.Trigger.OnEnter) {
      // The integer Random.Range excludes Count, so every index in the list can be drawn; the list
      // must not be empty at that moment.
      m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundNames[UnityEngine.Random.Range(0, m_soundNames.Count)], false, 0f, m_volume, false);
    }
  }
  public override void OnStateExit(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundRandomFSM.Trigger.OnExit) {
      m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundNames[UnityEngine.Random.Range(0, m_soundNames.Count)], false, 0f, m_volume, false);
    } else if (m_cacheChannel != null) {
      // With any trigger other than exit, leaving the state fades the last sound out over 0.2
      // seconds.
      m_cacheChannel.FadeOut(0.2f);
    }
  }
  public override void OnStateUpdate(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundRandomFSM.Trigger.OnUpdate) {
      // A target of 0 marks the first run, so the first sound plays at once; for example, with min
      // 2 and max 5, it plays now, draws a gap of perhaps 3.4 seconds, and plays again once the
      // timer passes that.
      if (m_targetTime == 0f || m_timer >= m_targetTime) {
        m_targetTime = UnityEngine.Random.Range(m_randomMinTime, m_randomMaxTime);
        m_timer = 0f;
        m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundNames[UnityEngine.Random.Range(0, m_soundNames.Count)], false, 0f, m_volume, false);
      } else {
        // The timer only advances on frames that do not play, so the real gap is the target plus
        // about one frame.
        m_timer += UnityEngine.Time.deltaTime;
      }
    }
  }
  public override void OnStateMove(UnityEngine.Animator animator, UnityEngine.AnimatorStateInfo stateInfo, int layerIndex) {
    if (m_trigger == MAUPlaySoundRandomFSM.Trigger.OnMove) {
      if (m_cacheChannel == null || !m_cacheChannel.IsPlaying) {
        m_cacheChannel = MAUSL.PlaySoundOnce(m_type, m_soundNames[UnityEngine.Random.Range(0, m_soundNames.Count)], false, 0f, m_volume, false);
      }
    }
    if (m_cacheChannel != null) {
      if (animator.speed == 0f) {
        if (m_cacheChannel.IsPlaying) {
          m_cacheChannel.Pause();
        }
      } else if (!m_cacheChannel.IsPlaying) {
        m_cacheChannel.Resume();
      }
    }
  }
}
/// <summary>
/// Persistent sound hub: owns the mixer and its volume levels, registers voices and scene channels,
/// loads the sound prefab of each scene block and unloads the previous one, and plays interface and
/// test sounds.
/// </summary>
public class MAUSoundController : UnityEngine.MonoBehaviour {
  public UnityEngine.Audio.AudioMixer audioMixer;
  public UnityEngine.Audio.AudioMixer AudioMixer {
    get {
      // The mixer is loaded lazily from Resources when no mixer has been assigned in the
      // inspector.
      if (audioMixer == null) {
        audioMixer = UnityEngine.Resources.Load("MasterMixer") as UnityEngine.Audio.AudioMixer;
      }
      return audioMixer;
    }
  }
  private UnityEngine.GameObject voicesRoot;
  /// <summary>
  /// Mixer group levels read at startup in decibels; SetVolume scales from -80 dB up to these
  /// levels.
  /// </summary>
  private float FXDefaultVolume;
  private float AmbienceDefaultVolume;
  private float MusicDefaultVolume;
  private float VoiceDefaultVolume;
  private float InterfaceDefaultVolume;
  public MAUSoundPlayOnce PlayOnce;
  /// <summary>
  /// Voices keyed by character name; only one voice object is allowed per character.
  /// </summary>
  public System.Collections.Generic.Dictionary<string, MAUVoice> voiceObjects = new System.Collections.Generic.Dictionary<string, MAUVoice>();
  /// <summary>
  /// Channels found in each block's instantiated sound prefab, keyed by block name, used for
  /// DoAfterLoad and for fade-out on unload.
  /// </summary>
  public System.Collections.Generic.Dictionary<string, MAUChannel[]> channelsPerBlock = new System.Collections.Generic.Dictionary<string, MAUChannel[]>();
  public System.Collections.Generic.List<MAUChannel> totalChannelsInScene = new System.Collections.Generic.List<MAUChannel>();
  public UnityEngine.AudioReverbZone reverbZone;
  public MAUVoice currentVoice;
  public string currentBlock;
  public UnityEngine.AudioClip HighlightPhraseClip;
  public UnityEngine.AudioClip TakeObjectClip;
  public UnityEngine.AudioClip ForbidenClip;
  public UnityEngine.AudioClip HighlightInventoryItemClip;
  public UnityEngine.AudioClip OpenViewportClip;
  public float FXVolume {
    get;
    private set;
  }
  public float MusicVolume {
    get;
    private set;
  }
  public float VoiceVolume {
    get;
    private set;
  }
  /// <summary>
  /// Read by the music and effect channels to freeze their wait timers while all sound is paused.
  /// </summary>
  public bool GeneralSoundPaused;
  /// <summary>
  /// Set by the LoadedGame event and used up by the next LevelFullyLoaded, so channels rebuild from
  /// saved state only once per loaded game.
  /// </summary>
  private bool gameLoaded;
  private MAUChannel musicTestChannel;
  private MAUChannel voiceTestChannel;
  private MAUChannel fxTestChannel;
  private bool testing;
  public  MAUSoundController() {
  }
  public void Awake() {
    // Marks this instance as persistent and then destroys the whole object if another controller
    // already exists, leaving only the first.
    UnityEngine.Object.DontDestroyOnLoad(this);
    if (UnityEngine.Object.FindObjectsOfType(GetType()).Length > 1) {
      UnityEngine.Object.Destroy(gameObject);
      return;
    }
    // The starting mixer values are captured before SetVolume changes them, since they serve as
    // the upper limit of every later volume change.
    AudioMixer.GetFloat("FXVolume", out FXDefaultVolume);
    AudioMixer.GetFloat("AmbienceVolume", out AmbienceDefaultVolume);
    AudioMixer.GetFloat("MusicVolume", out MusicDefaultVolume);
    AudioMixer.GetFloat("VoiceVolume", out VoiceDefaultVolume);
    AudioMixer.GetFloat("InterfaceVolume", out InterfaceDefaultVolume);
    // Every category starts at 0.8, which with a 0 dB default works out to about -3.7 dB.
    SetVolume(MAUSoundType.FX, 0.8f);
    SetVolume(MAUSoundType.Music, 0.8f);
    SetVolume(MAUSoundType.Voice, 0.8f);
    MAUMessaging.AddListener(GameEvent.LoadedGame, new MAUMessaging.Callback(OnGameLoaded), false);
  }
  private void Start() {
    MAUMessaging.AddListener(GameEvent.LevelFullyLoaded, new MAUMessaging.Callback(OnLevelFullyLoaded), false);
    PlayOnce = GetComponent<MAUSoundPlayOnce>();
    if (PlayOnce == null) {
      PlayOnce = gameObject.AddComponent<MAUSoundPlayOnce>();
    }
    // Registered voices are parented under this child object, which UnloadPreviousBlockSound
    // empties when the block changes.
    voicesRoot = new UnityEngine.GameObject("Voices");
    voicesRoot.transform.SetParent(gameObject.transform);
  }
  private void OnDestroy() {
    MAUMessaging.RemoveListener(GameEvent.LevelFullyLoaded, new MAUMessaging.Callback(OnLevelFullyLoaded));
  }
  /// <summary>
  /// Every channel in this list is paused and resumed by PauseAllSound and ResumeAllSound;
  /// duplicates are ignored.
  /// </summary>
  public void RegisterChannel(MAUChannel channel) {
    if (!totalChannelsInScene.Contains(channel)) {
      totalChannelsInScene.Add(channel);
    }
  }
  public void UnregisterChannel(MAUChannel channel) {
    if (totalChannelsInScene.Contains(channel)) {
      totalChannelsInScene.Remove(channel);
    }
  }
  /// <summary>
  /// Returns true when the voice is new or is the very same instance again, and false when another
  /// object already holds that character name.
  /// </summary>
  public bool RegisterVoice(MAUVoice voice) {
    if (!voiceObjects.ContainsKey(voice.characterName)) {
      voiceObjects.Add(voice.characterName, voice);
      voice.gameObject.transform.SetParent(voicesRoot.transform);
      return true;
    }
    if (voiceObjects[voice.characterName] == voice) {
      return true;
    }
    UnityEngine.Debug.Log("[MAUWorld][RegisterVoice] Ya existe la voz del personaje : " + voice.characterName);
    return false;
  }
  public void UnregisterVoice(MAUVoice voice) {
    if (voiceObjects.ContainsKey(voice.characterName)) {
      voiceObjects.Remove(voice.characterName);
    } else {
      UnityEngine.Debug.Log("[MAUWorld][UnregisterVoice] No existe la voz del personaje : " + voice.characterName);
    }
  }
  /// <summary>
  /// Returns the registered voice, or otherwise instantiates the voice prefab named after the
  /// character under this controller; the new voice is not added to voiceObjects by this method.
  /// </summary>
  public MAUVoice GetVoice(string characterName) {
    if (voiceObjects.ContainsKey(characterName)) {
      return voiceObjects[characterName];
    }
    UnityEngine.GameObject voiceObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Sound/VoicePrefab"), UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
    if (voiceObject != null) {
      voiceObject.name = "Voice_" + characterName;
      voiceObject.transform.SetParent(gameObject.transform);
      MAUVoice voice = voiceObject.GetComponent<MAUVoice>();
      voice.characterName = characterName;
      return voice;
    }
    UnityEngine.Debug.LogError("[MAUWorld][GetVoice] Error al instanciar Sound/VoicePrefab - " + characterName);
    return null;
  }
  /// <summary>
  /// Gets or creates the speaker's voice, makes it say the script row, and returns its channel so
  /// callers can watch playback.
  /// </summary>
  public MAUChannel PlayVoice(MAUScriptRow dialogRow) {
    currentVoice = GetVoice(dialogRow.Character);
    currentVoice.Talk(dialogRow, 1f, true);
    return currentVoice.channelVoice;
  }
  public void SkipVoice(string character) {
    GetVoice(character).Skip();
  }
  public void PauseAllSound() {
    GeneralSoundPaused = true;
    foreach (MAUChannel channel in totalChannelsInScene) {
      channel.Pause();
    }
  }
  public void ResumeAllSound() {
    GeneralSoundPaused = false;
    foreach (MAUChannel channel in totalChannelsInScene) {
      channel.Resume();
    }
  }
  /// <summary>
  /// Maps a 0..1 slider onto the mixer: level = (default + 80) * Clamp01(log10(1 + 10 * volume)) -
  /// 80. With a 0 dB default, 0 gives -80 dB, 0.5 about -18.4 dB, and any value of 0.9 or more the
  /// full default level, because log10(10) = 1.
  /// </summary>
  public void SetVolume(MAUSoundType type, float volume) {
    float level;
    switch (type) {
      case MAUSoundType.Music:
        MusicVolume = volume;
        level = (MusicDefaultVolume + 80f) * UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Log10(1f + volume * 10f));
        AudioMixer.SetFloat("MusicVolume", level - 80f);
        break;
      // Ambience and FX share one slider, which also drives the Ambience and Interface groups; the
      // value is recorded only in FXVolume.
      case MAUSoundType.Ambience:
      case MAUSoundType.FX:
        FXVolume = volume;
        level = (FXDefaultVolume + 80f) * UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Log10(1f + volume * 10f));
        AudioMixer.SetFloat("FXVolume", level - 80f);
        level = (AmbienceDefaultVolume + 80f) * UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Log10(1f + volume * 10f));
        AudioMixer.SetFloat("AmbienceVolume", level - 80f);
        level = (InterfaceDefaultVolume + 80f) * UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Log10(1f + volume * 10f));
        AudioMixer.SetFloat("InterfaceVolume", level - 80f);
        break;
      case MAUSoundType.Voice:
        VoiceVolume = volume;
        level = (VoiceDefaultVolume + 80f) * UnityEngine.Mathf.Clamp01(UnityEngine.Mathf.Log10(1f + volume * 10f));
        AudioMixer.SetFloat("VoiceVolume", level - 80f);
        break;
    }
  }
  /// <summary>
  /// The block is the first letter of the scene name, or the whole name for KickStart; for example,
  /// scene "A03" gives block "A" and the prefab "Sound/A_Sound". The block's sound is reloaded only
  /// when the block changes.
  /// </summary>
  private bool OnLevelFullyLoaded(GameEvent gameEvent, object[] param) {
    string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    if (sceneName == "Loading") {
      return false;
    }
    string block = sceneName == "KickStart" ? sceneName : sceneName.Substring(0, 1);
    if (string.IsNullOrEmpty(currentBlock) || block != currentBlock) {
      // The previous block's value is passed before currentBlock is overwritten; on the first
      // level it is empty, so the coroutine only clears the one-shot pool.
      StartCoroutine(UnloadPreviousBlockSound(currentBlock));
      currentBlock = block;
      reverbZone = null;
      UnityEngine.GameObject blockSound = UnityEngine.Resources.Load<UnityEngine.GameObject>("Sound/" + currentBlock + "_Sound");
      if (blockSound != null) {
        blockSound = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(blockSound);
        blockSound.transform.SetParent(gameObject.transform);
        reverbZone = blockSound.GetComponentInChildren<UnityEngine.AudioReverbZone>();
        // Only channels inside the block prefab are listed here, and these are the ones
        // DoAfterLoad and unloading act on.
        channelsPerBlock[currentBlock] = blockSound.GetComponentsInChildren<MAUChannel>();
      } else {
        UnityEngine.Debug.LogError("[MAUSoundController] No hay sonido para el bloque " + currentBlock);
      }
    }
    // After a saved game, each channel of the current block rebuilds its state from its saved
    // incident.
    if (gameLoaded && channelsPerBlock.ContainsKey(currentBlock)) {
      foreach (MAUChannel channel in channelsPerBlock[currentBlock]) {
        channel.DoAfterLoad();
      }
    }
    gameLoaded = false;
    return false;
  }
  private bool OnGameLoaded(GameEvent gameEvent, object[] param) {
    gameLoaded = true;
    return false;
  }
  /// <summary>
  /// Clears one-shot clips, destroys every voice object, then fades the old block's channels out
  /// over 3 seconds and destroys their shared parent after 4 seconds, so the fade can finish first.
  /// </summary>
  private System.Collections.IEnumerator UnloadPreviousBlockSound(string block) {
    PlayOnce.ClearPoolAudioClips();
    if (!string.IsNullOrEmpty(block)) {
      if (voiceObjects != null) {
        foreach (MAUVoice voice in voiceObjects.Values) {
          UnityEngine.Object.Destroy(voice.gameObject);
        }
        voiceObjects.Clear();
      }
      if (channelsPerBlock.ContainsKey(block) && channelsPerBlock[block].Length > 0) {
        // The parent of the first channel is taken as the block's root object, which assumes all
        // its channels sit under that one object.
        UnityEngine.GameObject parentBlockGameObject = channelsPerBlock[block][0].gameObject.transform.parent.gameObject;
        MAUChannel[] removeChannels = channelsPerBlock[block];
        // The entry is removed before the wait, so a later lookup will not find channels that are
        // still fading out.
        channelsPerBlock.Remove(block);
        foreach (MAUChannel channel in removeChannels) {
          channel.FadeOut(3f);
        }
        yield return new UnityEngine.WaitForSeconds(4f);
        UnityEngine.Object.Destroy(parentBlockGameObject);
      }
    }
  }
  /// <summary>
  /// Starts a repeating effect 2 seconds from now and then every 3 seconds until StopA03Kikiriki
  /// cancels it by the same method name.
  /// </summary>
  public void PlayA03Kikiriki() {
    InvokeRepeating("PlayKikiriki", 2f, 3f);
  }
  private void PlayKikiriki() {
    MAUSL.PlaySoundOnce(MAUSoundType.FX, "B_DESPERTADOR_GALLO", false, 0f, 0.2f, false);
  }
  public void StopA03Kikiriki() {
    CancelInvoke("PlayKikiriki");
  }
  /// <summary>
  /// Starts three looping test sounds at once, a random music track, a repeating voice line and a
  /// step effect, with reverb zones bypassed so the levels can be judged dry.
  /// </summary>
  public void PlayTestSounds() {
    testing = true;
    string[] musicNames = new string[] { "JohnKid", "Scriptorium", "Caytir", "Amsterdam", "PaulineSax" };
    musicTestChannel = MAUSL.PlaySoundOnce(MAUSoundType.Music, musicNames[UnityEngine.Random.Range(0, musicNames.Length)], true, 10f, 0.28f, true);
    musicTestChannel.AudioSource.loop = true;
    musicTestChannel.AudioSource.reverbZoneMix = 0f;
    StartCoroutine(PlayVoiceTest());
    fxTestChannel = MAUSL.PlaySoundOnce(MAUSoundType.FX, "StepTest", true, 0f, -1f, true);
    fxTestChannel.AudioSource.loop = true;
    fxTestChannel.AudioSource.reverbZoneMix = 0f;
  }
  /// <summary>
  /// Replays the same script line, waiting for its clip length plus 1.5 seconds each time, until
  /// testing turns false; the check after each wait stops it without another play.
  /// </summary>
  private System.Collections.IEnumerator PlayVoiceTest() {
    MAUScriptRow row = MAUWorld.Instance.Script.GetRow("A03", "GinesSpeakingWithJohn", "OnOpen", "Enable", 1);
    do {
      voiceTestChannel = PlayVoice(row);
      if (testing) {
        yield return new UnityEngine.WaitForSeconds(voiceTestChannel.AudioSource.clip.length + 1.5f);
      }
    } while (testing);
  }
  /// <summary>
  /// Clearing testing ends the voice loop at its next wake-up, and each channel has looping turned
  /// off before it is stopped.
  /// </summary>
  public void StopTestSounds() {
    testing = false;
    musicTestChannel.AudioSource.loop = false;
    musicTestChannel.Stop();
    voiceTestChannel.AudioSource.loop = false;
    voiceTestChannel.Stop();
    voiceTestChannel = null;
    fxTestChannel.AudioSource.loop = false;
    fxTestChannel.Stop();
  }
  /// <summary>
  /// Interface clips go through the shared one-shot player under the Interface type, so the
  /// Interface mixer group, set together with FX, controls their level.
  /// </summary>
  public void PlayHighlightPhrase() {
    PlayOnce.Play(MAUSoundType.Interface, HighlightPhraseClip);
  }
  public void PlayTakeObject() {
    PlayOnce.Play(MAUSoundType.Interface, TakeObjectClip);
  }
  public void PlayForbiden() {
    PlayOnce.Play(MAUSoundType.Interface, ForbidenClip);
  }
  public void PlayHighlightInventoryItem() {
    PlayOnce.Play(MAUSoundType.Interface, HighlightInventoryItemClip);
  }
  public void PlayOpenViewport() {
  }
}
