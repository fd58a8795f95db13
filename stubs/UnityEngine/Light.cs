// Stand-in of the Unity engine: Light (holds its values; lights nothing).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_Intensity = 1f;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    }
}
