// Stand-in of the Unity engine: Canvas (draws nothing).
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private Camera m_Camera;

        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
    }
}
