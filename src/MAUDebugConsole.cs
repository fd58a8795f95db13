/*
 * Shows recent Unity log messages in a pool of Text rows under this object, and toggles those rows
 * on and off. While enabled, it receives every log message through Application.logMessageReceived
 * and filters it by type. It keeps each message and its colour key in two parallel lists, which
 * Display writes into rows that Initialize builds from the DebugGui template in Start.
 * SwitchConsole flips every child on or off. Update calls it for Shift+Alt+C on desktop or for
 * three multi-finger taps, and gamepad events call it while LT, RT and Cancel are held together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MAUDebugConsole : MonoBehaviour
{
    public Color normal = Color.white;
    public Color warning = Color.yellow;
    public Color error = Color.red;

    public GameObject DebugGui;
    private int touchCounter = 0;
    private float elapsedTime = 0f;
    /// <summary>
    /// True when three or more touches were down on the previous frame, so a held touch is counted
    /// only once.
    /// </summary>
    private bool fourTouchesPressed = false;

    /// <summary>
    /// Seconds allowed between one multi-finger tap and the next.
    /// </summary>
    private float maxTimeBetweenTouches = 0.75f;

    public bool m_printNormal = true;
    public bool m_printWarning = true;
    public bool m_printError = true;

    public int maxMessages = 30;
    public int lineSpacing = 2;
    /// <summary>
    /// messages and colors are parallel: entry i of colors is the key (normal, warning or error)
    /// for entry i of messages. guis holds the row objects, with the template first.
    /// </summary>
    public ArrayList messages = new ArrayList();
    public ArrayList guis = new ArrayList();
    public ArrayList colors = new ArrayList();

    /// <summary>
    /// Gamepad buttons currently held; SwitchConsole checks it for LT, RT and Cancel.
    /// </summary>
    private List<MAUGamePadButton> m_buttonsPressed = new List<MAUGamePadButton>();

    void Awake()
    {
        MAUMessaging.AddListener(GameEvent.InputModeChange, OnInputChange);
    }

    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Runs on each input mode change. It listens to gamepad button events on PS4 and Xbox One or
    /// when the gamepad is enabled, and removes those listeners otherwise.
    /// </summary>
    private bool OnInputChange(GameEvent gameEvent, object[] param)
    {
        if (Application.platform == RuntimePlatform.PS4 || Application.platform == RuntimePlatform.XboxOne || MAUGamePad.Instance.GamepadEnabled)
        {
            MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButton);
            MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButton);
        }
        else
        {
            MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButton);
            MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButton);
        }
        return false;
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string message, string stackTrace, LogType type)
    {
        // Exceptions and assertions are never filtered out here.
        if ((type == LogType.Log && !m_printNormal) || (type == LogType.Warning && !m_printWarning) || (type == LogType.Error && !m_printError))
        {
            return;
        }
        AddMessage(message, LogTypeColor(type));
    }


    /// <summary>
    /// Maps a log type to a colour key that Display understands; Exception and Error share error,
    /// and every type other than those and Warning is normal.
    /// </summary>
    string LogTypeColor(LogType type)
    {
        string color = "normal";
        switch (type)
        {
            case LogType.Exception:
                color = "error";
                break;
            case LogType.Error:
                color = "error";
                break;
            case LogType.Warning:
                color = "warning";
                break;
        }
        return color;

    }

    public void Initialize()
    {
        // Row spacing is set to 26 here, whatever the inspector value.
        lineSpacing = 26;
        var position = DebugGui.transform.localPosition;
        DebugGui.SetActive(false);
        guis.Add(DebugGui);
        // Together with the template this makes maxMessages rows. Each clone takes x and z from
        // child i and sits lineSpacing*(i+1) below the template; with spacing 26 and template y 0,
        // the clones land at -26, -52 and so on. Every row starts inactive, so the first toggle
        // shows them.
        for (int i = 0; i < maxMessages - 1; i++)
        {
            var gui = (GameObject)Object.Instantiate(DebugGui, position, transform.rotation);
            gui.name = DebugGui.name + i;
            gui.transform.SetParent(transform);
            gui.transform.localScale = Vector3.one;
            gui.transform.localPosition = new Vector3(this.transform.GetChild(i).localPosition.x, position.y - lineSpacing * (i + 1), this.transform.GetChild(i).localPosition.z);
            gui.SetActive(false);
            guis.Add(gui);
        }
    }

    void Update()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            {
                // Only the frame on which C goes down while both modifiers are held toggles the
                // console, so holding the keys does not flip it every frame.
                if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.C))
                {
                    SwitchConsole(true);
                }
                if (ThereIsTouchCombination())
                {
                    SwitchConsole(true);
                }
                break;
            }

            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
            {
                if (ThereIsTouchCombination())
                {
                    SwitchConsole(true);
                }
                break;
            }

            // On these platforms the console is toggled only through the gamepad combination.
            case RuntimePlatform.PS4:
            case RuntimePlatform.XboxOne:
                break;
        }
    }

    /// <summary>
    /// Counts rising edges of three or more touches. The first starts the counter, and each later
    /// one must come within maxTimeBetweenTouches of the previous one. For example, taps at 0, 0.5
    /// and 0.9 seconds give counts 1, 2 and 3, return true once and reset the counter.
    /// </summary>
    bool ThereIsTouchCombination()
    {
        bool active = false;
        bool newTouch = !fourTouchesPressed && Input.touches.Length >= 3;

        if (touchCounter == 0)
        {
            if (newTouch)
            {
                touchCounter ++;
                elapsedTime = 0f;
            }
        }
        else
        {
            elapsedTime += Time.deltaTime;
            // When the window expires the counter resets, and a press on that same frame counts as
            // the first of a new sequence.
            if (elapsedTime >= maxTimeBetweenTouches)
            {
                touchCounter = newTouch ? 1 : 0;
                elapsedTime = 0f;
            }
            else
            {
                if (newTouch)
                {
                    touchCounter ++;
                    elapsedTime = 0f;
                    if (touchCounter >= 3)
                    {
                        touchCounter = 0;
                        active = true;
                    }
                }
            }
        }

        fourTouchesPressed = Input.touches.Length >= 3;
        return active;
    }

    public void AddMessage(string message, string color)
    {
        messages.Add(message);
        colors.Add(color);
        Display();
    }

    public void AddMessage(string message)
    {
        messages.Add(message);
        colors.Add("normal");
        Display();
    }

    public void ClearMessages()
    {
        messages.Clear();
        colors.Clear();
        ClearScreen();
    }

    private void ClearScreen()
    {
        int i = 0;
        if (guis.Count >= maxMessages)
        {
            for (i = 0; i < guis.Count; i++)
            {
                GameObject gui = (GameObject)guis[i];
                // Only the texts are emptied; rows keep their active state and colour.
                gui.GetComponent<Text>().text = string.Empty;
            }
        }
    }

    private void Prune()
    {
        if (messages.Count > maxMessages)
        {
            // Keeps the newest maxMessages entries: with 30 allowed and 31 stored, the oldest
            // entry is removed from both lists.
            int range = messages.Count > 0 ? (messages.Count - maxMessages) : 0;
            messages.RemoveRange(0, range);
            colors.RemoveRange(0, range);
        }
    }

    private void Display()
    {
        if (messages.Count > maxMessages)
        {
            Prune();
        }

        int i = 0;
        // Rows are written only once Initialize has built all of them; messages logged earlier
        // stay in the lists and appear on the next Display call.
        if (guis.Count >= maxMessages)
        {
            // Row i shows message i, so the newest message is in the lowest filled row.
            for (i = 0; i < messages.Count; i++)
            {
                GameObject gui = (GameObject)guis[i];
                switch ((string)colors[i])
                {
                    case "normal":
                        gui.GetComponent<Text>().color = normal;
                        break;
                    case "warning":
                        gui.GetComponent<Text>().color = warning;
                        break;
                    case "error":
                        gui.GetComponent<Text>().color = error;
                        break;
                }
                gui.GetComponent<Text>().text = (string)messages[i];
                gui.GetComponent<Text>().fontSize = 30;
            }
        }
    }

    bool OnGamepadButton(GameEvent gameEvent, object[] param)
    {
        // An event must carry exactly one button; any other event is ignored.
        if (param.Length != 1)
            return false;

        MAUGamePadButton button = (MAUGamePadButton)param[0];

        // None and buttons whose name contains Pad, such as the D-pad directions, are not tracked.
        // A press adds a button once and a release removes it.
        if (button != MAUGamePadButton.None && !button.ToString().Contains("Pad"))
        {
            if (gameEvent == GameEvent.GamepadButtonPressed && !m_buttonsPressed.Contains(button))
            {
                m_buttonsPressed.Add(button);
            }
            else if (gameEvent == GameEvent.GamepadButtonReleased && m_buttonsPressed.Contains(button))
            {
                m_buttonsPressed.Remove(button);
            }
        }

        switch (button)
        {
            case MAUGamePadButton.None:
                break;
            case MAUGamePadButton.Accept:
                break;
            case MAUGamePadButton.Cancel:
                break;
            case MAUGamePadButton.ViewCharacter:
                break;
            case MAUGamePadButton.ChangeCharacter:
                break;
            case MAUGamePadButton.DPadUp:
                break;
            case MAUGamePadButton.DPadRight:
                break;
            case MAUGamePadButton.DPadDown:
                break;
            case MAUGamePadButton.DPadLeft:
                break;
            case MAUGamePadButton.LT:
                break;
            case MAUGamePadButton.RT:
                break;
            case MAUGamePadButton.Start:
                break;
            default:
                break;
        }

        // Every button event checks the combination, so pressing any further button while LT, RT
        // and Cancel are held toggles the console again.
        SwitchConsole();

        return false;
    }

    void SwitchConsole(bool force = false)
    {
        // force skips the button check; the keyboard and touch triggers pass it.
        if ((m_buttonsPressed.Contains(MAUGamePadButton.RT) &&
            m_buttonsPressed.Contains(MAUGamePadButton.LT) &&
            m_buttonsPressed.Contains(MAUGamePadButton.Cancel)) ||
            force)
        {
            // Each child is flipped according to its own activeSelf rather than set to one shared
            // state.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                var go = this.transform.GetChild(i).gameObject;
                go.SetActive(!go.activeSelf);
            }
        }
    }
}
