// Stand-in of the Unity engine: Application. Paths, platform and the like are plain values that the host sets
// (stand-in-only: their setters); Quit only raises Engine.QuitRequested and sends OnApplicationQuit.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string s_PersistentDataPath;

        public static event LogCallback logMessageReceived;

        public static string dataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static RuntimePlatform platform { get; set; }
        public static string identifier { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static int targetFrameRate { get; set; }
        public static bool isPlaying => true;
        public static bool isLoadingLevel => SceneManagement.SceneManager.IsLoading;

        public static string persistentDataPath
        {
            get
            {
                try
                {
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                catch (Exception)
                {
                }
                return s_PersistentDataPath;
            }
            set => s_PersistentDataPath = value;
        }

        static Application()
        {
            ResetDefaults();
        }

        internal static void ResetDefaults()
        {
            string baseDir = AppContext.BaseDirectory.Replace('\\', '/').TrimEnd('/');
            dataPath = baseDir + "/Data";
            streamingAssetsPath = dataPath + "/StreamingAssets";
            s_PersistentDataPath = baseDir + "/PersistentData";
            platform = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
                : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            identifier = "com.DefaultCompany.Game";
            // Language and reachability are fixed defaults until the host sets them, whereas Unity
            // reads the device's system language and its current network state.
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.NotReachable;
            targetFrameRate = -1;
            logMessageReceived = null;
        }

        public static void Quit()
        {
            Engine.RequestQuit();
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
            // No file is written here; Unity saves a screenshot image under the given file name.
            Debug.Log("[Stand-in] CaptureScreenshot(" + filename + ") ignored: nothing is rendered.");
        }

        internal static bool HasLogListeners => logMessageReceived != null;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null)
            {
                return;
            }
            foreach (LogCallback callback in handler.GetInvocationList())
            {
                try
                {
                    callback(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Debug.WriteLine("Error: " + e);
                }
            }
        }
    }
}
