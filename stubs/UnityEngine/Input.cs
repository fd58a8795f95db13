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
        public static bool GetKeyUp(KeyCode key) => !s_Keys.Contains(key) && s_PrevKeys.Contains(key);
        public static bool GetMouseButton(int button) => s_Mouse.Contains(button);
        public static bool GetMouseButtonDown(int button) => s_Mouse.Contains(button) && !s_PrevMouse.Contains(button);
        public static bool GetMouseButtonUp(int button) => !s_Mouse.Contains(button) && s_PrevMouse.Contains(button);
        public static bool GetButton(string buttonName) => s_Buttons.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_Buttons.Contains(buttonName) && !s_PrevButtons.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_Buttons.Contains(buttonName) && s_PrevButtons.Contains(buttonName);
        public static float GetAxis(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static float GetAxisRaw(string axisName) => s_Axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool anyKeyDown
        {
            get
            {
                foreach (KeyCode key in s_Keys)
                {
                    if (!s_PrevKeys.Contains(key)) return true;
                }
                foreach (int button in s_Mouse)
                {
                    if (!s_PrevMouse.Contains(button)) return true;
                }
                foreach (string button in s_Buttons)
                {
                    if (!s_PrevButtons.Contains(button)) return true;
                }
                return false;
            }
        }

        public static Vector3 mousePosition => s_MousePosition;
        public static Touch[] touches => (Touch[])s_Touches.Clone();
        public static int touchCount => s_Touches.Length;
        public static bool touchSupported { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;

        internal static void BeginFrame()
        {
            (s_PrevKeys, s_Keys) = (s_Keys, s_PrevKeys);
            s_Keys.Clear();
            s_Keys.UnionWith(s_KeysSet);
            (s_PrevMouse, s_Mouse) = (s_Mouse, s_PrevMouse);
            s_Mouse.Clear();
            s_Mouse.UnionWith(s_MouseSet);
            (s_PrevButtons, s_Buttons) = (s_Buttons, s_PrevButtons);
            s_Buttons.Clear();
            s_Buttons.UnionWith(s_ButtonsSet);
            s_Axes = new Dictionary<string, float>(s_AxesSet);
            s_MousePosition = s_MouseSetPosition;
            s_Touches = s_TouchesSet;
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
