// Stand-in of the Unity engine: GUILayout (lays out and draws nothing).
namespace UnityEngine
{
    public class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
    }
}
