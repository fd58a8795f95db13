// Stand-in of the Unity engine: Cursor, plain values (nothing is drawn).
namespace UnityEngine
{
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        internal static Texture2D s_Texture;
        internal static Vector2 s_Hotspot;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            s_Texture = texture;
            s_Hotspot = hotspot;
        }

        internal static void ResetDefaults()
        {
            lockState = CursorLockMode.None;
            visible = true;
            s_Texture = null;
            s_Hotspot = Vector2.zero;
        }
    }
}
