using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Input jobs on the booted game: the build version combination, input-mode switching, gamepad buttons
/// turned into events, and the log console's touch toggle.
/// </summary>
public class InputTests
{
    // A scene object of KickStart: the component on an object that wakes up with its fields set.
    private static T AddSceneObject<T>(string name, Action<T> setup) where T : MonoBehaviour
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        T component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        return component;
    }

    private static Text AddLabel(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    private static List<string> RecordGamepadEvents()
    {
        List<string> events = new List<string>();
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, (e, p) => { events.Add("+" + p[0]); return false; }, MAUMessaging.Priority.Highest);
        MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, (e, p) => { events.Add("-" + p[0]); return false; }, MAUMessaging.Priority.Highest);
        return events;
    }

    private static void TapThreeFingersThrice()
    {
        for (int tap = 0; tap < 3; tap++)
        {
            Input.SetTouches(new Touch[3]);
            Engine.Step();
            Input.SetTouches(null);
            Engine.Run(3);
        }
    }

    [Fact]
    public void FourTouchesOnKickStartShowTheBuildVersionForFiveSeconds()
    {
        TestGame.BootToProfileScreen();
        Text label = AddLabel("VersionLabel");
        AddSceneObject<MAUShowVersion>("ShowVersion", v => v.versionText = label);
        Engine.Step();
        Assert.False(label.gameObject.activeSelf);

        Input.SetTouches(new Touch[4]);
        Engine.Step();
        Input.SetTouches(null);
        Engine.Step();

        Assert.True(label.gameObject.activeSelf);
        Assert.Equal("v1.0 - 201612141702", label.text);
        Engine.Run((int)(5f / Engine.FixedStep) + 1);
        Assert.False(label.gameObject.activeSelf);
    }

    [Fact]
    public void VersionCombinationFollowsTheInputMode()
    {
        TestGame.BootToProfileScreen();
        Text label = AddLabel("VersionLabel");
        AddSceneObject<MAUShowVersion>("ShowVersion", v => v.versionText = label);
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Mouse);

        // Mouse: touches count for nothing, Control held while F2 goes down does.
        Input.SetTouches(new Touch[4]);
        Engine.Run(2);
        Input.SetTouches(null);
        Assert.False(label.gameObject.activeSelf);
        Input.SetKey(KeyCode.LeftControl, true);
        Host.Devices.Execute("key F2");
        Input.SetKey(KeyCode.LeftControl, false);
        Assert.True(label.gameObject.activeSelf);
        Engine.Run((int)(5f / Engine.FixedStep) + 1);

        // Gamepad: the four shoulder buttons and triggers held together, read from the pad by MAUButtonsMapping.
        // The right trigger goes first: while the left one is held, the right one is not read.
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.GamePad);
        Input.SetButton("XBox_Button_Left", true);
        Input.SetButton("XBox_Button_Right", true);
        Input.SetAxis("XBox_Button_Trigger_Right", 1f);
        Engine.Step();
        Assert.False(label.gameObject.activeSelf);
        Input.SetAxis("XBox_Button_Trigger_Left", 1f);
        Engine.Run(2);
        Assert.True(label.gameObject.activeSelf);
    }

    [Fact]
    public void InputModeChangeSetsTheWorldModeThePadAndTheUiLayout()
    {
        TestGame.BootToProfileScreen();
        MAUUIController ui = MAUWorld.Instance.UIController;
        // The world announces Touch when it starts.
        Assert.Equal(MAUInputMode.Touch, MAUWorld.Instance.InputMode);
        Assert.Equal(UIBehaviour.Touch_Non_4_3, ui.CurrentUIBehaviour);
        Assert.True(ui.m_InventoryButton.activeSelf);

        // As the Controls window does on its gamepad button.
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.GamePad);
        Engine.Step();
        Assert.Equal(MAUInputMode.GamePad, MAUWorld.Instance.InputMode);
        Assert.True(MAUGamePad.Instance.GamepadEnabled);
        Assert.Equal(UIBehaviour.GamePad, ui.CurrentUIBehaviour);
        Assert.False(ui.GetComponent<GraphicRaycaster>().enabled);
        Assert.False(ui.m_OptionsButton.activeSelf);
        Assert.False(Cursor.visible);

        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Mouse);
        Engine.Step();
        Assert.Equal(MAUInputMode.Mouse, MAUWorld.Instance.InputMode);
        Assert.False(MAUGamePad.Instance.GamepadEnabled);
        Assert.Equal(UIBehaviour.Mouse_Non_4_3, ui.CurrentUIBehaviour);
        Assert.True(ui.GetComponent<GraphicRaycaster>().enabled);
        Assert.True(ui.m_OptionsButton.activeSelf);
        Assert.False(ui.m_InventoryButton.activeSelf);
    }

    [Fact]
    public void PadButtonsAreSentAsEventsButNoPadIsEverPresentForTheProfileScreen()
    {
        TestGame.BootToProfileScreen();
        List<string> events = RecordGamepadEvents();

        Host.Devices.Execute("button XBox_Button_B");
        Engine.Run(30);

        Assert.Equal(new[] { "+Cancel", "-Cancel" }, events);
        // MAUMain listens to the pad only after GamepadPluggedIn, which MAUGamePad sends when a pad appears;
        // MAUGamePad.isGamePadPresent is always false, so none ever does and the mode stays Touch.
        Assert.False(MAUDialogCanvasInfo.isShowingInfoDialog);
        Assert.False(MAUGamePad.isGamePadPresent);
        Assert.Equal(MAUInputMode.Touch, MAUWorld.Instance.InputMode);
    }

    [Fact]
    public void DirectionsAndTriggersSendOnePressAndOneRelease()
    {
        TestGame.BootToProfileScreen();
        List<string> events = RecordGamepadEvents();

        // The D-pad presses past 0.5 and releases below 0.2, naming the direction it pressed.
        Input.SetAxis("XBox_DPadLeftRight", -1f);
        Engine.Run(2);
        Input.SetAxis("XBox_DPadLeftRight", -0.3f);
        Engine.Step();
        Input.SetAxis("XBox_DPadLeftRight", 0f);
        Engine.Step();
        Assert.Equal(new[] { "+Left", "-Left" }, events);

        // Moving from the left trigger to the right one: the left is held first, so the right is not read
        // until the left lets go; one release names the trigger pressed last.
        events.Clear();
        Input.SetAxis("XBox_Button_Trigger_Left", 1f);
        Input.SetAxis("XBox_Button_Trigger_Right", 1f);
        Engine.Run(2);
        Input.SetAxis("XBox_Button_Trigger_Left", 0f);
        Engine.Run(2);
        Input.SetAxis("XBox_Button_Trigger_Right", 0f);
        Engine.Run(2);
        Assert.Equal(new[] { "+LT", "+RT", "-RT" }, events);
    }

    [Fact]
    public void OnceAllowedTheUpArrowSwitchesTheCameraToThePathTwo()
    {
        TestGame.BootToProfileScreen();
        Test test = AddSceneObject<Test>("Test", t =>
        {
            t.m_CameraController = t.gameObject.AddComponent<MAUCameraPathController>();
            t.m_PathOne = new GameObject("PathOne").AddComponent<CameraPathAnimator>();
            t.m_PathTwo = new GameObject("PathTwo").AddComponent<CameraPathAnimator>();
            t.m_CameraController.m_CurrentPath = t.m_PathOne;
        });

        Host.Devices.Execute("key UpArrow");
        Assert.Same(test.m_PathOne, test.m_CameraController.m_CurrentPath);
        test.AllowChangePath();
        Host.Devices.Execute("key UpArrow");
        Assert.False(test.m_PathOne.enabled);
        Assert.True(test.m_PathTwo.enabled);
        Assert.Same(test.m_PathTwo, test.m_CameraController.m_CurrentPath);
    }

    [Fact]
    public void ThreeTapsOfThreeFingersToggleTheLogConsole()
    {
        TestGame.BootToProfileScreen();
        GameObject row = new GameObject("Row");
        row.AddComponent<Text>();
        MAUDebugConsole console = AddSceneObject<MAUDebugConsole>("DebugConsole", c => c.DebugGui = row);
        row.transform.SetParent(console.transform);
        Engine.Step();
        Debug.Log("[InputTests] shown on the console");
        Assert.Equal(30, console.transform.childCount);
        Assert.False(row.activeSelf);

        TapThreeFingersThrice();
        Assert.True(row.activeSelf);
        Assert.True(console.transform.GetChild(29).gameObject.activeSelf);
        Assert.Contains(console.GetComponentsInChildren<Text>(), t => t.text == "[InputTests] shown on the console");
        TapThreeFingersThrice();
        Assert.False(row.activeSelf);

        // Each press opens a new 0.75 s window, and a press on the frame one runs out counts as a first: four presses
        // 0.77, 0.4 and 0.4 s apart (23 and 12 frames of 1/30 s).
        foreach (int frames in new[] { 22, 11, 11, 0 })
        {
            Input.SetTouches(new Touch[3]);
            Engine.Step();
            Input.SetTouches(null);
            Engine.Run(frames);
        }
        Assert.True(row.activeSelf);
    }
}
