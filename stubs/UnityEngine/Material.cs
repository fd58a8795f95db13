// Stand-in of the Unity engine: Material. It keeps the properties set on it by id (Shader.PropertyToID) and its
// keywords. A property never set reads 0 (float), black with alpha 0 (colour; "_Color" reads white) or null.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// It holds no shader; Unity's Material has one and takes its property defaults from it.
    /// </summary>
    public class Material : Object
    {
        private static readonly int s_Color = Shader.PropertyToID("_Color");
        private static readonly int s_MainTex = Shader.PropertyToID("_MainTex");

        private Dictionary<int, float> m_Floats;
        private Dictionary<int, Color> m_Colors;
        private Dictionary<int, Texture> m_Textures;
        private List<string> m_Keywords;

        public Material() { }

        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            if (source.m_Floats != null) m_Floats = new Dictionary<int, float>(source.m_Floats);
            if (source.m_Colors != null) m_Colors = new Dictionary<int, Color>(source.m_Colors);
            if (source.m_Textures != null) m_Textures = new Dictionary<int, Texture>(source.m_Textures);
            if (source.m_Keywords != null) m_Keywords = new List<string>(source.m_Keywords);
        }

        public Color color { get { return GetColor(s_Color); } set { SetColor(s_Color, value); } }
        public Texture mainTexture { get { return GetTexture(s_MainTex); } set { SetTexture(s_MainTex, value); } }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { (m_Floats ??= new Dictionary<int, float>())[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return m_Floats != null && m_Floats.TryGetValue(nameID, out float v) ? v : 0f; }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { (m_Colors ??= new Dictionary<int, Color>())[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        public Color GetColor(int nameID)
        {
            if (m_Colors != null && m_Colors.TryGetValue(nameID, out Color c)) return c;
            return nameID == s_Color ? Color.white : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { (m_Textures ??= new Dictionary<int, Texture>())[nameID] = value; }
        public Texture GetTexture(int nameID) { return m_Textures != null && m_Textures.TryGetValue(nameID, out Texture t) ? t : null; }

        public void EnableKeyword(string keyword)
        {
            m_Keywords ??= new List<string>();
            if (!m_Keywords.Contains(keyword)) m_Keywords.Add(keyword);
        }
    }
}
