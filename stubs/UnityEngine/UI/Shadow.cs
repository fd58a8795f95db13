// Stand-in of the Unity engine: Shadow (holds its values; nothing is drawn).
namespace UnityEngine.UI
{
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);

        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
    }
}
