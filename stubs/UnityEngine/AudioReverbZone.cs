// Stand-in of the Unity engine: AudioReverbZone (holds its values; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioReverbZone : Behaviour
    {
        [SerializeField] private AudioReverbPreset m_ReverbPreset = AudioReverbPreset.Generic;
        [SerializeField] private float m_MinDistance = 10f;
        [SerializeField] private float m_MaxDistance = 15f;

        public AudioReverbPreset reverbPreset { get { return m_ReverbPreset; } set { m_ReverbPreset = value; } }
        public float minDistance { get { return m_MinDistance; } set { m_MinDistance = value; } }
        public float maxDistance { get { return m_MaxDistance; } set { m_MaxDistance = value; } }
    }
}
