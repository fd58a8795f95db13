using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The inventory: built from the scene's inventory XML, shown and hidden, filled by taking
/// items, items used on hotspots and examined in the item viewer, in a new game's first scene (InterfaceRoom).
/// </summary>
public class InventoryJobTests
{
    private const string Items = @"<inventory>
  <item key=""Key"" isinfoitem=""false"" numberofplayer=""1""><incidentkey>A00_Key</incidentkey>
    <status key=""NotTaken"" hideininventory=""true""><iconimage>Key.png</iconimage><gameviewport/><inventoryviewport/><cursor/></status>
    <status key=""Taken"" hideininventory=""false""><iconimage>icons/Key.png</iconimage><gameviewport/><inventoryviewport/><cursor/></status>
  </item>
  <item key=""Note"" isinfoitem=""false"" numberofplayer=""0""><incidentkey>A00_Note</incidentkey>
    <status key=""Taken"" hideininventory=""false""><iconimage>Note.png</iconimage><gameviewport/><inventoryviewport/><cursor/></status>
  </item>
  {0}
</inventory>";

    [Fact]
    public void SceneInventoryHasEachItemOfItsXmlInItsPlayersBarShownOrHiddenByItsIncident()
    {
        NewGame("NotTaken", null, @"
  <item key=""Photo"" isinfoitem=""false"" numberofplayer=""2""><incidentkey>A00_Note</incidentkey>
    <status key=""Taken"" hideininventory=""false""><iconimage>Photo.png</iconimage><gameviewport/><inventoryviewport/><cursor/></status>
  </item>
  <item key=""Lamp"" isinfoitem=""false"" numberofplayer=""1""><incidentkey>A00_Lamp</incidentkey>
    <status key=""Off"" hideininventory=""false""><iconimage>Lamp.png</iconimage><gameviewport/><inventoryviewport/></status>
  </item>
  <item key=""Rope"" isinfoitem=""false"" numberofplayer=""1""><incidentkey>A00_Rope</incidentkey></item>");
        Dictionary<int, MAUInventory> inventories = MAUInventoryManager.Instance.inventories;
        Assert.Equal(new[] { 1, 2 }, inventories.Keys.OrderBy(k => k));

        // A status without its cursor child stops the import: that item stays, the ones after it are not made.
        // The note's numberofplayer 0 counts as player 1.
        Dictionary<string, MAUInventoryItem> items = inventories[1].GetItems();
        Assert.Equal(new[] { "Key", "Lamp", "Note" }, items.Keys.OrderBy(k => k));
        Assert.Equal("Photo", inventories[2].GetItems().Keys.Single());

        MAUInventoryItem key = items["Key"];
        Assert.True(key.GetCurrentStatus().HideInInventory);
        Assert.Equal(-1, key.Position);
        MAUInventoryItem note = items["Note"];
        Assert.False(note.GetCurrentStatus().HideInInventory);
        Assert.Equal(0, note.Position);
        Assert.Equal("Note", note.CurrentSprite.name);
        Assert.Equal(0, inventories[2].GetItems()["Photo"].Position);

        // Each item also gets its hotspot in the item viewer.
        Assert.True(MAUHotspotManager.Instance.HasHotspot("Key_Item"));
        Assert.True(MAUHotspotManager.Instance.HasHotspot("Key_OnOpen_Item"));
    }

    [Fact]
    public void InventoryButtonSlidesTheBarInAndATapAboveItSlidesItOut()
    {
        NewGame("Taken", null);
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.ShowInventory, GameEvent.InventoryOpened, GameEvent.InventoryClosed);

        Host.Devices.Execute("click InventoryButton");
        Assert.False(MAUInventoryManager.Instance.IsShowing);
        Engine.Run(30);
        Assert.Equal(new[] { GameEvent.ShowInventory, GameEvent.InventoryOpened }, sent);
        Assert.Equal(UIElementState.Visible, MAUInventoryManager.Instance.State);
        Assert.False(MAUWorld.Instance.LockInput);

        Host.Devices.Execute("tap 960 900");
        Engine.Run(15);
        Assert.Equal(GameEvent.InventoryClosed, sent.Last());
        Assert.Equal(UIElementState.Hidden, MAUInventoryManager.Instance.State);
    }

    [Fact]
    public void TakingAnItemShowsItInTheBarWhileItsHotspotShrinksAway()
    {
        NewGame("NotTaken", settings =>
        {
            MAUActionGetItem take = InterfaceRoom.Hotspot("Shelf", new Vector3(3f, 1f, 0f)).gameObject.AddComponent<MAUActionGetItem>();
            take.m_ModifyIncident = new List<string> { "A00_Key|Taken" };
            take.m_RemoveThisHotspotAfter = true;
        });
        MAUInventoryItem key = MAUInventoryManager.Instance.GetItem("Key");
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.TakingObject, GameEvent.InventoryOpened, GameEvent.InventoryClosed);

        // The shelf's script takes it: GETITEM(Shelf).
        MAUHotspotManager.Instance.OpenHotspot("Shelf");
        Assert.True(MAUWorld.Instance.CheckIncident("A00_Key", "Taken"));
        Assert.Equal(1, key.Position);
        Assert.False(key.GetCurrentStatus().HideInInventory);

        Engine.Run(30);
        Assert.Null(MAUHotspotManager.Instance.TryToFindHotspot("Shelf"));
        Assert.True(MAUWorld.Instance.CheckIncident("A01_ShelfHS", "Removed"));
        Assert.Contains(GameEvent.InventoryOpened, sent);
        Assert.Contains(GameEvent.TakingObject, sent);
        Engine.Run(90);
        Assert.Equal(GameEvent.InventoryClosed, sent.Last());
        Assert.False(MAUInventoryManager.Instance.TakingItem);
    }

    [Fact]
    public void TakingAnItemWhoseIncidentNoBlockDeclaresGivesItTheTakenStatus()
    {
        NewGame("NotTaken", settings =>
        {
            MAUActionGetItem take = InterfaceRoom.Hotspot("Shelf", new Vector3(3f, 1f, 0f)).gameObject.AddComponent<MAUActionGetItem>();
            take.m_ModifyIncident = new List<string> { "A00_Rope|Taken" };
        }, @"
  <item key=""Rope"" isinfoitem=""false"" numberofplayer=""1""><incidentkey>A00_Rope</incidentkey>
    <status key=""Taken"" hideininventory=""false""><iconimage>Rope.png</iconimage><gameviewport/><inventoryviewport/><cursor/></status>
  </item>");
        MAUInventoryItem rope = MAUInventoryManager.Instance.GetItem("Rope");
        Assert.Null(rope.GetCurrentStatus());

        // GETITEM(Shelf) registers the unknown A00_Rope as a new item incident in its one status.
        MAUHotspotManager.Instance.OpenHotspot("Shelf");
        Assert.NotNull(rope.GetCurrentStatus());
        Assert.False(rope.GetCurrentStatus().HideInInventory);
        Assert.Equal("Rope", rope.CurrentSprite.name);
        Assert.Equal(1, rope.Position);
    }

    [Fact]
    public void ItemTappedInACloseUpIsUsedOnItsFocusedSubHotspotUnlessItHasNoRowsThereOrWasUsedThere()
    {
        NewGame("Taken", settings => InterfaceRoom.CloseUp(InterfaceRoom.Door(new Vector3(6f, 0f, 0f))));
        MAUInventoryItem key = MAUInventoryManager.Instance.GetItem("Key");
        MAUInventoryItem note = MAUInventoryManager.Instance.GetItem("Note");

        // Arriving at the door opens its close-up, which focuses the handle; the handle shows the inventory.
        MAUHotspotManager.Instance.OpenHotspot("Door");
        Engine.Run(30);
        InterfaceRoom.Tap();
        Engine.Run(30);
        Assert.True(MAUHotspotManager.Instance.GetHotspot("Door_Handle").IsFocused);
        Assert.True(MAUInventoryManager.Instance.IsShowing);

        Host.Devices.Execute("click InventoryItem - Key");
        Engine.Run(30);
        Assert.Equal(new[] { "A01_Door_OnOpen_Enable_1", "A01_Door_Handle_Key_2" }, InterfaceRoom.Rows);
        Assert.Equal(new[] { "A01_Door", "A01_Door_Handle_Key_2" }, InterfaceRoom.A01.Calls);
        Assert.Equal(1, key.GetUsedTimesWithObject("Door_Handle"));
        InterfaceRoom.Tap();
        Engine.Run(30);

        // The note has no rows there; a key already used there ("<hotspot incident>_<item>") is refused.
        Host.Devices.Execute("click InventoryItem - Note");
        Engine.Run(30);
        MAUSL.RegisterIncident("A01_Door_HandleHS_Key", new[] { "Used" });
        Host.Devices.Execute("click InventoryItem - Key");
        Engine.Run(30);
        Assert.Equal(2, InterfaceRoom.Rows.Count);
        Assert.Equal(1, key.GetUsedTimesWithObject("Door_Handle"));
        Assert.Equal(0, note.GetUsedTimesWithObject("Door_Handle"));
    }

    [Fact]
    public void ItemWithNoActionOnTheMainSubHotspotPlaysItsOnOpenRowsAndOneWithNeitherIsForbiddenOnce()
    {
        NewGame("Taken", settings =>
        {
            MAUHotspot desk = InterfaceRoom.Hotspot("Desk", new Vector3(6f, 0f, 0f));
            InterfaceRoom.Hotspot("Desk", desk.transform.position, desk);
            InterfaceRoom.Hotspot("OnOpen", desk.transform.position, desk);
            InterfaceRoom.CloseUp(desk);
        });
        // The refusal's sound, as the sound controller's prefab holds it.
        AudioClip forbidden = MAUWorld.Instance.SoundController.ForbidenClip = Resources.Load<AudioClip>("Sound/Forbidden");
        // Arriving at the desk opens its close-up.
        MAUHotspotManager.Instance.OpenHotspot("Desk");
        Engine.Run(30);
        InterfaceRoom.Tap();
        Engine.Run(30);

        // Desk_Desk has no rows for the key, Desk_OnOpen has one; the note has rows on neither.
        Host.Devices.Execute("click InventoryItem - Key");
        Engine.Run(30);
        Assert.Equal(new[] { "A01_Desk_OnOpen_Key_1" }, InterfaceRoom.Rows);
        Assert.Empty(Forbidden(forbidden));
        InterfaceRoom.Tap();
        Engine.Run(30);
        Host.Devices.Execute("click InventoryItem - Note");
        Engine.Run(15);
        Assert.Single(Forbidden(forbidden));
    }

    [Fact]
    public void AnItemUsedOnAHotspotNeedingTwoWaitsBesideAQuestionMarkForTheOther()
    {
        NewGame("Taken", settings =>
        {
            MAUHotspot door = InterfaceRoom.Door(new Vector3(6f, 0f, 0f));
            door.transform.Find("Handle").gameObject.AddComponent<MAUNeedsItems>().m_ItemsName = new[] { "Key", "Wire" };
            InterfaceRoom.CloseUp(door);
        });
        List<string> exceptions = new List<string>();
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        MAUHotspotManager.Instance.OpenHotspot("Door");
        Engine.Run(30);
        InterfaceRoom.Tap();
        Engine.Run(30);

        // The key's row plays; once it is done, a question mark beside the key's window waits for the second item.
        Host.Devices.Execute("click InventoryItem - Key");
        Engine.Run(30);
        InterfaceRoom.Tap();
        Engine.Run(60);
        MAUUseWindowController window = MAUInventoryManager.Instance.UseWindowController;
        Assert.Equal(new[] { "ItemToUseWith_Key", "ItemToUseWith_QM" }, window.GetComponentsInChildren<MAUItemToUseWith>().Select(w => w.name));
        Assert.True(window.CurrentItemToUseWith.ShowingQuestionMark);
        Assert.Empty(exceptions);
    }

    [Theory]
    [InlineData("click Player2")]
    [InlineData("tap 1800 100")]
    public void TappingTheSecondCharacterButtonThenItOrBesideTheBarGivesPlayerTwoControlOnceTheChangeIsRead(string secondTap)
    {
        NewGame("Taken", settings => settings.m_PlayerTwo = InterfaceRoom.Player("Pauline", new Vector3(2f, 0f, 0f)));
        // The bar shows both players' buttons, as block B's script sets it once Pauline joins.
        MAUInventoryManager.Instance.SetButtonsMode(PlayerButtonsMode.Double);
        Host.Devices.Execute("click InventoryButton");
        Engine.Run(30);

        // On a touch screen the first tap on Pauline's button brings it forward; a second one on it, or one beside
        // the bar, changes character.
        MAUInventoryPlayers players = MAUInventoryManager.Instance.CurrentInventory.Players;
        Input.SetMousePosition(players.GetComponent<RectTransform>().anchoredPosition3D + players.playerButton[1].Center);
        Host.Devices.Execute("click Player2");
        Engine.Run(30);
        Host.Devices.Execute(secondTap);
        Engine.Run(30);
        Assert.Equal("CHANGE OF CHARACTER", MAUWorld.Instance.UIController.godDialogCanvas.text.text);
        Assert.Equal(1, MAUWorld.Instance.CurrentPlayerControl);
        InterfaceRoom.Tap();
        Assert.Equal(2, MAUWorld.Instance.CurrentPlayerControl);
        Assert.Same(MAUSceneSettings.Instance.PlayerTwo, MAUWorld.Instance.CurrentPlayer);
    }

    [Fact]
    public void TappingAnItemWithNoCloseUpOpenShowsItInTheItemViewerWithItsItemRows()
    {
        NewGame("Taken", null);
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.ViewportOpenAnimationEnds);

        Host.Devices.Execute("click InventoryItem - Key");
        Engine.Run(30);
        MAUInventoryItemViewer viewer = Object.FindObjectsOfType<MAUInventoryItemViewer>().Single();
        Assert.Same(viewer.Viewport, MAUViewportManager.Instance.CurrentViewport);
        Assert.True(MAUWorld.Instance.IsInventoryViewportOpen);
        Assert.Equal("Key", viewer.CurrentItem.name);
        // The host's blank 3D prefab: the key is shown as an item, not as a video.
        Assert.Equal(Viewport3DType.Items, viewer.Viewport.Type);
        Assert.False(viewer.CurrentItem.GetComponent<MAUItemViewportInfo>().IsVideo);
        Assert.True(viewer.CurrentItem.activeInHierarchy);
        Assert.Same(MAUInventoryManager.Instance.GetItem("Key"), MAUWorld.Instance.CurrentInventoryItem);
        Assert.Equal(new[] { "A00_Key_OnOpen_Enable_1" }, InterfaceRoom.Rows);
        Assert.Equal("AN OLD IRON KEY.", MAUWorld.Instance.UIController.godDialogCanvas.text.text);
    }

    [Fact]
    public void ShowItemRunsTheItemHooksOfTheBlockItemScreen()
    {
        NewGame("Taken", settings => GameObject.Find("Scene").AddComponent<A00>());

        // The script command SHOWITEM(Key).
        MAUSL.ShowItem("Key");
        Engine.Run(2);
        Assert.Equal(new[] { "A00_Key", "A00_Key_OnOpen", "A00_Key_OnOpen_Enable_1" }, A00.Calls);
    }

    private static AudioSource[] Forbidden(AudioClip clip)
    {
        return MAUWorld.Instance.SoundController.GetComponentsInChildren<AudioSource>().Where(s => s.clip == clip && s.isPlaying).ToArray();
    }

    /// <summary>
    /// The item scripts of block A (screen A00), on the scene's "Scene" object.
    /// </summary>
    private class A00 : MonoBehaviour
    {
        public static readonly List<string> Calls = new List<string>();

        private void Awake() => Calls.Clear();

        public void A00_Key() => Calls.Add("A00_Key");

        public void A00_Key_OnOpen() => Calls.Add("A00_Key_OnOpen");

        public void A00_Key_OnOpen_Enable_1() => Calls.Add("A00_Key_OnOpen_Enable_1");
    }

    /// <summary>
    /// A new game in A01_Cell whose scene settings reference the inventory XML (Items plus more); the block's
    /// incidents asset starts the items' incidents (the key's first status is keyStatus); the key's 3D model is
    /// registered as the game's Resources hold it.
    /// </summary>
    private static void NewGame(string keyStatus, System.Action<MAUSceneSettings> furnish, string moreItems = "")
    {
        TextAsset inventory = InterfaceRoom.Text(Items.Replace("{0}", moreItems));
        InterfaceRoom.NewGame(settings =>
        {
            settings.m_InventoryItems = inventory;
            furnish?.Invoke(settings);
        }, () =>
        {
            MAUScriptableIncidents block = new MAUScriptableIncidents();
            block.m_incidents.Add(ItemIncident("A00_Key", keyStatus, keyStatus == "Taken" ? "NotTaken" : "Taken"));
            block.m_incidents.Add(ItemIncident("A00_Note", "Taken"));
            Resources.RegisterAsset("Incidents/Incidents_A", block);
        });
    }

    private static MAUScriptableIncidents.MAUScriptableIncident ItemIncident(string key, params string[] statuses)
    {
        MAUScriptableIncidents.MAUScriptableIncident incident = new MAUScriptableIncidents.MAUScriptableIncident();
        incident.m_Key = key;
        incident.m_Type = MAUScriptableIncidents.MAUScriptableIncidentType.Item;
        incident.m_Status.AddRange(statuses);
        return incident;
    }
}
