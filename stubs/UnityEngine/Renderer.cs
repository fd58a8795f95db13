// Stand-in of the Unity engine: Renderer (draws nothing). As in Unity, reading material or materials gives this
// renderer its own copies of the shared materials, made once. A renderer that was given no materials has one blank
// material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials;
        [System.NonSerialized] private bool m_Instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { Material[] m = Shared(); return m.Length > 0 ? m[0] : null; }
            set { Material[] m = (Material[])Shared().Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; m_Materials = m; }
        }

        public Material material
        {
            get { Material[] m = Instances(); return m.Length > 0 ? m[0] : null; }
            set { Material[] m = (Material[])Instances().Clone(); if (m.Length == 0) m = new Material[1]; m[0] = value; m_Materials = m; }
        }

        public Material[] materials
        {
            get { return (Material[])Instances().Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = true; }
        }

        private Material[] Shared() { return m_Materials ??= new[] { new Material() }; }

        // The array is never changed in place: Instantiate may share it between a renderer and its copy.
        private Material[] Instances()
        {
            Material[] shared = Shared();
            if (!m_Instanced)
            {
                Material[] copies = new Material[shared.Length];
                for (int i = 0; i < shared.Length; i++) copies[i] = shared[i] == null ? null : new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                m_Materials = copies;
                m_Instanced = true;
            }
            return m_Materials;
        }
    }
}
