using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The pause menu as the player drives it: a new game started on the profile screen, Escape, and clicks
/// on the buttons of the menu's windows (the host's Canvas_UI holds them as the prefab does).
/// </summary>
public class MenuTests
{
    private const string Main = "Windows/Main/";
    private const string Settings = "Windows/Settings/";
    private const string Audio = "Windows/Audio/";

    private MAUMenuWindowManager menu;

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

        Play("click MenuWindowManager/ButtonBack");
        // The save runs on worker threads: wait for its end state, not for a moment between frames.
        Assert.True(Engine.RunUntil(() => menu.CurrentWindow == MAUMenuWindowManager.Window.Main && !menu.MustSave
            && !MAUSavedGamesManager.Instance.isSavingGame, 300));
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
    /// Boots to the profile screen, then starts a new game on slot 1 as the player does (the slot twice, then "No" to
    /// the tutorial) and waits until its first game scene takes input.
    /// </summary>
    private void StartNewGame()
    {
        TestGame.Setup();
        Assert.True(Host.Boot.RunToProfileScreen());
        menu = MAUWorld.Instance.UIController.MenuWindowManager;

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
}
