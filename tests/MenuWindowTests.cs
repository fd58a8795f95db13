using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Window = MAUMenuWindowManager.Window;

/// <summary>
/// The pause menu's other windows and the close-up aids, played as the player does after a new game: Escape, clicks
/// on the host's menu windows, keys and the mouse. Not here: the demo paywall needs the lite version's buy video
/// viewport and teaser canvases; restoring purchases is an empty stub.
/// </summary>
public class MenuWindowTests
{
    private MAUMenuWindowManager menu;
    private string folder;

    [Fact]
    public void GraphicsQualityIsWrittenToTheConfigOnCloseBehindTheRestartMessage()
    {
        NewGame();
        Play("key Escape", "click Windows/Main/Graphics", "wait 1", "click Windows/Graphics/ButtonGroup/HighButton");

        // Closing waits on the message, the menu locked under it; its OK lets the menu close.
        Host.Devices.Execute("click MenuWindowManager/ButtonClose");
        Engine.Run(30);
        Assert.Equal("THE CHANGES APPLY WHEN THE GAME RESTARTS.", TestGame.Message());
        Assert.True(menu.IsShowing);
        Assert.True(menu.IsInputLocked);
        Host.Devices.Execute("click InfoDialogCanvas");
        Assert.True(Engine.RunUntil(() => !menu.IsShowing, 60));
        Assert.False(MAUWorld.Instance.LockInput);
        Assert.False(MAUWorld.Instance.SoundController.GeneralSoundPaused);

        // The next start applies it in place of the detected quality.
        TestGame.BootToProfileScreen(folder);
        Assert.Equal("High", MAUSavedGamesManager.Instance.config.graphicQuality);
        Assert.Equal((int)MAUGraphicQuality.High, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void LanguageButtonsSwitchTheTextsShownAndTheVoicesAndCloseSavesBoth()
    {
        NewGame();
        MAULanguageManager languages = MAUWorld.Instance.LanguageManager;
        List<object> changes = Heard(GameEvent.ChangeLanguage);
        Assert.Equal("en", languages.CurrentLanguage);
        Play("key Escape", "click Windows/Main/Language", "wait 1");

        Play("click Windows/Language/GroupSubtitles/ButtonSubtitlesFRENCH", "click Windows/Language/GroupVoices/ButtonVoicesFRENCH");
        Assert.Equal("fr", languages.CurrentLanguage);
        Assert.Equal("fr", languages.currentAudioLanguage);
        Assert.Equal(new object[] { "fr" }, changes);

        // The quit question, its row and its Yes button (GeneralStrings), now in French.
        Play("click MenuWindowManager/ButtonBack", "wait 1", "click Windows/Main/Exit", "wait 1");
        Assert.Equal("QUITTER LE JEU ?", TestGame.Message());
        Assert.Equal("OUI", MAUWorld.Instance.UIController.infoDialogCanvas.yesTextButtons[0].Text);
        Play("click No", "wait 1");

        Host.Devices.Execute("click MenuWindowManager/ButtonClose");
        Assert.True(Engine.RunUntil(() => !menu.IsShowing && !MAUSavedGamesManager.Instance.isSavingGame, 300));
        MAUUserSettings settings = MAUSavedGamesManager.Instance.GetSlot(1).UserSettings;
        Assert.Equal("fr", settings.currentLanguage);
        Assert.Equal("fr", settings.audioLanguage);
    }

    [Fact]
    public void ControlsHelpShowsItsModeTextsWhileControlsPCCannotLeaveTouchAndSavesIt()
    {
        NewGame();
        // The help's text folders hold one object per line, named after its GeneralStrings key.
        MAUMenuWindowControls help = (MAUMenuWindowControls)menu.GetMenuWindow(Window.Controls);
        new GameObject("Select", typeof(RectTransform)).transform.SetParent(help.headersTOUCH);
        new GameObject("Continue", typeof(RectTransform)).transform.SetParent(help.textsTOUCH);
        Play("key Escape", "click Windows/Main/Settings", "wait 1", "click Windows/Settings/Controls", "wait 1");
        Assert.Equal(Window.Controls, menu.CurrentWindow);
        Assert.Equal("TOUCH_CONTROLS", help.controllerImage.sprite.name);
        Assert.Equal(new[] { "CONTINUE", "SELECT" }, FloatingTexts());

        // No gamepad is ever detected (MAUGamePad.isGamePadPresent), so both mode buttons are disabled.
        Play("click MenuWindowManager/ButtonBack", "wait 1", "click MenuWindowManager/ButtonBack", "wait 1");
        menu.Show(Window.ControlsPC);
        List<object> changes = Heard(GameEvent.InputModeChange);
        Play("wait 1", "click Windows/ControlsPC/ButtonGroup/GamePadButton", "click Windows/ControlsPC/ButtonGroup/MouseButton");
        MAUMenuButtonGroup modes = ((MAUMenuWindowControls)menu.GetMenuWindow(Window.ControlsPC)).buttonGroup;
        Assert.Equal(MAUMenuElement.State.Disabled, modes.GetButton("GamePadButton").CurrentState);
        Assert.Equal(MAUMenuElement.State.Disabled, modes.GetButton("MouseButton").CurrentState);
        Assert.Empty(changes);
        Assert.Equal(MAUInputMode.Touch, MAUWorld.Instance.InputMode);

        Host.Devices.Execute("click MenuWindowManager/ButtonClose");
        Assert.True(Engine.RunUntil(() => !menu.IsShowing, 300));
        TestGame.BootToProfileScreen(folder);
        Assert.Equal("Touch", MAUSavedGamesManager.Instance.config.inputMode);
    }

    [Fact]
    public void CreditsRollTheScriptCreditsOverTheirVideoThenGoBackToMainAtTheEndOrWhenLeft()
    {
        NewGame();
        // A shorter roll than the host's window has.
        MAUMenuWindowCredits credits = (MAUMenuWindowCredits)menu.GetMenuWindow(Window.Credits);
        credits.time = 2f;
        Play("key Escape", "click Windows/Main/Credits");
        Assert.True(Engine.RunUntil(() => credits.IsShowingCredits, 300));
        Assert.Equal(VideoState.Paused, ((MAUViewportVideo)MAUViewportManager.Instance.CurrentViewport).VideoState);
        string[] lines = credits.Content.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
        Assert.Contains("PROGRAMMING", lines);
        Assert.Contains("Jane Doe", lines);

        // The roll scrolls to its end, then the rest of the video plays.
        Assert.True(Engine.RunUntil(() => menu.CurrentWindow == Window.Main, 300));
        Assert.Equal(0f, credits.scroll.normalizedPosition.y, 2);
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);

        // A tap pauses the roll and shows the way back.
        Play("wait 1", "click Windows/Main/Credits");
        Assert.True(Engine.RunUntil(() => credits.IsShowingCredits, 300));
        Play("click " + credits.raycastTarget.name);
        Assert.True(credits.IsPaused);
        Play("click MenuWindowManager/ButtonBack");
        Assert.Equal(Window.Main, menu.CurrentWindow);
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);
        Assert.False(MAUWorld.Instance.LockInput);
    }

    [Fact]
    public void CreditsWithoutTheirVideoFileGoStraightBackToMain()
    {
        NewGame();
        File.Delete(Path.Combine(folder, "Movies/Mobile/VX/VX_Hans.mp4"));
        MAUMenuWindowCredits credits = (MAUMenuWindowCredits)menu.GetMenuWindow(Window.Credits);
        Play("key Escape", "click Windows/Main/Credits");
        Assert.True(MAUWorld.Instance.LockInput);

        Assert.True(Engine.RunUntil(() => menu.CurrentWindow == Window.Main && !menu.TransitionInProgress, 300));
        Assert.Empty(credits.Content.GetComponentsInChildren<Text>());
        Assert.False(MAUWorld.Instance.LockInput);
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);
    }

    [Fact]
    public void WebButtonShowsOnceItsIncidentHoldsAndItsViewportFadesInThenClosingItGoesBackToMain()
    {
        MeshRenderer foreground = null;
        NewGame(() =>
        {
            // Web_VP as the scene holds it: its camera, a frame, then the web page with its foreground.
            MAUViewport3D web = new GameObject("Web_VP").AddComponent<MAUViewport3D>();
            web.m_Camera = new GameObject("Camera").AddComponent<Camera>();
            web.m_Camera.transform.SetParent(web.transform);
            new GameObject("Frame").transform.SetParent(web.transform);
            GameObject page = new GameObject("Page");
            page.transform.SetParent(web.transform);
            foreground = new GameObject("Foreground").AddComponent<MeshRenderer>();
            foreground.transform.SetParent(page.transform);
        });
        MAUEnableDisableCheckingIncidentImproved web = ((MAUMenuWindowMain)menu.GetMenuWindow(Window.Main)).webButton;
        web.m_IncidentsToCheck.Add(new MAUEnableDisableIncident { incident = "A01_WebOpen", state = "Yes" });
        Play("key Escape", "wait 1");
        Assert.False(web.gameObject.activeSelf);
        MAUSL.RegisterIncident("A01_WebOpen", new[] { "No", "Yes" });
        MAUSL.SetIncident("A01_WebOpen", "Yes");
        Assert.True(web.gameObject.activeSelf);

        Play("click Windows/Main/Web");
        Assert.Equal(Window.Web, menu.CurrentWindow);
        Assert.Equal("Web_VP", ((MAUViewport3D)MAUViewportManager.Instance.CurrentViewport).name);
        Assert.Equal(0f, foreground.material.color.a);
        Play("wait 3");
        Assert.Equal(1f, foreground.material.color.a);

        // A tap outside the page closes it.
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Assert.True(Engine.RunUntil(() => menu.CurrentWindow == Window.Main && !menu.TransitionInProgress, 300));
        Assert.True(menu.IsShowing);
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);
    }

    [Fact]
    public void DemoFinalWindowFadesInItsTextAndQuitsAfterAKey()
    {
        NewGame();
        MAUMenuWindowDemoFinalWindow final = (MAUMenuWindowDemoFinalWindow)menu.GetMenuWindow(Window.DemoFinalWindow);
        // What a scene button opening it does.
        menu.Show(Window.DemoFinalWindow);
        Play("wait 4");
        Assert.Equal(Color.white, final.text.color);
        Assert.True(MAUWorld.Instance.LockInput);
        Assert.False(Engine.QuitRequested);

        Play("key Space");
        Assert.True(Engine.RunUntil(() => Engine.QuitRequested, 5 * 30));
        Assert.Equal(Color.clear, final.text.color);
    }

    [Fact]
    public void RightClickOnAFocusedHotspotTogglesTheRadialVeilAndClosingTheViewportSavesIt()
    {
        NewGame(() => Viewport("Door_VP", Viewport3DType.Blank));
        MAURadialVeil veil = MAUWorld.Instance.UIController.ViewportUI.radialVeil;
        List<object> sent = Heard(GameEvent.RadialVeilEnabled);

        // Outside a viewport the right button does nothing.
        RightClick();
        MAUScriptEngine.Instance.ExecuteScript("OPENVIEWPORT(Door_VP)");
        Assert.True(Engine.RunUntil(() => veil.currentHotspot != null, 60));
        Assert.Equal("Door_Handle", veil.currentHotspot.name);
        RightClick();
        Assert.True(veil.Enabled);
        RightClick();
        RightClick();
        Assert.Equal(new object[] { true, false, true }, sent);

        MAUScriptEngine.Instance.ExecuteScript("CLOSEVIEWPORT(Door_VP)");
        Assert.True(Engine.RunUntil(() => MAUSavedGamesManager.Instance.isSavingGame, 60));
        Assert.True(Engine.RunUntil(() => !MAUSavedGamesManager.Instance.isSavingGame, 300));
        Assert.True(MAUSavedGamesManager.Instance.GetSlot(1).UserSettings.radialVeilEnabled);
    }

    [Fact]
    public void ViewportTipShowsTheHintOfItsTypeInALoopAndGoesWhenTheViewportCloses()
    {
        NewGame(() => Viewport("Map_VP", Viewport3DType.Panning2D));
        MAUViewportTip tip = MAUWorld.Instance.UIController.ViewportUI.ViewportTip;
        Image hint = tip.GetComponent<Image>();
        MAUScriptEngine.Instance.ExecuteScript("OPENVIEWPORT(Map_VP)");

        // One second to ask, one to wait, 1.2 to fade in; three shown, 1.2 to fade out, one hidden, and again.
        Play("wait 3.5");
        Assert.Equal("Touch_Info_HOTSPOT_2D", hint.sprite.name);
        Assert.Equal(1f, hint.color.a);
        Play("wait 4.5");
        Assert.Equal(0f, hint.color.a, 3);
        Play("wait 2");
        Assert.True(hint.color.a > 0.5f);
        Assert.True(tip.Showing);

        MAUScriptEngine.Instance.ExecuteScript("CLOSEVIEWPORT(Map_VP)");
        Assert.False(tip.Showing);
        Assert.Equal(Color.clear, hint.color);
    }

    /// <summary>
    /// A new game in a new persistent folder whose first scene, A01_Cell, is the host's blank scene plus what furnish
    /// adds; runs until it takes input.
    /// </summary>
    private void NewGame(Action furnish = null)
    {
        folder = TestGame.Setup();
        if (furnish != null)
        {
            Action<string> blank = SceneManager.DefaultSceneBuilder;
            SceneManager.RegisterScene("A01_Cell", () =>
            {
                blank("A01_Cell");
                furnish();
            });
        }
        Assert.True(Host.Boot.RunToProfileScreen());
        TestGame.StartNewGame();
        menu = MAUWorld.Instance.UIController.MenuWindowManager;
    }

    /// <summary>
    /// Input lines, each followed by the frames until the menu's window transition is over.
    /// </summary>
    private void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Devices.Execute(line);
            Assert.True(Engine.RunUntil(() => !menu.TransitionInProgress, 300));
        }
    }

    /// <summary>
    /// A close-up as a scene holds one: the viewport with its camera, holding the handle of the door (a sub-hotspot).
    /// </summary>
    private static MAUViewport3D Viewport(string name, Viewport3DType type)
    {
        MAUHotspot door = new GameObject("Door").AddComponent<MAUHotspot>();
        door.gameObject.AddComponent<BoxCollider>();
        MAUViewport3D viewport = new GameObject(name).AddComponent<MAUViewport3D>();
        viewport.Type = type;
        viewport.m_Camera = new GameObject("Camera").AddComponent<Camera>();
        viewport.m_Camera.transform.SetParent(viewport.transform);
        GameObject handle = new GameObject("Handle");
        handle.transform.SetParent(viewport.transform);
        handle.AddComponent<BoxCollider>();
        handle.AddComponent<MAUHotspot>().m_ParentHotspot = door;
        return viewport;
    }

    private static void RightClick()
    {
        Input.SetMouseButton(1, true);
        Engine.Step();
        Input.SetMouseButton(1, false);
        Engine.Step();
    }

    private static string[] FloatingTexts()
    {
        return UnityEngine.Object.FindObjectsOfType<MAUFloatingText>().Where(t => t.Text != null && t.IsShowing)
            .Select(t => t.Text.Text).OrderBy(t => t).ToArray();
    }

    private static List<object> Heard(GameEvent gameEvent)
    {
        List<object> heard = new List<object>();
        MAUMessaging.AddListener(gameEvent, (e, p) =>
        {
            heard.Add(p[0]);
            return false;
        }, MAUMessaging.Priority.Highest);
        return heard;
    }
}
