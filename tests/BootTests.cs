/*
 * Drives the game's start-up through to the profile screen and the slot actions offered there,
 * through a TestGame helper that prepares a game folder and runs clicks and waits given as text
 * steps. Each test begins with a fresh setup, either empty or with a saved profile from
 * CreateSavedProfile, and then boots with Boot.RunToProfileScreen or TestGame.BootToProfileScreen.
 * The checks cover world state, the labels of the profile slots, on-screen message text, files on
 * disk and the quit flag. The expansion-file tests build the patch path from the parent of
 * Application.dataPath, Boot.ObbVersion and Boot.Identifier.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Host;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootPlaysTheIntroVideoThenShowsOneEmptySlot()
    {
        TestGame.Setup();
        List<string> video = new List<string>();
        // Only the Playing and End states are recorded, each as "name state", so the expected list
        // checks both which video plays and that it reaches its end; returning false lets the
        // event go on to any other listener.
        MAUMessaging.AddListener(GameEvent.VideoStateChange, (e, p) =>
        {
            MAUViewportVideo viewport = (MAUViewportVideo)p[0];
            if (viewport.VideoState == VideoState.Playing || viewport.VideoState == VideoState.End)
            {
                video.Add(viewport.VideoName + " " + viewport.VideoState);
            }
            return false;
        });

        Assert.True(Boot.RunToProfileScreen());
        Assert.True(MAUWorld.Instance.isInitialized);
        Assert.Equal(new[] { "VX_LorvevikIntro Playing", "VX_LorvevikIntro End" }, video);
        Assert.Equal(new[] { "NEW GAME" }, Boot.ProfileSlots());
    }

    [Fact]
    public void BootExtractsTheMoviesOfThePatchExpansionFileThenDeletesIt()
    {
        string folder = TestGame.Setup();
        // The patch sits next to the data folder and is named "patch.", the version, ".", the
        // identifier and ".obb".
        string patch = Path.Combine(Path.GetDirectoryName(Application.dataPath), "patch." + Boot.ObbVersion + "." + Boot.Identifier + ".obb");
        Assert.True(File.Exists(patch));

        Assert.True(Boot.RunToProfileScreen());
        Assert.False(File.Exists(patch));
        // Every movie the code plays: Resources/MoviesPaths.txt lists 48.
        Assert.Equal(48, Directory.GetFiles(Path.Combine(folder, "Movies"), "*.mp4", SearchOption.AllDirectories).Length);
        Assert.True(File.Exists(Path.Combine(folder, "Movies/Mobile/VJ/VJ_ClothFlask.mp4")));
        // Setting up again on the same folder must not bring the patch back, so a patch deleted
        // after extraction stays deleted.
        TestGame.Setup(folder);
        Assert.False(File.Exists(patch));
    }

    [Fact]
    public void AMovieThePatchLacksIsNotWrittenAndThePatchStaysForTheNextBoot()
    {
        string folder = TestGame.Setup();
        string patch = Path.Combine(Path.GetDirectoryName(Application.dataPath), "patch." + Boot.ObbVersion + "." + Boot.Identifier + ".obb");
        using (ZipArchive zip = ZipFile.Open(patch, ZipArchiveMode.Update))
        {
            // Removing one movie entry from the zip leaves the extraction one short: 47 of the 48
            // movies are written and the patch file is kept.
            zip.GetEntry("assets/Movies/Mobile/VJ/VJ_ClothFlask.mp4").Delete();
        }

        Assert.True(Boot.RunToProfileScreen());
        Assert.Equal(47, Directory.GetFiles(Path.Combine(folder, "Movies"), "*.mp4", SearchOption.AllDirectories).Length);
        Assert.True(File.Exists(patch));
    }

    [Fact]
    public void WithoutAnExpansionFileTheBootStillReachesTheProfileScreen()
    {
        TestGame.Setup();
        // Streaming assets are pointed at a plain folder beside the data folder, and the boot must
        // still reach the profile screen.
        Application.streamingAssetsPath = Path.GetDirectoryName(Application.dataPath) + "/StreamingAssets";

        Assert.True(Boot.RunToProfileScreen());
    }

    [Fact]
    public void NewGameInTheEmptySlotStartsInTheCellAtEntryOne()
    {
        TestGame.BootToProfileScreen();

        TestGame.StartNewGame();
        // A new game in slot 1 opens A01_Cell at entry point 1 with the tutorial enabled.
        Assert.Equal("A01_Cell", MAUWorld.Instance.CurrentLoadedScene);
        Assert.Equal(1, MAUWorld.Instance.CurrentEntryPointPlayer1);
        Assert.Equal(1, MAUSavedGamesManager.Instance.SelectedSlot);
        Assert.True(MAUSavedGamesManager.Instance.currentSlot.UserSettings.tutorialEnabled);
    }

    [Fact]
    public void EnteringABlockAutosavesAndTheNextBootShowsTheSavedSlot()
    {
        // The returned folder holds the saved profile, and each boot in these tests reads its
        // slots from there.
        string folder = TestGame.CreateSavedProfile();

        TestGame.BootToProfileScreen(folder);
        Assert.Equal(new[] { "SLOT 1 (SAVED)", "NEW GAME" }, Boot.ProfileSlots());
        // The block's progress incident is also a checkpoint (GeneralStrings A01_Savegame_1): both are kept.
        MAUSaveGameSlot slot = MAUSavedGamesManager.Instance.GetSlot(1);
        Assert.Equal("A02_Corridor", slot.autoSaveGame.CurrentLevel);
        Assert.Contains(slot.SavedCheckpoints, checkpoint => checkpoint.SaveName == "A01_Savegame_1");
    }

    [Fact]
    public void ContinuingASavedSlotResumesAtItsAutosave()
    {
        string folder = TestGame.CreateSavedProfile();
        TestGame.BootToProfileScreen(folder);

        TestGame.Play("click Slot1", "click Slot1");
        // The resumed scene is the autosave's level, the same A02_Corridor that the previous test
        // reads from slot 1.
        TestGame.RunUntilSceneOpened("A02_Corridor");
    }

    [Fact]
    public void DeletingASlotAsksFirstThenRemovesItsFileAndRebuildsTheRow()
    {
        string folder = TestGame.CreateSavedProfile();
        TestGame.BootToProfileScreen(folder);
        string file = MAUSavedGamesManager.Instance.GetSaveFilePath(1);

        // The delete prompt is answered twice: No must leave the save file in place, and Yes must
        // remove it and rebuild the row so that only NEW GAME is left.
        TestGame.Play("click Slot1", "wait 1", "click DeleteIcon", "wait 1");
        Assert.Equal("DELETE THIS PROFILE?", TestGame.Message());
        TestGame.Play("click No", "wait 1");
        Assert.True(File.Exists(file));

        TestGame.Play("click DeleteIcon", "wait 1", "click Yes", "wait 3");
        Assert.False(File.Exists(file));
        Assert.True(Boot.ProfileScreenShown());
        Assert.Equal(new[] { "NEW GAME" }, Boot.ProfileSlots());
    }

    [Fact]
    public void DamagedSlotIsReportedThenDeleted()
    {
        string folder = TestGame.CreateSavedProfile();
        string file = MAUSavedGamesManager.Instance.GetSaveFilePath(1);
        // Writing plain text over the save file makes slot 1 unreadable at the next boot.
        File.WriteAllText(file, "damaged");

        TestGame.BootToProfileScreen(folder);
        Assert.Equal("PROFILE 1 IS DAMAGED AND WILL BE DELETED.", TestGame.Message());
        // A plain message: a tap anywhere confirms it.
        TestGame.Play("click Main/Fade", "wait 3");
        Assert.False(File.Exists(file));
        Assert.Equal(new[] { "NEW GAME" }, Boot.ProfileSlots());
    }

    [Fact]
    public void ExitButtonAsksAndQuitsOnlyOnYes()
    {
        TestGame.BootToProfileScreen();

        TestGame.Play("click ButtonExitGame", "wait 1");
        Assert.Equal("QUIT THE GAME?", TestGame.Message());
        TestGame.Play("click No", "wait 1");
        // Answering No must not request a quit and must leave the profile screen shown; only the
        // later Yes sets QuitRequested.
        Assert.False(Engine.QuitRequested);
        Assert.True(Boot.ProfileScreenShown());

        TestGame.Play("click ButtonExitGame", "wait 1", "click Yes", "wait 3");
        Assert.True(Engine.QuitRequested);
    }
}
