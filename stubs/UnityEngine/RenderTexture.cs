// Stand-in of the Unity engine: RenderTexture (nothing is rendered into it; it keeps its size and state).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static RenderTexture s_Active;

        [SerializeField] private int m_Width;
        [SerializeField] private int m_Height;
        [SerializeField] private int m_AntiAliasing = 1;
        [System.NonSerialized] private bool m_Created;

        public RenderTexture() { }

        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }

        /// <summary>
        /// The depth and format arguments are dropped here; Unity keeps both and exposes them as
        /// the depth and format properties.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }

        public static RenderTexture active { get { return s_Active; } set { s_Active = value; } }

        public override int width { get { return m_Width; } set { m_Width = value; } }
        public override int height { get { return m_Height; } set { m_Height = value; } }
        public int antiAliasing { get { return m_AntiAliasing; } set { m_AntiAliasing = value; } }

        public bool Create() { m_Created = true; return true; }
        public bool IsCreated() { return m_Created; }
        public void Release() { m_Created = false; }

        public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.Release(); }
    }
}
