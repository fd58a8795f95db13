using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Test set-up through the host's own: a new persistent data folder for each test (saves must not leak between
/// tests), the host's set-up (engine, the game's statics, scenes, prefabs, Android) and its boot to the profile
/// screen; then the player's devices as the host's input lines, and the game's own script lines.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// The host's set-up with the persistent data folder given (null: a new empty one), without booting. Returns
    /// the folder.
    /// </summary>
    public static string Setup(string folder = null)
    {
        folder ??= Path.Combine(Path.GetTempPath(), "mau-tests", Guid.NewGuid().ToString("N"), "PersistentData");
        Boot.Setup(folder);
        return folder;
    }

    /// <summary>
    /// The host's set-up, then KickStart runs until the profile screen shows its slots. Returns the folder.
    /// </summary>
    public static string BootToProfileScreen(string folder = null)
    {
        folder = Setup(folder);
        Assert.True(Boot.RunToProfileScreen());
        return folder;
    }

    /// <summary>
    /// Input lines, one action each, as the host reads them.
    /// </summary>
    public static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Devices.Execute(line);
        }
    }

    /// <summary>
    /// From the profile screen, a new game in the empty first slot: focus it, confirm it, answer yes to the tips
    /// question, and run until the game has opened its first scene.
    /// </summary>
    public static void StartNewGame()
    {
        Play("click Slot1", "click Slot1", "wait 1", "click Yes");
        RunUntilSceneOpened("A01_Cell");
    }

    /// <summary>
    /// Opens a scene with a script line, as the game's scripts do ("B01_Street|0": scene and entry point), and
    /// runs until it is open.
    /// </summary>
    public static void OpenScene(string sceneAndEntry)
    {
        MAUScriptEngine.Instance.ExecuteScript("OPENSCENE(" + sceneAndEntry + ", false)");
        RunUntilSceneOpened(sceneAndEntry.Split('|')[0]);
    }

    /// <summary>
    /// Runs until the scene is open and takes input, and the autosave that entering it may start has ended (a save
    /// asked for while another runs is dropped).
    /// </summary>
    public static void RunUntilSceneOpened(string scene)
    {
        MAUSavedGamesManager saves = MAUSavedGamesManager.Instance;
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance.CurrentLoadedScene == scene && !MAUWorld.Instance.LockInput
            && !saves.isSavingGame && !saves.isWritingToDisk, 30 * 30));
    }

    /// <summary>
    /// A profile in slot 1 with an autosave in A02_Corridor: a new game, then into block B and back into block A.
    /// Entering a block sends its progress incident (AP_InitBlock, also the checkpoint A01_Savegame_1), and the game
    /// autosaves. Returns the folder.
    /// </summary>
    public static string CreateSavedProfile()
    {
        string folder = BootToProfileScreen();
        StartNewGame();
        OpenScene("B01_Street|0");
        OpenScene("A02_Corridor|0");
        WaitForSlotFile();
        return folder;
    }

    /// <summary>
    /// Runs until the selected slot's file has been written (the game saves on worker threads; the disk writer takes
    /// the slot saved in memory from its buffer once a second).
    /// </summary>
    public static void WaitForSlotFile()
    {
        MAUSavedGamesManager saves = MAUSavedGamesManager.Instance;
        string file = saves.GetSaveFilePath(saves.SelectedSlot);
        FieldInfo buffer = typeof(MAUSavedGamesManager).GetField("m_memorySlot", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True(Engine.RunUntil(() => File.Exists(file) && !saves.isSavingGame && buffer.GetValue(saves) == null && !saves.isWritingToDisk, 30 * 30));
    }

    /// <summary>
    /// The text the message box shows, as the player reads it.
    /// </summary>
    public static string Message()
    {
        List<string> lines = new List<string>();
        foreach (MAUUITextWithButtons line in MAUWorld.Instance.UIController.infoDialogCanvas.textInfoContainer.GetComponentsInChildren<MAUUITextWithButtons>())
        {
            lines.Add(line.Text);
        }
        return string.Join(" ", lines);
    }

    /// <summary>
    /// The scene's main camera (tagged MainCamera), which the veil and the video players switch off and on.
    /// </summary>
    public static Camera CreateMainCamera()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        return cameraObject.AddComponent<Camera>();
    }
}
