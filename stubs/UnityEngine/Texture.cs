// Stand-in of the Unity engine: Texture, the base of the textures (a blank one is 0 x 0).
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] private FilterMode m_FilterMode = FilterMode.Bilinear;

        public virtual int width { get { return 0; } set { throw new System.NotSupportedException("Texture.width cannot be set"); } }
        public virtual int height { get { return 0; } set { throw new System.NotSupportedException("Texture.height cannot be set"); } }
        public FilterMode filterMode { get { return m_FilterMode; } set { m_FilterMode = value; } }
    }
}
