// Stand-in of the Unity engine: Input. The host sets the devices' state with the stand-in-only Set* methods;
// at the start of each frame Engine.Step takes that state and compares it with the previous frame's for the
// Down/Up edges. A key, button or axis nobody set reads as released / 0.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_KeysSet = new HashSet<KeyCode>();
        private static readonly HashSet<int> s_MouseSet = new HashSet<int>();
        private static readonly HashSet<string> s_ButtonsSet = new HashSet<string>();
        private static readonly Dictionary<string, float> s_AxesSet = new Dictionary<string, float>();
        private static Vector3 s_MouseSetPosition;
        private static Touch[] s_TouchesSet = new Touch[0];

        private static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_PrevKeys = new HashSet<KeyCode>();
        private static HashSet<int> s_Mouse = new HashSet<int>(), s_PrevMouse = new HashSet<int>();
        private static HashSet<string> s_Buttons = new HashSet<string>(), s_PrevButtons = new HashSet<string>();
        private static Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        private static Vector3 s_MousePosition;
        private static Touch[] s_Touches = new Touch[0];

        public static void SetKey(KeyCode key, bool down) { if (down) s_KeysSet.Add(key); else s_KeysSet.Remove(key); }
        public static void SetMouseButton(int button, bool down) { if (down) s_MouseSet.Add(button); else s_MouseSet.Remove(button); }
        public static void SetMousePosition(Vector3 position) => s_MouseSetPosition = position;
        public static void SetButton(string buttonName, bool down) { if (down) s_ButtonsSet.Add(buttonName); else s_ButtonsSet.Remove(buttonName); }
        public static void SetAxis(string axisName, float value) => s_AxesSet[axisName] = value;
        public static void SetTouches(Touch[] touches) => s_TouchesSet = touches == null ? new Touch[0] : (Touch[])touches.Clone();
        public static void SetTouchSupported(bool supported) => touchSupported = supported;

        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Keys.Contains(key) && !s_PrevKeys.Contains(key);
        public static bool GetMouseButton(int button) => s_Mouse.Contains(button);
        public static bool GetMouseButtonDown(int button) => s_Mouse.Contains(button) && !s_PrevMouse.Contains(button);
        public static bool GetMouseButtonUp(int button) => !s_Mouse.Contains(button) && s_PrevMouse.Contains(button);
        public static bool GetButton(string buttonName) => s_Buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Buttons.Contains(buttonName) && !s_PrevButtons.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_Buttons.Contains(buttonName) && s_PrevButtons.Contains(buttonName);
        /// <summary>
        /// An axis name that was never set reads 0 here; Unity throws an ArgumentException for an
        /// axis that is not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;
        /// <summary>
        /// This reads exactly the value GetAxis gives; in Unity, GetAxis of a keyboard or joystick
        /// axis is smoothed and GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        public static bool anyKeyDown => !s_Keys.IsSubsetOf(s_PrevKeys) || !s_Mouse.IsSubsetOf(s_PrevMouse) || !s_Buttons.IsSubsetOf(s_PrevButtons);

        public static Vector3 mousePosition => s_MousePosition;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static int touchCount => s_Touches.Length;
        public static bool touchSupported { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        internal static void BeginFrame()
        {
            Take(ref s_Keys, ref s_PrevKeys, s_KeysSet);
            Take(ref s_Mouse, ref s_PrevMouse, s_MouseSet);
            Take(ref s_Buttons, ref s_PrevButtons, s_ButtonsSet);
            s_Axes = new Dictionary<string, float>(s_AxesSet);
            s_MousePosition = s_MouseSetPosition;
            s_Touches = s_TouchesSet;
        }

        // This frame's state becomes the previous one; the state set by the host becomes this frame's.
        private static void Take<T>(ref HashSet<T> now, ref HashSet<T> prev, HashSet<T> set)
        {
            (prev, now) = (now, prev);
            now.Clear();
            now.UnionWith(set);
        }

        internal static void ResetDefaults()
        {
            s_KeysSet.Clear();
            s_MouseSet.Clear();
            s_ButtonsSet.Clear();
            s_AxesSet.Clear();
            s_MouseSetPosition = Vector3.zero;
            s_TouchesSet = new Touch[0];
            s_Keys.Clear();
            s_PrevKeys.Clear();
            s_Mouse.Clear();
            s_PrevMouse.Clear();
            s_Buttons.Clear();
            s_PrevButtons.Clear();
            s_Axes = new Dictionary<string, float>();
            s_MousePosition = Vector3.zero;
            s_Touches = new Touch[0];
            touchSupported = false;
            multiTouchEnabled = true;
        }
    }
}
