using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The storyboard: the pause menu's Story button shows the profile's checkpoints and its autosave; an element
/// tapped comes to the front, and a tap on it there loads its save.
/// </summary>
public class StoryBoardTests
{
    private const string Note = @"<inventory><item key=""Note"" isinfoitem=""false"" numberofplayer=""1""><incidentkey>A00_Note</incidentkey>
  <status key=""Taken"" hideininventory=""false""><iconimage>Note.png</iconimage><gameviewport/><inventoryviewport/><cursor/></status>
</item></inventory>";

    [Fact]
    public void StoryButtonShowsEachCheckpointAndTheAutosaveAndTheFrontOneTappedLoadsItsSave()
    {
        // The checkpoint A01_Savegame_1 (block A entered again, in A02_Corridor) and the autosave; then back in the
        // cell, a scene with the player's inventory as game scenes have.
        TestGame.CreateSavedProfile();
        SceneManager.RegisterScene("A01_Cell", () =>
        {
            new GameObject("Scene");
            InterfaceRoom.Furnish(1, Vector3.zero).m_InventoryItems = InterfaceRoom.Text(Note);
        });
        TestGame.OpenScene("A01_Cell|1");

        TestGame.Play("key Escape", "wait 1", "click Windows/Main/Story", "wait 2");
        MAUStoryBoard board = MAUWorld.Instance.UIController.StoryBoard;
        MAUStoryBoardElement[] elements = board.scroll.content.GetComponentsInChildren<MAUStoryBoardElement>();
        Assert.Equal(new[] { "A01_Savegame_1", "X99_Savegame_1" }, elements.Select(e => e.savegameFile));

        // The first tap brings the checkpoint to the middle of the screen; the next one, there, loads it.
        EventSystem.Deliver(elements[0].gameObject, "click");
        TestGame.Play("wait 1");
        Assert.Same(elements[0], board.selectedElement);
        Input.SetMousePosition(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f));
        TestGame.Play("click A01_Savegame_1");
        TestGame.RunUntilSceneOpened("A02_Corridor");
        Assert.True(Engine.RunUntil(() => !MAUWorld.Instance.UIController.IsStoryBoardOpened, 60));
    }
}
