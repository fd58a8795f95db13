// Stand-in of the Unity engine: Shadow (holds its values; nothing is drawn).
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
    }
}
