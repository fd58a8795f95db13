// Stand-in of the Unity engine: Graphic, the base of the UI elements that would draw (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [System.NonSerialized] private RectTransform m_RectTransform;

        /// <summary>
        /// Here this is a bare Material with only a name, made once and shared, where Unity returns
        /// the canvas's built-in default material.
        /// </summary>
        public static Material defaultGraphicMaterial { get { return s_DefaultUI ??= new Material { name = "Default UI Material" }; } }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null) m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }
    }
}
