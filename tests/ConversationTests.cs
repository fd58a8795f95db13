using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ConversationTests
{
    private const string Scene = "Conv_A01_Guard";
    private static readonly List<string> s_Exceptions = new List<string>();

    [Fact]
    public void ConversationLoadsItsSceneOffersOptionsPlaysTheChosenAnswerAndUnloadsOnExit()
    {
        Boot();
        MAUDialogManager dialog = MAUDialogManager.Instance;
        MAUUIController ui = MAUWorld.Instance.UIController;

        MAUScriptEngine.Instance.ExecuteScript("CONV_LOAD(" + Scene + ")");
        Assert.True(Engine.RunUntil(() => dialog.IsShowingConversation, 60));
        Assert.Equal(Scene, dialog.CurrentConversationName);
        Assert.Equal("A01_Guard", dialog.ConversationSettings.m_ConversationID);

        // The OnOpen row plays first, then the options of level 1 show.
        Assert.Equal("THE GUARD LOOKS AT YOU.", Balloon(ui.godDialogCanvas));
        Engine.Run(30);
        Host.Devices.Execute("click GodDialogCanvas");
        Assert.Equal(new[] { "HELLO.", "BYE." }, Options(ui));

        // Option 1: its answer, then CONV_SETNEXTLEVEL(1) brings level 1 back with option 1 ticked.
        Choose(1);
        Assert.Empty(Options(ui));
        Assert.Equal("HE IGNORES YOU.", Balloon(ui.godDialogCanvas));
        Engine.Run(30);
        Host.Devices.Execute("click GodDialogCanvas");
        Assert.Equal(new[] { "HELLO.", "BYE." }, Options(ui));
        Assert.True(ui.ConversationController.transform.Find("Ch1").GetComponent<MAUConversationOptionController>().m_TicGameObject.activeSelf);
        Assert.Equal(1, MAUSL.Conv_GetActivatedTimes("A01_Guard"));
        Assert.Equal(1, MAUSL.Conv_Option_GetChosenTimes("A01_Guard", 1, 1));

        // With a mouse, a click outside the box while the answer plays does not end the conversation: the answer
        // goes on and the options come back once it ends.
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Mouse);
        Choose(1);
        Host.Devices.Execute("tap 960 540");
        Assert.True(dialog.IsShowingConversation);
        Assert.Equal("HE IGNORES YOU.", Balloon(ui.godDialogCanvas));
        Engine.Run(30);
        Host.Devices.Execute("click GodDialogCanvas");
        Assert.Equal(new[] { "HELLO.", "BYE." }, Options(ui));

        // Option 2 runs CONV_EXIT(): the conversation stops and its scene is unloaded.
        Choose(2);
        Assert.True(Engine.RunUntil(() => GameObject.Find(Scene) == null, 60));
        Assert.False(dialog.IsShowingConversation);
        Assert.Null(dialog.CurrentConversationName);
        Assert.Equal(1, MAUSL.Conv_Option_GetChosenTimes("A01_Guard", 1, 2));

        // Talking again: a second open is counted, both options show ticked from the start, and the scene loads
        // without an error.
        MAUScriptEngine.Instance.ExecuteScript("CONV_LOAD(" + Scene + ")");
        Assert.True(Engine.RunUntil(() => dialog.IsShowingConversation, 60));
        Assert.Equal("THE GUARD LOOKS AT YOU.", Balloon(ui.godDialogCanvas));
        Engine.Run(30);
        Host.Devices.Execute("click GodDialogCanvas");
        Assert.Equal(new[] { "HELLO.", "BYE." }, Options(ui));
        Assert.Equal(2, MAUSL.Conv_GetActivatedTimes("A01_Guard"));
        Assert.True(ui.ConversationController.transform.Find("Ch2").GetComponent<MAUConversationOptionController>().m_TicGameObject.activeSelf);
        Assert.Empty(s_Exceptions);
    }

    private static void Boot()
    {
        Host.Boot.Setup(Path.Combine(Path.GetTempPath(), "mau-conv-" + Guid.NewGuid().ToString("N"), "PersistentData"));
        SceneManager.RegisterScene(Scene, BuildConversationScene);
        s_Exceptions.Clear();
        Application.logMessageReceived -= OnLog;
        Application.logMessageReceived += OnLog;
        Assert.True(Host.Boot.RunToProfileScreen());
    }

    private static void OnLog(string message, string stack, LogType type)
    {
        if (message.Contains("Exception"))
        {
            s_Exceptions.Add(message);
        }
    }

    /// <summary>
    /// A conversation scene: its root named after the scene, carrying MAUSetConversation (the world forgets the
    /// conversation by that object's name), which names the conversation and ties the guard to his viewport, and
    /// the hero's and the guard's viewports (each with its own camera).
    /// </summary>
    private static void BuildConversationScene()
    {
        GameObject root = new GameObject(Scene);
        MAUViewport3D hero = Viewport(root, "ViewportHero", 212);
        MAUViewport3D guard = Viewport(root, "ViewportGuard", 988);
        MAUSetConversation settings = root.AddComponent<MAUSetConversation>();
        settings.m_ConversationID = "A01_Guard";
        settings.m_HeroPosition = HeroPosition.Left;
        settings.m_Viewports = new[] { hero, guard };
        settings.m_CharactersSetup = new[] { new MAUSetConversation.MAUConversationCharacterSetup { m_Viewport = guard, m_CharacterNameInScript = "GUARD" } };
    }

    private static MAUViewport3D Viewport(GameObject root, string name, int x)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(root.transform);
        GameObject cameraObject = new GameObject("Camera");
        cameraObject.transform.SetParent(go.transform);
        MAUViewport3D viewport = go.AddComponent<MAUViewport3D>();
        viewport.m_Camera = cameraObject.AddComponent<Camera>();
        viewport.m_X = x;
        viewport.m_Y = 168;
        viewport.m_Width = 720;
        viewport.m_Height = 540;
        return viewport;
    }

    // The balloon's text once it is built and shown (null if it does not show within two seconds).
    private static string Balloon(MAUDialogCanvas canvas)
    {
        return Engine.RunUntil(() => !canvas.BuildingBalloon && canvas.imageBalloon.enabled && canvas.text.text.Length > 0, 60) ? canvas.text.text : null;
    }

    private static string[] Options(MAUUIController ui)
    {
        return Array.ConvertAll(ui.ConversationController.GetComponentsInChildren<MAUConversationOptionController>(), o => o.text.text);
    }

    // A click on the option's button.
    private static void Choose(int option)
    {
        Host.Devices.Execute("click Ch" + option + "/Button");
    }
}
