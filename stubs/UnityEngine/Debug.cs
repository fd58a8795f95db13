// Stand-in of the Unity engine: Debug. Each message is one line on Console.Out ("Error: " / "Warning: " prefixes)
// and goes to Application.logMessageReceived when logged on the main thread. Safe to call from any thread.
using System;
using System.Diagnostics;
using System.Globalization;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();
        [ThreadStatic] private static bool t_InCallback;

        /// <summary>
        /// Settable here; in Unity it is read-only and fixed by the build.
        /// </summary>
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(CultureInfo.InvariantCulture, format, args));

        /// <summary>
        /// These draw nothing; in Unity the line shows in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        /// <summary>
        /// Unity passes LogException to log listeners as LogType.Exception, but this stub sends
        /// LogType.Error.
        /// </summary>
        internal static void LogException(Exception e)
        {
            Write(LogType.Error, e.ToString());
        }

        internal static void WriteLine(string line)
        {
            lock (s_Lock)
            {
                Console.Out.WriteLine(line);
            }
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : message.ToString();
            string prefix = type == LogType.Error || type == LogType.Exception ? "Error: " : type == LogType.Warning ? "Warning: " : "";
            WriteLine(prefix + text);
            if (!Engine.IsMainThread || t_InCallback || !Application.HasLogListeners)
            {
                return;
            }
            t_InCallback = true;
            try
            {
                Application.RaiseLog(text, new StackTrace(2, false).ToString(), type);
            }
            finally
            {
                t_InCallback = false;
            }
        }
    }
}
