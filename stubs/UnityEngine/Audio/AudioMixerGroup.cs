// Stand-in of the Unity engine: AudioMixerGroup.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        [SerializeField] private AudioMixer m_AudioMixer;

        public AudioMixerGroup() { }

        public AudioMixer audioMixer { get { return m_AudioMixer; } internal set { m_AudioMixer = value; } }
    }
}
