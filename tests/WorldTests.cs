using System.Collections.Generic;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// World jobs: the leftover bootstrap (MAUFirstRun), the return to the main menu, and pad play in this Android build
/// (walking with the left stick).
/// </summary>
public class WorldTests
{
    [Fact]
    public void AGameSceneHoldingFirstRunCreatesOneWorldThatInitialisesThereAndSelectsTheFirstSlot()
    {
        TestGame.Setup();
        // A game scene started directly (as in the editor), its "Scene" object holding the leftover bootstrap.
        SceneManager.RegisterScene("A01_Cell", () =>
        {
            SceneManager.DefaultSceneBuilder("A01_Cell");
            GameObject.Find("Scene").AddComponent<MAUFirstRun>();
        });

        SceneManager.LoadScene("A01_Cell");
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance != null && MAUWorld.Instance.isInitialized, 30 * 30));
        Assert.Equal("A01_Cell", MAUWorld.Instance.CurrentLoadedScene);
        Assert.False(MAUMain.isInitialized);
        // Outside KickStart the save manager selects the slot itself once the world is up: a fresh one here.
        Assert.Equal(1, MAUSavedGamesManager.Instance.SelectedSlot);
        Assert.NotNull(MAUSavedGamesManager.Instance.currentSlot);

        // The world survives the scene's next load, and the bootstrap then makes no second one.
        MAUWorld world = MAUWorld.Instance;
        SceneManager.LoadScene("A01_Cell");
        Engine.Run(30);
        Assert.Same(world, MAUWorld.Instance);
        Assert.Single(Object.FindObjectsOfType<MAUWorld>());
    }

    [Fact]
    public void MainMenuButtonGoesBackToTheProfileScreenWithoutTheIntro()
    {
        TestGame.CreateSavedProfile();
        MAUWorld world = MAUWorld.Instance;
        List<string> videos = new List<string>();
        MAUMessaging.AddListener(GameEvent.VideoStateChange, (e, p) => { videos.Add(((MAUViewportVideo)p[0]).VideoName); return false; });

        TestGame.Play("key Escape", "wait 1", "click Windows/Main/MainMenu");
        Assert.True(Engine.RunUntil(Boot.ProfileScreenShown, 30 * 30));

        Assert.Equal("KickStart", SceneManager.GetActiveScene().name);
        Assert.Same(world, MAUWorld.Instance);
        Assert.False(world.UIController.MenuWindowManager.IsShowing);
        Assert.Empty(videos);
        Assert.Equal(new[] { "SLOT 1 (SAVED)", "NEW GAME" }, Boot.ProfileSlots());
    }

    [Fact]
    public void InGamePadModeTheLeftStickWalksThePlayerAlongTheCamera()
    {
        TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        MAUPlayer player = MAUWorld.Instance.CurrentPlayer;
        Vector3 start = player.transform.position;

        // Touch mode: the stick is not read.
        Input.SetAxis(MAUButtonsMapping.Mapping.AxisLeftHorizontal, 1f);
        Engine.Run(30);
        Assert.Equal(start, player.transform.position);

        // GamePad mode, as the Controls window sets it (no pad is ever detected on Android).
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.GamePad);
        Engine.Run(30);
        Input.SetAxis(MAUButtonsMapping.Mapping.AxisLeftHorizontal, 0f);
        Vector3 moved = player.transform.position - start;
        Vector3 right = MAUWorld.Instance.GetLogicCamera().transform.right;
        Assert.True(Vector3.Dot(moved, right) > 0.1f, "moved " + moved);
    }
}
