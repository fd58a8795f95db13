using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The pause menu (jobs 15-18) as the player drives it: a new game started on the profile screen, Escape, and clicks
/// on the menu's buttons. The host's Canvas_UI has an empty Windows folder, so the windows these jobs show are built
/// into it, the way the prefab holds them, before the menu finds its windows.
/// </summary>
public class MenuTests : IDisposable
{
    private const string Main = "Windows/Main/";
    private const string Settings = "Windows/Settings/";
    private const string Audio = "Windows/Audio/";

    private readonly string folder = Path.Combine(Path.GetTempPath(), "mau-t3-" + Guid.NewGuid().ToString("N"));
    private MAUMenuWindowManager menu;

    public void Dispose()
    {
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void EscapeOpensThePauseMenuAndEscapeClosesIt()
    {
        StartNewGame();

        Play("key Escape");
        Assert.True(menu.IsShowing);
        Assert.Equal(MAUMenuWindowManager.Window.Main, menu.CurrentWindow);
        Assert.True(menu.GetMenuWindow(MAUMenuWindowManager.Window.Main).IsShowing);
        Assert.True(MAUWorld.Instance.SoundController.GeneralSoundPaused);
        Assert.True(MAUInventoryManager.Instance.Lock);

        Play("key Escape");
        Assert.False(menu.IsShowing);
        Assert.False(MAUWorld.Instance.SoundController.GeneralSoundPaused);
        Assert.False(MAUInventoryManager.Instance.Lock);
        Assert.False(MAUWorld.Instance.LockInput);
    }

    [Fact]
    public void SettingsCheckBoxFlipsTheTutorialWhileADisabledOneIgnoresClicksAndBackSavesTheChange()
    {
        StartNewGame();
        bool tutorial = MAUInfoMsg.TutorialEnabled;
        bool vibration = MAUGamePad.vibrationEnabled;
        Play("key Escape");
        Play("click " + Main + "Settings");
        Assert.Equal(MAUMenuWindowManager.Window.Settings, menu.CurrentWindow);
        MAUMenuWindowSettings window = (MAUMenuWindowSettings)menu.GetMenuWindow(MAUMenuWindowManager.Window.Settings);
        Assert.Equal(tutorial, window.buttonTutorial.checkBox.Selected);

        Play("click " + Settings + "GamepadVibration");
        Assert.Equal(MAUMenuElement.State.Disabled, window.buttonGamepadVibration.CurrentState);
        Assert.Equal(vibration, window.buttonGamepadVibration.checkBox.Selected);
        Assert.Equal(vibration, MAUGamePad.vibrationEnabled);
        Assert.False(menu.MustSave);

        Play("click " + Settings + "Tutorial");
        Assert.Equal(!tutorial, window.buttonTutorial.checkBox.Selected);
        Assert.Equal(!tutorial, MAUInfoMsg.TutorialEnabled);
        Assert.True(menu.MustSave);

        menu.OnButtonBackPressed();
        Assert.True(Engine.RunUntil(() => !menu.TransitionInProgress && !MAUSavedGamesManager.Instance.isSavingGame, 300));
        Assert.Equal(MAUMenuWindowManager.Window.Main, menu.CurrentWindow);
        Assert.False(menu.MustSave);
        Assert.Equal(!tutorial, MAUSavedGamesManager.Instance.GetSlot(1).UserSettings.tutorialEnabled);
    }

    [Fact]
    public void MenuButtonIgnoresHoverUnderTouchAndFocusesUnderTheMouse()
    {
        StartNewGame();
        Play("key Escape");
        Play("click " + Main + "Settings");
        MAUMenuButton button = ((MAUMenuWindowSettings)menu.GetMenuWindow(MAUMenuWindowManager.Window.Settings)).buttonTutorial;

        EventSystem.Deliver(button.gameObject, "enter");
        Engine.Run(5);
        Assert.Equal(MAUMenuElement.State.Unfocus, button.CurrentState);
        EventSystem.Deliver(button.gameObject, "down");
        Engine.Run(5);
        Assert.Equal(MAUMenuElement.State.Pressed, button.CurrentState);
        Assert.Equal(button.animationPressedScale, button.transform.localScale.x, 3);
        EventSystem.Deliver(button.gameObject, "up");
        EventSystem.Deliver(button.gameObject, "exit");
        Engine.Run(5);
        Assert.Equal(MAUMenuElement.State.Unfocus, button.CurrentState);

        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Mouse);
        EventSystem.Deliver(button.gameObject, "enter");
        Engine.Run(5);
        Assert.Equal(MAUMenuElement.State.Focus, button.CurrentState);
    }

    [Fact]
    public void AudioButtonsStepTheMusicSliderAndTheMixerUpToFull()
    {
        StartNewGame();
        Play("key Escape");
        Play("click " + Main + "Audio");
        MAUMenuWindowAudio window = (MAUMenuWindowAudio)menu.GetMenuWindow(MAUMenuWindowManager.Window.Audio);
        MAUSoundController sound = MAUWorld.Instance.SoundController;
        Assert.Equal(0.8f, window.musicSlider.CurrentValue, 3);

        Play("click " + Audio + "MusicMinus");
        Assert.Equal(0.7f, window.musicSlider.CurrentValue, 3);
        Assert.Equal(0.7f, sound.MusicVolume, 3);
        sound.AudioMixer.GetFloat("MusicVolume", out float level);
        Assert.Equal(80f * Mathf.Log10(8f) - 80f, level, 2);
        Assert.True(menu.MustSave);

        for (int i = 0; i < 4; i++)
        {
            Play("click " + Audio + "MusicPlus");
        }
        Assert.Equal(1f, window.musicSlider.CurrentValue);
        Assert.Equal(1f, sound.MusicVolume);
        Assert.Equal(0.8f, sound.FXVolume, 3);
    }

    /// <summary>
    /// Boots with the menu's windows in place, then starts a new game on slot 1 as the player does (the slot twice,
    /// then "No" to the tutorial) and waits until its first game scene takes input.
    /// </summary>
    private void StartNewGame()
    {
        Host.Boot.Setup(folder);
        Resources.RegisterAsset("UI/CALVETIAMenuButtonController", ButtonController());
        Resources.RegisterPrefab("UI/Menu/CheckBox", CheckBox);
        SceneManager.LoadScene("KickStart");
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance != null && MAUWorld.Instance.UIController != null, 600));
        menu = MAUWorld.Instance.UIController.MenuWindowManager;
        BuildWindows(menu.transform.Find("Windows"));
        Assert.True(Engine.RunUntil(Host.Boot.ProfileScreenShown, 1800));

        Play("click Slot1");
        Play("click Slot1");
        Play("wait 1");
        Play("click No");
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance.CurrentLoadedScene != "KickStart" && MAUWorld.Instance.CurrentLoadedScene != "Loading"
            && !MAUWorld.Instance.LockInput, 3000));
    }

    /// <summary>
    /// One input line of the host's devices, then the frames until the menu has finished its window transition.
    /// </summary>
    private void Play(string line)
    {
        Host.Devices.Execute(line);
        Assert.True(Engine.RunUntil(() => !menu.TransitionInProgress, 300));
    }

    /// <summary>
    /// The windows of these jobs, named after MAUMenuWindowManager.Window, with the buttons and sliders their classes
    /// dereference. A button's click handler, serialized in the prefab, is added as a listener.
    /// </summary>
    private static void BuildWindows(Transform windows)
    {
        MAUMenuWindowMain main = Window<MAUMenuWindowMain>(windows, "Main");
        MAUMenuButton settings = Button(main, "Settings");
        settings.gameObject.AddComponent<MAUMenuButtonActionOpenMenu>().windowToOpen = MAUMenuWindowManager.Window.Settings;
        MAUMenuButton audio = Button(main, "Audio");
        audio.gameObject.AddComponent<MAUMenuButtonActionOpenMenu>().windowToOpen = MAUMenuWindowManager.Window.Audio;
        Column(main, settings, audio);

        MAUMenuWindowSettings options = Window<MAUMenuWindowSettings>(windows, "Settings");
        options.previousWindow = MAUMenuWindowManager.Window.Main;
        options.buttonTutorial = Button(options, "Tutorial", true);
        options.buttonVPFocus = Button(options, "VPFocus", true);
        options.buttonGamepadVibration = Button(options, "GamepadVibration", true);
        Column(options, options.buttonTutorial, options.buttonVPFocus, options.buttonGamepadVibration);

        MAUMenuWindowAudio sound = Window<MAUMenuWindowAudio>(windows, "Audio");
        sound.previousWindow = MAUMenuWindowManager.Window.Main;
        sound.audioTestAlpha = Child(sound.transform, "AudioTest").AddComponent<Image>();
        sound.buttonPlay = Child(sound.transform, "ButtonPlay");
        sound.buttonPause = Child(sound.transform, "ButtonPause");
        sound.musicSlider = Slider(sound, "MusicSlider", sound.OnMusicValueChanged);
        sound.effectsSlider = Slider(sound, "EffectsSlider", sound.OnEffectsValueChanged);
        sound.voicesSlider = Slider(sound, "VoicesSlider", sound.OnVoicesValueChanged);
        Column(sound, Button(sound, "ButtonMusic"), Button(sound, "ButtonEffects"), Button(sound, "ButtonVoices"));
        Button(sound, "MusicPlus").AddOnClickListener(() => sound.IncrementSliderValue("ButtonMusic"));
        Button(sound, "MusicMinus").AddOnClickListener(() => sound.DecrementSliderValue("ButtonMusic"));
    }

    private static GameObject Child(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent);
        return go;
    }

    private static T Window<T>(Transform windows, string name) where T : MAUMenuWindow
    {
        return Child(windows, name).AddComponent<T>();
    }

    private static MAUMenuButton Button(MAUMenuWindow window, string name, bool checkBox = false)
    {
        MAUMenuButton button = Child(window.transform, name).AddComponent<MAUMenuButton>();
        button.isCheckBox = checkBox;
        return button;
    }

    private static MAUMenuSlider Slider(MAUMenuWindow window, string name, UnityEngine.Events.UnityAction<MAUMenuSlider> onValueChanged)
    {
        MAUMenuSlider slider = Child(window.transform, name).AddComponent<MAUMenuSlider>();
        slider.fill = Child(slider.transform, "Fill").GetComponent<RectTransform>();
        slider.onValueChanged.AddListener(onValueChanged);
        return slider;
    }

    private static void Column(MAUMenuWindow window, params MAUMenuButton[] buttons)
    {
        window.focusableElements = new MAUMenuWindow.WindowFocusableElements
        {
            elementColumns = new[] { new MAUMenuWindow.WindowVerticalFocusableElements { elements = buttons } },
        };
    }

    /// <summary>
    /// UI/Menu/CheckBox: the box with its tick.
    /// </summary>
    private static void CheckBox(GameObject go)
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<MAUMenuCheckBox>().checkMark = Child(go.transform, "CheckMark");
    }

    /// <summary>
    /// UI/CALVETIAMenuButtonController: one trigger and one state per button state, each state carrying
    /// MAUMenuButtonFSM, reached from any state by its trigger; Unfocus is the entry state.
    /// </summary>
    private static RuntimeAnimatorController ButtonController()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        MAUMenuElement.State[] states = { MAUMenuElement.State.Unfocus, MAUMenuElement.State.Focus, MAUMenuElement.State.Pressed, MAUMenuElement.State.Disabled };
        foreach (MAUMenuElement.State state in states)
        {
            string name = state.ToString();
            controller.parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Trigger });
            controller.states.Add(new RuntimeAnimatorController.State { name = name, behaviours = { new MAUMenuButtonFSM { state = state } } });
            controller.transitions.Add(new RuntimeAnimatorController.Transition { to = name, parameter = name });
        }
        return controller;
    }
}
