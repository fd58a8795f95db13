// Stand-in of the Unity engine: Screen, plain values (stand-in-only setters for width, height and resolutions).
namespace UnityEngine
{
    public static class Screen
    {
        private static Resolution[] s_Resolutions;

        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution[] resolutions
        {
            // Unset: one current-size entry at a fixed 60 Hz, not the display's modes.
            get => s_Resolutions != null ? (Resolution[])s_Resolutions.Clone() : new[] { new Resolution { width = width, height = height, refreshRate = 60 } };
            set => s_Resolutions = value == null ? null : (Resolution[])value.Clone();
        }

        internal static void ResetDefaults()
        {
            width = 1920;
            height = 1080;
            sleepTimeout = SleepTimeout.SystemSetting;
            s_Resolutions = null;
        }
    }
}
