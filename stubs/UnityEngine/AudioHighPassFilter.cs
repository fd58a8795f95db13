// Stand-in of the Unity engine: AudioHighPassFilter (holds its values; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioHighPassFilter : Behaviour
    {
        [SerializeField] private float m_CutoffFrequency = 5000f;

        public float cutoffFrequency { get { return m_CutoffFrequency; } set { m_CutoffFrequency = value; } }
    }
}
