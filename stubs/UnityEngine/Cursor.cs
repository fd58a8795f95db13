// Stand-in of the Unity engine: Cursor, plain values (nothing is drawn).
namespace UnityEngine
{
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }

        internal static void ResetDefaults()
        {
            lockState = CursorLockMode.None;
            visible = true;
        }
    }
}
