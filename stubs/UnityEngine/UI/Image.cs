// Stand-in of the Unity engine: Image, a sprite holder in the UI.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }

        public virtual float preferredWidth { get { return m_Sprite == null ? 0 : m_Sprite.rect.width; } }
        public virtual float preferredHeight { get { return m_Sprite == null ? 0 : m_Sprite.rect.height; } }

        // As in Unity: the rect takes the sprite's pixel size, and its anchors collapse onto anchorMin.
        public void SetNativeSize()
        {
            if (m_Sprite == null) return;
            RectTransform rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }
}
