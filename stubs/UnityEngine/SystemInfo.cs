// Stand-in of the Unity engine: SystemInfo, fixed plain values (settable by the host) so runs repeat.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceName { get; set; }
        public static string graphicsDeviceName { get; set; }
        public static string graphicsDeviceVendor { get; set; }
        public static string graphicsDeviceVersion { get; set; }
        public static int graphicsMemorySize { get; set; }
        public static int graphicsShaderLevel { get; set; }
        public static string operatingSystem { get; set; }
        public static int processorCount { get; set; }
        public static string processorType { get; set; }
        public static int systemMemorySize { get; set; }

        static SystemInfo()
        {
            ResetDefaults();
        }

        /// <summary>
        /// Restores the values that any host change replaced; Unity's SystemInfo reports the
        /// running device and has nothing to restore.
        /// </summary>
        internal static void ResetDefaults()
        {
            deviceName = "Stand-in device";
            graphicsDeviceName = "Stand-in renderer (draws nothing)";
            graphicsDeviceVendor = "Stand-in";
            graphicsDeviceVersion = "None";
            graphicsMemorySize = 1024;
            graphicsShaderLevel = 30;
            operatingSystem = "Stand-in OS";
            processorCount = 4;
            processorType = "Stand-in CPU";
            systemMemorySize = 4096;
        }
    }
}
