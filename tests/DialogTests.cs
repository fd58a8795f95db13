using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DialogTests
{
    private const string WindowRows = "PLAYROWS(A01, Window, Window, Enable)\nPLAYDIALOG()";

    [Fact]
    public void ScriptRowsPlayInOrderEachInItsCanvasAdvancedByClickOrTimer()
    {
        Boot();
        MAUDialogManager dialog = MAUDialogManager.Instance;
        MAUUIController ui = MAUWorld.Instance.UIController;

        MAUScriptEngine.Instance.ExecuteScript(WindowRows);

        // GOD: the narrator's balloon, without the [quote] and the --stage direction--, in upper case; it waits
        // for a click.
        Assert.Equal("A BARRED WINDOW.", Balloon(ui.godDialogCanvas));
        Assert.False(ui.defaultDialogCanvas.imageBalloon.enabled);
        Engine.Run(90);
        Assert.Equal(1, dialog.CurrentDialogRow.PharseID);
        Host.Devices.Execute("click GodDialogCanvas");

        // MAUSL: code only, never shown; its WAITFORSECONDS(1) holds the next row.
        Assert.Equal(2, dialog.CurrentDialogRow.PharseID);
        Assert.Equal("Seen", MAUScriptEngine.Instance.GetVar("A01_Window"));
        Engine.Run(15);
        Assert.Equal(2, dialog.CurrentDialogRow.PharseID);

        // JOHN: a speaking character's balloon; its code skips phrase 4; its voice ends the row.
        Assert.Equal("I CAN'T REACH IT.", Balloon(ui.defaultDialogCanvas));
        Assert.Equal(3, dialog.CurrentDialogRow.PharseID);

        // INFO: the info box, until a click.
        Assert.True(Engine.RunUntil(() => dialog.CurrentDialogRow.PharseID != 3, 60));
        Assert.Equal(5, dialog.CurrentDialogRow.PharseID);
        Assert.Equal("LOOK AROUND THE CELL.", Info(ui.infoDialogCanvas));
        Assert.False(ui.defaultDialogCanvas.imageBalloon.enabled);
        Engine.Run(30);
        Host.Devices.Execute("click InfoDialogCanvas");
        Assert.False(dialog.IsShowingDialog);
        Assert.Null(dialog.CurrentDialogRow);
        Assert.False(ui.infoDialogCanvas.gameObject.activeSelf);
    }

    [Fact]
    public void CharacterRowPlaysItsVoiceAndEndsWhenTheClipEnds()
    {
        Boot();
        MAUDialogManager dialog = MAUDialogManager.Instance;

        MAUScriptEngine.Instance.ExecuteScript("PLAYROWS(A01, Window, Window, Enable, 3)\nPLAYDIALOG()");

        // The clip Voice/en/JOHN/<row key> (a one-second placeholder) plays on JOHN's voice; the row lasts the
        // clip and 0.2 s more.
        AudioSource voice = GameObject.Find("Voice_JOHN").GetComponent<AudioSource>();
        Assert.Equal("A01_Window_Window_Enable_3", voice.clip.name);
        Assert.True(voice.isPlaying);
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => !dialog.IsShowingDialog, 90));
        Assert.InRange(Time.time - start, voice.clip.length + 0.2f - 0.05f, voice.clip.length + 0.3f);
        Assert.False(voice.isPlaying);
    }

    [Fact]
    public void KeptPhrasesAloneStayQueuedAndSkippedRowsRunNoCode()
    {
        Boot();
        MAUDialogManager dialog = MAUDialogManager.Instance;
        MAUUIController ui = MAUWorld.Instance.UIController;

        MAUScriptEngine.Instance.ExecuteScript(WindowRows);
        Assert.Equal("A BARRED WINDOW.", Balloon(ui.godDialogCanvas));

        // As scene code does while a row plays: only phrases 1 and 5 are kept.
        MAUSL.KeepPhrase(1, 5);
        Engine.Run(30);
        Host.Devices.Execute("click GodDialogCanvas");
        Assert.Equal(5, dialog.CurrentDialogRow.PharseID);
        Assert.Equal("LOOK AROUND THE CELL.", Info(ui.infoDialogCanvas));
        Assert.Null(MAUScriptEngine.Instance.GetVar("A01_Window"));
    }

    [Fact]
    public void YesNoInfoMessageShowsItsRowAndAnswersThroughItsButtons()
    {
        Boot();
        MAUDialogCanvasInfo info = MAUWorld.Instance.UIController.infoDialogCanvas;
        List<string> answers = new List<string>();

        MAUInfoMsg.ShowMessage("ExitGame", MAUDialogCanvasInfo.InfoType.YES_NO, () => answers.Add("yes"), () => answers.Add("no"));
        Assert.Equal("QUIT THE GAME?", Info(info));
        Assert.True(info.buttonsYesNo.activeSelf);

        // Clicking elsewhere does not answer a question.
        Engine.Run(30);
        Host.Devices.Execute("click InfoDialogCanvas");
        Assert.Empty(answers);
        Host.Devices.Execute("click Yes");
        Assert.Equal(new[] { "yes" }, answers);
        Assert.False(info.gameObject.activeSelf);

        // A NORMAL message: its row's {0} takes the value given; a click closes it.
        MAUInfoMsg.ShowMessage("Corrupted", MAUDialogCanvasInfo.InfoType.NORMAL, null, null, 2);
        Assert.Equal("PROFILE 2 IS DAMAGED AND WILL BE DELETED.", Info(info));
        Assert.False(info.buttonsYesNo.activeSelf);
        Engine.Run(30);
        Host.Devices.Execute("click InfoDialogCanvas");
        Assert.False(info.gameObject.activeSelf);
    }

    [Fact]
    public void VideoOverlapsTheCurrentViewportAndGoesBackToThePoolAtItsEnd()
    {
        Boot();
        GameObject dryer = new GameObject("Dryer");
        GameObject cameraObject = new GameObject("Camera");
        cameraObject.transform.SetParent(dryer.transform);
        MAUViewport3D viewport = dryer.AddComponent<MAUViewport3D>();
        viewport.m_Camera = cameraObject.AddComponent<Camera>();
        Engine.Run(2);
        MAUSL.OpenViewport("Dryer", true);
        Engine.Run(15);
        bool finished = false;

        MAUSL.OverlapVideoInViewport("VB_DryerOpens", true, () => finished = true);
        MAUVideoPlayer player = viewport.OverlapedVideo;
        Assert.NotNull(player);
        Assert.True(Engine.RunUntil(() => player.IsPlaying, 30));
        Assert.Equal("VB_DryerOpens", player.m_movieName);
        Assert.False(MAUWorld.Instance.VideoManager.players[player]);

        Assert.True(Engine.RunUntil(() => finished, 120));
        Assert.True(MAUWorld.Instance.VideoManager.players[player]);
    }

    private static void Boot()
    {
        string persistent = Path.Combine(Path.GetTempPath(), "mau-dialog-" + Guid.NewGuid().ToString("N"), "PersistentData");
        Host.Boot.Setup(persistent);
        Assert.True(Host.Boot.RunToProfileScreen());
    }

    // The balloon's text once it is built and shown (null if it does not show within two seconds).
    private static string Balloon(MAUDialogCanvas canvas)
    {
        return Engine.RunUntil(() => !canvas.BuildingBalloon && canvas.imageBalloon.enabled && canvas.text.text.Length > 0, 60) ? canvas.text.text : null;
    }

    // The info box's lines once it shows (null if it does not show within a second).
    private static string Info(MAUDialogCanvasInfo info)
    {
        if (!Engine.RunUntil(() => info.imageBalloon.enabled, 30))
        {
            return null;
        }
        return string.Join("|", Array.ConvertAll(info.textInfoContainer.GetComponentsInChildren<MAUUITextWithButtons>(), t => t.Text));
    }
}
