using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The in-game interface: clicks, walking to hotspots and opening them, sub-hotspot actions,
/// conversations, players, the hotspot helper and scene changes, in a new game's first scene.
/// </summary>
public class InterfaceTests
{
    [Fact]
    public void MouseUpIsAClickAQuickSecondOneADoubleClickAndNothingWhileInputIsLocked()
    {
        InterfaceRoom.NewGame(null);
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.Click, GameEvent.DoubleClick);

        // A touch screen: a second tap 0.13 s after the first is a double click; a third 0.33 s later is dropped,
        // as touch clicks come at most every 0.5 s.
        InterfaceRoom.Tap();
        Engine.Run(2);
        InterfaceRoom.Tap();
        Engine.Run(8);
        InterfaceRoom.Tap();
        Assert.Equal(new[] { GameEvent.Click, GameEvent.DoubleClick }, sent);

        Engine.Run(30);
        MAUWorld.Instance.LockInput = true;
        InterfaceRoom.Tap();
        Assert.Equal(2, sent.Count);
        MAUWorld.Instance.LockInput = false;
        InterfaceRoom.Tap();
        Assert.Equal(GameEvent.Click, sent[2]);
    }

    [Fact]
    public void PlayerWalksToAClickedHotspotThenItsScriptHookAndOnOpenRowsRun()
    {
        InterfaceRoom.NewGame(settings => InterfaceRoom.Door(new Vector3(6f, 0f, 0f)));
        MAUPlayer player = MAUWorld.Instance.CurrentPlayer;
        MAUHotspot door = MAUHotspotManager.Instance.GetHotspot("Door");
        List<string> opened = InterfaceRoom.Opened();

        // What MAUCursor does with a click on a scene hotspot.
        player.GoToHotspot(door);
        Engine.Run(30);
        Assert.Empty(opened);
        Assert.InRange(player.transform.position.x, 2f, 5f);

        Engine.Run(60);
        Assert.Equal(5.9f, player.transform.position.x, 2);
        Assert.Equal(new[] { "Door", "Door_OnOpen" }, opened);
        Assert.Same(door, MAUHotspotManager.Instance.currentHotspot);
        Assert.True(MAUWorld.Instance.CheckIncident("A01_DoorLooked", "Looked"));
        Assert.Contains("A01_Door", InterfaceRoom.A01.Calls);
        Assert.Equal(new[] { "A01_Door_OnOpen_Enable_1" }, InterfaceRoom.Rows);
        Assert.True(MAUDialogManager.Instance.IsShowingDialog);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ZoneSavedIntoTheMainExpansionFileLoadsAndAClickOverItWalksToItsHotspotAndOpensIt(bool compress)
    {
        string build = SaveBunkZone(compress, out MAUHotZone editor);
        // The editor's preview is rebuilt from the file just saved.
        Engine.Run(2);
        Assert.Equal(120 * 120 - 1, editor.hotZoneData.Cast<byte>().Count(b => b == 255));

        MAUHotspot bunk = null;
        InterfaceRoom.NewGame(settings => (bunk = InterfaceRoom.Hotspot("Bunk", new Vector3(6f, 0f, 0f))).gameObject.AddComponent<MAUHotZone>(),
            () => ZipFile.CreateFromDirectory(build, Application.dataPath));
        // Exactly the painted pixels are set, and clickable (at their centres, as the cursor asks the zones): the box's
        // first, middle and last rows and columns, and none round it.
        byte[,] data = bunk.GetComponent<MAUHotZone>().hotZoneData;
        Assert.Equal(120 * 120, data.Length);
        Assert.Equal(0, data[0, 0]);
        Assert.Equal(120 * 120 - 1, data.Cast<byte>().Count(b => b == 255));
        foreach (int x in new[] { 899, 900, 901, 960, 1019, 1020 })
        {
            foreach (int y in new[] { 479, 480, 540, 599, 600 })
            {
                Input.SetMousePosition(new Vector3(x + 0.5f, y + 0.5f, 0f));
                Engine.Step();
                MAUHotspotManager.Instance.CurrentHotspotUnderCursor = null;
                MAUMessaging.Send(GameEvent.CheckHotspotUnderCursor);
                Assert.Equal(x >= 900 && x < 1020 && y >= 480 && y < 600 && (x, y) != (900, 480), MAUHotspotManager.Instance.CurrentHotspotUnderCursor == bunk);
            }
        }
        List<string> opened = InterfaceRoom.Opened();

        // A touch at the centre puts the pointer there; the host's click line presses and releases.
        Input.SetMousePosition(new Vector3(960f, 540f, 0f));
        TestGame.Play("click Bunk");
        Assert.True(Engine.RunUntil(() => opened.Count > 0, 90));
        Assert.Equal(new[] { "Bunk" }, opened);
        Assert.True(MAUWorld.Instance.CurrentPlayer.transform.position.x > 5f);
    }

    [Fact]
    public void AZoneWhoseFileIsMissingLeavesTheZoneALaterIncidentPicksToLoad()
    {
        // The bunk's zone while BunkMoved is No has no file; while Yes it is the one saved.
        string build = SaveBunkZone(true, out _);
        MAUHotZone zone = null;
        InterfaceRoom.NewGame(settings =>
        {
            zone = InterfaceRoom.Hotspot("Bunk", new Vector3(6f, 0f, 0f)).gameObject.AddComponent<MAUHotZone>();
            zone.conditionalZones = new[]
            {
                new ConditionalHotZone { incident = "BunkMoved|No", zone = MAUHotZone.ZoneNumber.ZONE_1 },
                new ConditionalHotZone { incident = "BunkMoved|Yes", zone = MAUHotZone.ZoneNumber.DEFAULT },
            };
        }, () => ZipFile.CreateFromDirectory(build, Application.dataPath));
        MAUSL.RegisterIncident("BunkMoved", new[] { "No", "Yes" });
        MAUSL.SetIncident("BunkMoved", "No");
        Engine.Run(2);
        Assert.Null(zone.hotZoneData);

        MAUSL.SetIncident("BunkMoved", "Yes");
        Engine.Run(2);
        Assert.Equal(120 * 120, zone.hotZoneData.Length);
    }

    /// <summary>
    /// The editor, A01_Cell open: the bunk's zone (a block round the screen's centre but its first pixel, so two runs
    /// when compressed, imported from a PNG) saved, plain or compressed, under streamingAssetsPath, there a plain
    /// folder that the build packs as the main expansion file's assets/. Returns that folder.
    /// </summary>
    private static string SaveBunkZone(bool compress, out MAUHotZone editor)
    {
        TestGame.Setup();
        string build = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "../Build"));
        Application.streamingAssetsPath = build + "/assets";
        SceneManager.RegisterScene("A01_Cell", () => { });
        SceneManager.LoadScene("A01_Cell");
        Engine.Step();
        editor = new GameObject("Bunk").AddComponent<MAUHotZone>();
        editor.compress = compress;
        Texture2D drawing = new Texture2D(1920, 1080, TextureFormat.RGBA32, false);
        for (int i = 1; i < 120 * 120; i++)
        {
            drawing.SetPixel(900 + i % 120, 480 + i / 120, Color.white);
        }
        File.WriteAllBytes(build + ".png", drawing.EncodeToPNG());
        editor.Show();
        Engine.Step();
        editor.ImportPNG(build + ".png");
        Engine.Step();
        editor.SaveHotZone();
        return build;
    }

    [Fact]
    public void DoubleClickDuringALongWalkTeleportsThePlayerNearTheHotspot()
    {
        InterfaceRoom.NewGame(settings => InterfaceRoom.Door(new Vector3(30f, 0f, 0f)));
        MAUPlayer player = MAUWorld.Instance.CurrentPlayer;
        Material body = player.GetComponentInChildren<SkinnedMeshRenderer>().materials[0];
        List<string> opened = InterfaceRoom.Opened();

        // The first tap walks the player (as the cursor does), the second one 0.1 s later is a double click.
        InterfaceRoom.Tap();
        player.GoToHotspot(MAUHotspotManager.Instance.GetHotspot("Door"));
        Engine.Run(2);
        InterfaceRoom.Tap();
        float lowestAlpha = 1f;
        for (int i = 0; i < 75 && opened.Count == 0; i++)
        {
            Engine.Step();
            lowestAlpha = Mathf.Min(lowestAlpha, body.color.a);
        }

        // Walking 30 m at 3.5 m/s takes over 8 s; the fade out, warp and fade in take under 2.5 s.
        Assert.Equal(new[] { "Door", "Door_OnOpen" }, opened);
        Assert.True(lowestAlpha < 0.1f);
        Assert.InRange(body.color.a, 0.99f, 1f);
    }

    [Fact]
    public void OpeningASubHotspotPlaysItsEnableRowsUntilAClickEndsThem()
    {
        InterfaceRoom.NewGame(settings => InterfaceRoom.Door(new Vector3(6f, 0f, 0f)));
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.DialogStarts, GameEvent.DialogEnds);
        List<string> opened = InterfaceRoom.Opened();

        // What the sub-hotspot's icon does when it is clicked in the door's close-up.
        MAUHotspotManager.Instance.OpenHotspot(MAUHotspotManager.Instance.GetHotspot("Door_Handle"));
        Assert.Equal(new[] { "Door_Handle" }, opened);
        Assert.Equal(new[] { "A01_Door_Handle_Enable_1" }, InterfaceRoom.Rows);

        // A narrator balloon waits for a click.
        Engine.Run(30);
        Assert.Equal("LOCKED.", MAUWorld.Instance.UIController.godDialogCanvas.text.text);
        Assert.True(MAUDialogManager.Instance.IsShowingDialog);
        InterfaceRoom.Tap();
        Assert.False(MAUDialogManager.Instance.IsShowingDialog);
        Assert.Equal(new[] { GameEvent.DialogStarts, GameEvent.DialogEnds }, sent);
    }

    [Fact]
    public void ActionsMatchWithoutCaseOrSpacesEitherOfAnOrAndOnlyAWholeAndUnlessDisabledByIncident()
    {
        InterfaceRoom.NewGame(settings => InterfaceRoom.Door(new Vector3(6f, 0f, 0f)));
        MAUHotspot handle = MAUHotspotManager.Instance.GetHotspot("Door_Handle");

        // Rows of Door/Handle: "Enable", "Key", "Kick | Push", "Key&Wire".
        Assert.True(handle.HasAction("enable"));
        Assert.True(handle.HasAction("PUSH"));
        Assert.True(handle.HasAction("Kick"));
        Assert.True(handle.HasAction("Key & Wire"));
        Assert.False(handle.HasAction("Wire"));
        Assert.False(handle.HasAction("Wire&Key"));
        Assert.False(handle.HasAction("Pull"));

        // A scene script disables an action: the incident "<IncidentKey>_<Action>" hides its rows until re-enabled.
        MAUSL.HotspotActionEnabled("Enable", "Door_Handle", false);
        Assert.True(MAUWorld.Instance.HasIncident("A01_Door_HandleHS_Enable"));
        Assert.False(handle.OnScriptAction("Enable"));
        Assert.True(handle.HasAction("Key"));
        MAUSL.HotspotActionEnabled("Enable", "Door_Handle", true);
        Assert.True(handle.OnScriptAction("Enable"));
        Assert.Equal(new[] { "A01_Door_Handle_Enable_1" }, InterfaceRoom.Rows);
    }

    [Fact]
    public void TalkLoadsTheConversationSceneBesideTheRoomAndStartsItOnceItsIncidentsHold()
    {
        MAUActionOpenConversation talk = null;
        InterfaceRoom.NewGame(settings =>
        {
            GameObject viewport = new GameObject("GuardViewport");
            talk = viewport.AddComponent<MAUActionOpenConversation>();
            talk.m_ConversationSceneName = "Conv_A01_Guard";
            talk.m_IncidentsToCheck = new[] { "A01_GuardAwake|Yes" };
            talk.screen = "A01";
            talk.hotspot = "Door";
            talk.subhotspot = "Handle";
            talk.action = "Enable";
            talk.phrases = new[] { 1 };
        }, () => SceneManager.RegisterScene("Conv_A01_Guard", () =>
        {
            // Its root is named after the scene; copies of world objects (MAU*) and cameras are removed on load.
            GameObject root = new GameObject("Conv_A01_Guard");
            root.AddComponent<MAUSetConversation>().m_ConversationID = "A01_Guard";
            new GameObject("MAUSoundController").transform.SetParent(root.transform);
            new GameObject("Camera").AddComponent<Camera>().transform.SetParent(root.transform);
            new GameObject("Guard").transform.SetParent(root.transform);
        }));
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.ConversationLoaded);

        // What the close-up's talk button does; the guard is asleep: the fallback rows play instead.
        talk.OnAction();
        Engine.Run(30);
        Assert.Equal(new[] { "A01_Door_Handle_Enable_1" }, InterfaceRoom.Rows);
        Assert.Null(GameObject.Find("Conv_A01_Guard"));
        InterfaceRoom.Tap();
        Assert.False(MAUDialogManager.Instance.IsWorking);

        MAUSL.RegisterIncident("A01_GuardAwake", new[] { "Yes" });
        talk.OnAction();
        Engine.Run(5);
        Assert.Equal(new[] { GameEvent.ConversationLoaded }, sent);
        Assert.Equal("A01_Cell", SceneManager.GetActiveScene().name);
        Assert.Equal("A01_Cell", MAUWorld.Instance.CurrentLoadedScene);
        Transform conversation = GameObject.Find("Conv_A01_Guard").transform;
        Assert.Equal(new[] { "Guard" }, Children(conversation));
        Assert.Equal("Conv_A01_Guard", MAUDialogManager.Instance.CurrentConversationName);
        Assert.True(MAUDialogManager.Instance.IsShowingConversation);
        Assert.Equal(new[] { "A01_Door_Handle_Enable_1", "Conv_A01_Guard_OnOpen_Enable_1" }, InterfaceRoom.Rows);
    }

    [Fact]
    public void ChangingPlayerControlHandsTheSceneToTheOtherPlayerButOnlyForPlayerOneOrTwo()
    {
        MAUPlayer pauline = null;
        InterfaceRoom.NewGame(settings => pauline = settings.m_PlayerTwo = InterfaceRoom.Player("Pauline", new Vector3(2f, 0f, 0f)));
        MAUPlayer john = MAUSceneSettings.Instance.PlayerOne;
        List<object> changes = new List<object>();
        MAUMessaging.AddListener(GameEvent.ChangePlayer, (e, p) => { changes.Add(p[0]); return false; });
        Assert.Same(john, MAUWorld.Instance.CurrentPlayer);

        // What a player button does once its swap animation ends.
        MAUWorld.Instance.ChangePlayerControl(2);
        Assert.Equal(new object[] { 2 }, changes);
        Assert.Equal(2, MAUWorld.Instance.CurrentPlayerControl);
        Assert.Equal(2, MAUSceneSettings.Instance.CurrentPlayerNumber);
        Assert.Same(pauline, MAUWorld.Instance.CurrentPlayer);
        Assert.False(MAUInventoryManager.Instance.Lock);

        MAUWorld.Instance.ChangePlayerControl(3);
        MAUWorld.Instance.ChangePlayerControl(0);
        Assert.Single(changes);
        Assert.Same(pauline, MAUWorld.Instance.CurrentPlayer);

        MAUWorld.Instance.ChangePlayerControl(1);
        Assert.Same(john, MAUWorld.Instance.CurrentPlayer);
    }

    [Fact]
    public void HelperButtonMarksEachShownMainHotspotOnceAndRevealsTheMarksOneASecond()
    {
        InterfaceRoom.NewGame(settings =>
        {
            InterfaceRoom.Door(new Vector3(6f, 0f, 0f));
            InterfaceRoom.Hotspot("Bunk", new Vector3(-4f, 0f, 2f));
            InterfaceRoom.Hotspot("Shelf", new Vector3(3f, 1f, 3f));
            InterfaceRoom.Hotspot("Crack", new Vector3(0f, 0f, 5f)).m_HiddenOnUI = true;
        });
        MAUSL.DisableHotspot("Shelf");
        MAUHotspotHelperManager helper = MAUWorld.Instance.UIController.HelperManager;

        // Twice: the button clears the earlier marks first.
        MAUWorld.Instance.UIController.OnHotspotHelperButton();
        MAUWorld.Instance.UIController.OnHotspotHelperButton();
        Engine.Step();
        MAUHotspotHelper[] marks = helper.GetComponentsInChildren<MAUHotspotHelper>();
        Assert.Equal(new[] { "Bunk", "Door" }, marks.Select(m => m.name).OrderBy(n => n).ToArray());
        Assert.Single(marks, m => m.GetComponent<Animator>().GetBool("Visible"));
        Engine.Run(30);
        Assert.All(marks, m => Assert.True(m.GetComponent<Animator>().GetBool("Visible")));
    }

    [Fact]
    public void ExitWalksOutToTheNextSceneWhichStartsAtItsEntryPointWithItsBlockIncidentsAndOnOpenRows()
    {
        MAUScriptableIncidents paris = new MAUScriptableIncidents();
        paris.m_incidents.Add(new MAUScriptableIncidents.MAUScriptableIncident { m_Key = "B01_Lamp", m_Status = { "Off", "On" } });
        MAUHotspot exit = null;
        InterfaceRoom.NewGame(settings =>
        {
            exit = InterfaceRoom.Hotspot("Exit", new Vector3(-4f, 0f, 0f));
            exit.gameObject.AddComponent<MAUActionOpenScene>().m_OpenScene = "B01_Paris|2";
        }, () =>
        {
            Resources.RegisterAsset("Incidents/Incidents_B", paris);
            SceneManager.RegisterScene("B01_Paris", () =>
            {
                new GameObject("Scene");
                InterfaceRoom.Furnish(2, new Vector3(10f, 0f, 5f), "WalkIn");
                InterfaceRoom.Hotspot("OnOpen", Vector3.zero, InterfaceRoom.Hotspot("OnOpen", Vector3.zero));
            });
        });
        List<string> opened = InterfaceRoom.Opened();
        List<GameEvent> sent = InterfaceRoom.Record(GameEvent.LevelFullyLoaded);

        MAUWorld.Instance.CurrentPlayer.GoToHotspot(exit);
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance.CurrentLoadedScene == "B01_Paris", 10 * 30));
        Assert.Equal("Exit", opened[0]);
        Assert.Equal('B', MAUWorld.Instance.CurrentLoadedBlock);
        Assert.Equal('A', MAUWorld.Instance.PreviousLoadedBlock);
        Assert.Equal(new Vector3(10f, 0f, 5f), MAUWorld.Instance.CurrentPlayer.transform.position);
        Assert.True(MAUWorld.Instance.CheckIncident("B01_Lamp", "Off"));
        Assert.Equal(new[] { GameEvent.LevelFullyLoaded }, sent);
        Assert.Equal(new[] { "Exit", "OnOpen", "OnOpen_OnOpen" }, opened);
        Assert.Equal(new[] { "B01_OnOpen_OnOpen_Enable_1" }, InterfaceRoom.Rows);

        // The exit locked the input; the entry animation gives it back.
        Engine.Run(2);
        Assert.False(MAUWorld.Instance.LockInput);
    }

    [Fact]
    public void AfterPlayerTwosEntryAnimationPlayerTwoWalksOnWhilePlayerOneInControlStays()
    {
        EnterParis("B01_Paris|2|3", () =>
        {
            InterfaceRoom.Furnish(2, new Vector3(10f, 0f, 5f)).m_PlayerTwo = InterfaceRoom.Player("Pauline", Vector3.zero);
            MAUSceneEntryPoint point = InterfaceRoom.EntryPoint(3, new Vector3(8f, 0f, 5f), "WalkIn");
            point.m_walkToPointAfterAnim = new GameObject("Bench").transform;
            point.m_walkToPointAfterAnim.position = new Vector3(4f, 0f, 5f);
        });

        // Player one keeps control and stays at the entry point; Pauline walks from hers to the bench.
        Engine.Run(90);
        Assert.Equal(new Vector3(10f, 0f, 5f), MAUSceneSettings.Instance.PlayerOne.transform.position);
        Assert.Equal(4f, MAUSceneSettings.Instance.PlayerTwo.transform.position.x, 0.2f);
    }

    [Fact]
    public void PlayerOnesEntryLeavesTheInputLockedWhenOnlyPlayerTwosFlagGivesControl()
    {
        EnterParis("B01_Paris|2", () =>
        {
            InterfaceRoom.Furnish(2, Vector3.zero, "WalkIn");
            GameObject.Find("EntryPoint_2").GetComponent<MAUSceneEntryPoint>().m_onEndGiveControlP1 = false;
        });

        // The exit locked the input; player one's entry animation ends without giving it back.
        Engine.Run(30);
        Assert.True(MAUWorld.Instance.LockInput);
    }

    /// <summary>
    /// From A01_Cell, the player walks out through an exit to B01_Paris (built by furnish) at the entry points given;
    /// runs until it is the loaded scene.
    /// </summary>
    private static void EnterParis(string sceneAndEntries, Action furnish)
    {
        MAUHotspot exit = null;
        InterfaceRoom.NewGame(settings =>
        {
            exit = InterfaceRoom.Hotspot("Exit", new Vector3(-4f, 0f, 0f));
            exit.gameObject.AddComponent<MAUActionOpenScene>().m_OpenScene = sceneAndEntries;
        }, () => SceneManager.RegisterScene("B01_Paris", () =>
        {
            new GameObject("Scene");
            furnish();
        }));
        MAUWorld.Instance.CurrentPlayer.GoToHotspot(exit);
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance.CurrentLoadedScene == "B01_Paris", 10 * 30));
    }

    private static string[] Children(Transform parent)
    {
        return Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name).ToArray();
    }
}

/// <summary>
/// A new game whose first scene, A01_Cell, is built the way a game scene holds what the interface looks up: the
/// "Scene" object with the screen's hooks (A01), the main camera, the scene settings with a walking player (an
/// agent and a skinned body) and the entry point the new game asks for; the test adds its hotspots. Script rows
/// are those of screen A01 in Resources/GameScripts/Script.xml.
/// </summary>
internal static class InterfaceRoom
{
    /// <summary>
    /// The screen's internal scripts (ExecuteInternalScript looks the component up by the screen code).
    /// </summary>
    public class A01 : MonoBehaviour
    {
        public static readonly List<string> Calls = new List<string>();

        public void A01_Door() => Calls.Add("A01_Door");

        public void A01_Door_Handle_Key_2() => Calls.Add("A01_Door_Handle_Key_2");
    }

    /// <summary>
    /// Keys of the dialog rows played since the scene was ready.
    /// </summary>
    public static readonly List<string> Rows = new List<string>();

    /// <summary>
    /// Boots in a new persistent folder (setup then registers other scenes and assets), starts a new game on the
    /// profile screen and runs until A01_Cell, built with the player and what furnish adds, is fully loaded and takes
    /// input.
    /// </summary>
    public static void NewGame(Action<MAUSceneSettings> furnish, Action setup = null)
    {
        TestGame.Setup();
        setup?.Invoke();
        SceneManager.RegisterScene("A01_Cell", () =>
        {
            new GameObject("Scene").AddComponent<A01>();
            MAUSceneSettings settings = Furnish(1, Vector3.zero);
            furnish?.Invoke(settings);
        });
        bool loaded = false;
        MAUMessaging.AddListener(GameEvent.LevelFullyLoaded, (e, p) =>
        {
            loaded |= SceneManager.GetActiveScene().name == "A01_Cell";
            return false;
        });
        Assert.True(Host.Boot.RunToProfileScreen());
        TestGame.StartNewGame();
        Assert.True(Engine.RunUntil(() => loaded && MAUWorld.Instance.InputSemaphoreIsGreen, 30));
        Engine.Run(2);
        A01.Calls.Clear();
        Rows.Clear();
        MAUMessaging.AddListener(GameEvent.PlayDialogRow, (e, p) =>
        {
            Rows.Add(((MAUScriptRow)p[0]).Key);
            return false;
        });
    }

    /// <summary>
    /// What every game scene holds besides its "Scene" object: the main camera, the scene settings with player one,
    /// and an entry point.
    /// </summary>
    public static MAUSceneSettings Furnish(int entry, Vector3 entryPosition, string entryAnimation = "")
    {
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        MAUSceneSettings settings = new GameObject("SceneSettings").AddComponent<MAUSceneSettings>();
        settings.gameObject.tag = "SceneSettings";
        settings.m_PlayerOne = Player("John", Vector3.zero);
        EntryPoint(entry, entryPosition, entryAnimation);
        return settings;
    }

    public static MAUSceneEntryPoint EntryPoint(int entry, Vector3 entryPosition, string entryAnimation)
    {
        GameObject entryPoint = new GameObject("EntryPoint_" + entry);
        entryPoint.transform.position = entryPosition;
        MAUSceneEntryPoint point = entryPoint.AddComponent<MAUSceneEntryPoint>();
        point.m_EntryID = entry;
        point.m_InitialPlayerAnimState = entryAnimation;
        return point;
    }

    public static MAUPlayer Player(string name, Vector3 position)
    {
        GameObject player = new GameObject(name);
        player.transform.position = position;
        player.AddComponent<Animator>();
        player.AddComponent<NavMeshAgent>();
        new GameObject("Body").AddComponent<SkinnedMeshRenderer>().transform.SetParent(player.transform);
        return player.AddComponent<MAUPlayer>();
    }

    /// <summary>
    /// A hotspot with its collider; a sub-hotspot (parent given) is a child of its parent.
    /// </summary>
    public static MAUHotspot Hotspot(string name, Vector3 position, MAUHotspot parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.transform.position = position;
        go.AddComponent<BoxCollider>();
        MAUHotspot hotspot = go.AddComponent<MAUHotspot>();
        hotspot.m_ParentHotspot = parent;
        return hotspot;
    }

    /// <summary>
    /// The door of screen A01 with its OnOpen and Handle sub-hotspots.
    /// </summary>
    public static MAUHotspot Door(Vector3 position)
    {
        MAUHotspot door = Hotspot("Door", position);
        Hotspot("OnOpen", position, door);
        Hotspot("Handle", position + Vector3.up, door);
        return door;
    }

    /// <summary>
    /// The hotspot's close-up: a still viewport (no drag hint) with its own camera holding the hotspot's
    /// sub-hotspots, opened by the hotspot's MAUActionOpenViewport.
    /// </summary>
    public static MAUViewport3D CloseUp(MAUHotspot hotspot)
    {
        MAUViewport3D viewport = new GameObject(hotspot.name + "Viewport").AddComponent<MAUViewport3D>();
        viewport.Type = Viewport3DType.Blank;
        viewport.m_Camera = new GameObject("Camera").AddComponent<Camera>();
        viewport.m_Camera.transform.SetParent(viewport.transform);
        foreach (MAUHotspot sub in hotspot.GetComponentsInChildren<MAUHotspot>())
        {
            if (sub != hotspot)
            {
                sub.transform.SetParent(viewport.transform);
            }
        }
        hotspot.gameObject.AddComponent<MAUActionOpenViewport>().m_Viewport = viewport.gameObject;
        return viewport;
    }

    /// <summary>
    /// A tap anywhere on the screen: the pointer goes down, then up one frame later.
    /// </summary>
    public static void Tap()
    {
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    public static List<GameEvent> Record(params GameEvent[] events)
    {
        List<GameEvent> sent = new List<GameEvent>();
        foreach (GameEvent gameEvent in events)
        {
            MAUMessaging.AddListener(gameEvent, (e, p) => { sent.Add(e); return false; }, MAUMessaging.Priority.Highest);
        }
        return sent;
    }

    /// <summary>
    /// Names of the hotspots opened from now on (HotspotOnOpen).
    /// </summary>
    public static List<string> Opened()
    {
        List<string> opened = new List<string>();
        MAUMessaging.AddListener(GameEvent.HotspotOnOpen, (e, p) => { opened.Add(((MAUHotspot)p[0]).name); return false; });
        return opened;
    }

    /// <summary>
    /// A text asset as a scene references one (the engine stand-in makes them only from Resources files).
    /// </summary>
    public static TextAsset Text(string text)
    {
        return (TextAsset)Activator.CreateInstance(typeof(TextAsset), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { Encoding.UTF8.GetBytes(text) }, null);
    }
}
