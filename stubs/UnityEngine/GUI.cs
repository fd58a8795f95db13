// Stand-in of the Unity engine: GUI (immediate-mode GUI that draws nothing; it holds its colour and runs window
// functions as Unity does).
namespace UnityEngine
{
    public class GUI
    {
        public delegate void WindowFunction(int id);

        private static Color s_Color = Color.white;

        public static Color color { get { return s_Color; } set { s_Color = value; } }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            func?.Invoke(id);
            return clientRect;
        }
    }
}
