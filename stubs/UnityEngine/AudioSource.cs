// Stand-in of the Unity engine: AudioSource. Nothing is heard: a source plays on the clock from Play until its time
// reaches the clip's length (then it stops, or starts over when it loops); time advances by deltaTime * pitch.
using Audio = UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : AudioBehaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private Audio.AudioMixerGroup m_OutputAudioMixerGroup;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private float m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_PanStereo;
        [SerializeField] private float m_SpatialBlend;
        [SerializeField] private float m_ReverbZoneMix = 1f;

        [System.NonSerialized] private bool m_Playing;
        [System.NonSerialized] private bool m_Paused;
        [System.NonSerialized] private float m_Time;
        [System.NonSerialized] private bool m_WasEnabled;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (ReferenceEquals(m_Clip, value)) return;
                // Changing the clip stops the source, as in Unity.
                Stop();
                m_Clip = value;
            }
        }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float panStereo { get { return m_PanStereo; } set { m_PanStereo = Mathf.Clamp(value, -1f, 1f); } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = Mathf.Clamp01(value); } }
        public float reverbZoneMix { get { return m_ReverbZoneMix; } set { m_ReverbZoneMix = Mathf.Clamp(value, 0f, 1.1f); } }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public float time
        {
            get { return m_Time; }
            set { m_Time = Mathf.Clamp(value, 0f, m_Clip != null ? m_Clip.length : 0f); }
        }

        // Plays from the current time (0, or where it was set), or from the start if it was already playing.
        public void Play()
        {
            if (m_Clip == null) return;
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            if (m_Playing) m_Time = 0f;
            m_Playing = true;
            m_Paused = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }

        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        // The first time the source is enabled it starts playing if playOnAwake is set and it has a clip.
        private void OnEnable()
        {
            if (m_WasEnabled) return;
            m_WasEnabled = true;
            if (m_PlayOnAwake && m_Clip != null) Play();
        }

        // A disabled or deactivated source stops.
        private void OnDisable() { Stop(); }

        internal override void EngineUpdate(float deltaTime)
        {
            base.EngineUpdate(deltaTime);
            if (!m_Playing || m_Paused) return;
            if (m_Clip == null) { Stop(); return; }
            float length = m_Clip.length;
            m_Time += deltaTime * m_Pitch;
            if (m_Time < length && m_Time >= 0f) return;
            if (m_Loop && length > 0f)
            {
                m_Time %= length;
                if (m_Time < 0f) m_Time += length;
            }
            else
            {
                Stop();
            }
        }
    }
}
