// The host plays Unity's part: Devices stands in for the player's devices. Each input line is one action, fed to
// Input and the EventSystem between frames of the simulated clock.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    /// <summary>
    /// Devices turns text lines into simulated player input. Execute splits a line at its first
    /// space into a command and an argument, then drives Input, the EventSystem and the simulated
    /// clock. Each press is held for one Engine.Step and released on the next, so the game sees
    /// down and up on separate frames. Blank lines and lines starting with # do nothing; any other
    /// line that does not parse is reported along with Help.
    /// </summary>
    public static class Devices
    {
        public const string Help = "input lines: wait SECONDS | key KEYCODE | click PATH | tap X Y | button NAME | quit   (# starts a comment)";

        public static void Execute(string line)
        {
            string text = line.Trim();
            int space = text.IndexOf(' ');
            string command = space < 0 ? text : text.Substring(0, space);
            string argument = space < 0 ? "" : text.Substring(space + 1).Trim();
            // A guard that fails, such as "wait abc" or a "click" with no path, falls through to
            // default and is reported as unknown.
            switch (command)
            {
                case "":
                    break;
                case "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    // Seconds become whole fixed steps, rounded, with a minimum of one: "wait 0"
                    // still advances a frame.
                    Engine.Run(Math.Max(1, (int)Math.Round(seconds / Engine.FixedStep)));
                    break;
                // Parsing ignores case, so "key escape" matches KeyCode.Escape.
                case "key" when Enum.TryParse(argument, true, out KeyCode key):
                    Input.SetKey(key, true);
                    Engine.Step();
                    Input.SetKey(key, false);
                    Engine.Step();
                    break;
                case "tap" when TryParsePoint(argument, out Vector3 point):
                    // The position is set before the button goes down, so the press registers at
                    // the tapped point.
                    Input.SetMousePosition(point);
                    Input.SetMouseButton(0, true);
                    Engine.Step();
                    Input.SetMouseButton(0, false);
                    Engine.Step();
                    break;
                case "button" when argument.Length > 0:
                    Input.SetButton(argument, true);
                    Engine.Step();
                    Input.SetButton(argument, false);
                    Engine.Step();
                    break;
                case "click" when argument.Length > 0:
                    Click(argument);
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    if (!text.StartsWith("#"))
                    {
                        Console.WriteLine("[Host] Unknown input line: " + text + "  (" + Help + ")");
                    }
                    break;
            }
        }

        // "X Y": a screen pixel from the bottom left, as Input.mousePosition has it.
        private static bool TryParsePoint(string argument, out Vector3 point)
        {
            // RemoveEmptyEntries lets X and Y be separated by several spaces; "10 20 30" still
            // fails because it has three parts.
            string[] parts = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            point = Vector3.zero;
            if (parts.Length != 2
                || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                return false;
            }
            point = new Vector3(x, y, 0f);
            return true;
        }

        // The pointer enters the object, presses, releases (a click), and leaves, one frame apart; the mouse button
        // goes down and up with it.
        private static void Click(string path)
        {
            GameObject target = GameObject.Find(path);
            if (target == null)
            {
                Console.WriteLine("[Host] click: no active object at " + path);
                return;
            }
            // Up and click are delivered in the same frame, and each phase before them gets its
            // own step so handlers see the pointer state change frame by frame.
            EventSystem.Deliver(target, "enter");
            Engine.Step();
            Input.SetMouseButton(0, true);
            EventSystem.Deliver(target, "down");
            Engine.Step();
            Input.SetMouseButton(0, false);
            EventSystem.Deliver(target, "up");
            EventSystem.Deliver(target, "click");
            Engine.Step();
            EventSystem.Deliver(target, "exit");
            Engine.Step();
        }
    }
}
