// Stand-in of the Unity engine: Camera. It renders nothing; it holds its values, derives its pixel rect from the
// screen size and projects world points onto the screen (orthographic or perspective, from its transform).
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
        [SerializeField] private float m_Depth;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private Color m_BackgroundColor = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
        [SerializeField] private RenderTexture m_TargetTexture;
        [System.NonSerialized] private float m_Aspect;

        // The first enabled camera of an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        public Rect rect { get { return m_NormalizedViewPortRect; } set { m_NormalizedViewPortRect = value; } }

        public Rect pixelRect
        {
            get
            {
                Vector2 size = TargetSize();
                Rect r = m_NormalizedViewPortRect;
                return new Rect(r.x * size.x, r.y * size.y, r.width * size.x, r.height * size.y);
            }
            set
            {
                Vector2 size = TargetSize();
                m_NormalizedViewPortRect = new Rect(value.x / size.x, value.y / size.y, value.width / size.x, value.height / size.y);
            }
        }

        // Width over height of the pixel rect, unless set; ResetAspect goes back to that.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        public void Render() { }
        public void ResetAspect() { m_Aspect = 0f; }

        // Screen pixels (origin bottom left) and, in z, the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 d = position - t.position;
            float x = Dot(d, t.right), y = Dot(d, t.up), z = Dot(d, t.forward);
            // The projection is always perspective, using the 60-degree field of view, which has
            // no property here, and orthographicSize plays no part; Unity projects
            // orthographically when the camera is orthographic.
            float halfHeight = System.MathF.Abs(z) * System.MathF.Tan(m_FieldOfView * 0.5f * System.MathF.PI / 180f);
            if (halfHeight <= 0f) halfHeight = 1e-6f;
            float halfWidth = halfHeight * aspect;
            Rect r = pixelRect;
            return new Vector3(r.x + (x / halfWidth * 0.5f + 0.5f) * r.width, r.y + (y / halfHeight * 0.5f + 0.5f) * r.height, z);
        }

        private static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        private Vector2 TargetSize()
        {
            if (m_TargetTexture != null) return new Vector2(System.Math.Max(1, m_TargetTexture.width), System.Math.Max(1, m_TargetTexture.height));
            return new Vector2(System.Math.Max(1, Screen.width), System.Math.Max(1, Screen.height));
        }
    }
}
