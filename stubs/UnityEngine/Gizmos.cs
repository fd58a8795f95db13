// Stand-in of the Unity engine: Gizmos (draws nothing; holds its colour).
namespace UnityEngine
{
    public static class Gizmos
    {
        private static Color s_Color = Color.white;

        public static Color color { get { return s_Color; } set { s_Color = value; } }

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
