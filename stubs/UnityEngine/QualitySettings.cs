// Stand-in of the Unity engine: QualitySettings, plain values.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int s_Level = 2;

        public static int antiAliasing { get; set; }
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;

        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => s_Level = index;

        internal static void ResetDefaults()
        {
            s_Level = 2;
            antiAliasing = 0;
            shadows = ShadowQuality.All;
        }
    }
}
