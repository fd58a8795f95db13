// Stand-in of the Unity engine: Sprite, a rect of a texture (a blank one has no texture and a 0 x 0 rect).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        [SerializeField] private Rect m_Rect;

        public Sprite() { }

        public Rect rect { get { return m_Rect; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) return null;
            return new Sprite { name = texture.name, m_Rect = rect };
        }
    }
}
