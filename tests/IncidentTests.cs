/*
 * Tests the game's incident store on the booted game: incidents are registered, set and checked
 * through MAUSL, MAUUtils.CheckIncident and MAUAchievementsManager, with changes watched through
 * MAUMessaging. The save tests reboot with the persistent folder that the first boot returned,
 * then read slot 1 back from disk. Achievements are checked against the current incident states,
 * and play time against the MINUTE_COUNTER incident.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IncidentTests
{
    [Fact]
    public void IncidentsAreRegisteredOnceSetAndCheckedByKeyAndStatus()
    {
        TestGame.BootToProfileScreen();
        List<string> changes = new List<string>();
        // Records the key of the changed incident, passed as the event's first parameter, so the
        // test can count change events.
        MAUMessaging.AddListener(GameEvent.IncidentChanged, (e, p) => { changes.Add(((MAUIIncident)p[0]).IncidentKey); return false; });

        MAUSL.RegisterIncident("A01_Door", new[] { "Closed", "Open" });
        // A second registration of an existing key keeps the first one, so the state stays
        // "Closed", not "Broken".
        MAUSL.RegisterIncident("A01_Door", new[] { "Broken" });
        Assert.Equal("Closed", MAUSL.GetCurrentIncidentState("A01_Door"));

        MAUSL.SetIncident("A01_Door", "Open");
        Assert.Equal(new[] { "A01_Door" }, changes);
        // CheckIncident takes "key|status". The status match is case-sensitive, and a bare key or
        // an unknown key fails.
        Assert.True(MAUUtils.CheckIncident("A01_Door|Open"));
        Assert.False(MAUUtils.CheckIncident("A01_Door|open"));
        Assert.False(MAUUtils.CheckIncident("A01_Door"));
        Assert.False(MAUUtils.CheckIncident("A01_Window|Open"));

        // Setting a missing incident creates it only when asked to.
        MAUSL.SetIncident("A01_Window", "Open");
        // Without the third argument the call registers nothing.
        Assert.False(MAUSL.HasIncident("A01_Window"));
        MAUSL.SetIncident("A01_Window", "Open", true);
        Assert.True(MAUUtils.CheckIncident("A01_Window|Open"));
    }

    [Fact]
    public void AutosaveOnEnteringABlockKeepsClonesOfTheOtherBlocksIncidents()
    {
        string folder = TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        TestGame.OpenScene("B01_Street|0");
        // Script commands act like the MAUSL calls. A02_Lamp belongs to block A, the block entered
        // next.
        MAUScriptEngine.Instance.ExecuteScript("REGISTERINCIDENT(B01_Gate, Closed)\nSETINCIDENT(B01_Gate, Open)\nREGISTERINCIDENT(A02_Lamp, Off)");
        // Adds 2 to the integer incident, which the save later reads back as Value 2.
        MAUAchievementsManager.IncrementIncident("MINUTE_COUNTER", 2);

        TestGame.OpenScene("A02_Corridor|0");
        TestGame.WaitForSlotFile();
        // This change comes after the autosave was written, and the saved copy must still read
        // "Open".
        MAUSL.SetIncident("B01_Gate", "Broken");
        AssertSavedIncidents(MAUSavedGamesManager.Instance.currentSlot.autoSaveGame);

        // Reboots on the same folder, so the slot is read back from disk.
        TestGame.BootToProfileScreen(folder);
        AssertSavedIncidents(MAUSavedGamesManager.Instance.GetSlot(1).autoSaveGame);
    }

    // An init-block save keeps the incidents outside the block entered: their state when saved, not later changes.
    private static void AssertSavedIncidents(MAUSaveGame save)
    {
        // ToDictionary throws on a repeated key, so this also requires each incident to be saved
        // once.
        Dictionary<string, MAUIncidentObject> saved = save.Incidents.ToDictionary(incident => incident.IncidentKey);
        Assert.Equal("Open", saved["B01_Gate"].CurrentStatus);
        Assert.Equal(2, ((MAUIncidentInteger)saved["MINUTE_COUNTER"]).Value);
        // A02_Lamp is in the block being entered, so the init-block save leaves it out.
        Assert.DoesNotContain("A02_Lamp", saved.Keys);
    }

    [Fact]
    public void LoadingTheAutosaveRestoresItsIncidents()
    {
        string folder = TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        TestGame.OpenScene("B01_Street|0");
        MAUSL.RegisterIncident("B01_Gate", new[] { "Open" });
        TestGame.OpenScene("A02_Corridor|0");
        TestGame.WaitForSlotFile();

        TestGame.BootToProfileScreen(folder);
        // Clicking Slot1 twice from the profile screen loads the autosave, which reopens
        // A02_Corridor.
        TestGame.Play("click Slot1", "click Slot1");
        TestGame.RunUntilSceneOpened("A02_Corridor");
        Assert.True(MAUUtils.CheckIncident("B01_Gate|Open"));
    }

    [Fact]
    public void SkippingTheIntroCountsTheSkipAndUnlocksItsAchievement()
    {
        TestGame.Setup();
        bool playing = false;
        MAUMessaging.AddListener(GameEvent.VideoStateChange, (e, p) => { playing = ((MAUViewportVideo)p[0]).VideoState == VideoState.Playing; return false; });
        SceneManager.LoadScene("KickStart");
        // 30 * 30 frames is 30 s at the engine's 30 frames a second.
        Assert.True(Engine.RunUntil(() => playing, 30 * 30));
        Assert.False(MAUSavedGamesManager.Instance.config.GetAchievementIsUnlocked("Achievement1"));

        // On the profile screen's intro any key skips the video.
        TestGame.Play("key Escape");
        // The key stops the video at once, so the next VideoStateChange reports a state other than
        // Playing.
        Assert.False(playing);
        Assert.True(Engine.RunUntil(Boot.ProfileScreenShown, 30 * 30));
        // One skip sets the counter to 1, and Achievement1 is then unlocked.
        Assert.True(MAUUtils.CheckIncident("SKIP_VIDEO_COUNTER|1"));
        Assert.True(MAUSavedGamesManager.Instance.config.GetAchievementIsUnlocked("Achievement1"));
    }

    [Fact]
    public void AnAchievementIsReadyOnlyWhenEveryTargetHolds()
    {
        TestGame.BootToProfileScreen();
        // Built here with two targets: incident X must be "Done" and integer incident V must be at
        // least 1.
        MAUAchievement achievement = new MAUAchievement { m_id = "Door", m_targets = new[]
        {
            new MAUAchievement.Target { m_incidentType = true, m_incident = ETypeIncident.UNDEFINED, m_name = "X", m_string = "Done" },
            new MAUAchievement.Target { m_incidentType = true, m_incident = ETypeIncident.INTEGER, m_name = "V", m_value = 1, m_type = MAUAchievement.Target.TargetType.EqualOrMore },
        } };
        MAUSL.RegisterIncident("X", new[] { "Open", "Done" });
        MAUAchievementsManager.IncrementIncident("V", 0);

        MAUSL.SetIncident("X", "Done");
        // Trace: X Done with V at 0 is not ready, V at 1 is ready, then X Open is not ready again.
        // isReadyToUnlock follows the current states each time it is read.
        Assert.False(achievement.isReadyToUnlock);
        MAUAchievementsManager.IncrementIncident("V");
        Assert.True(achievement.isReadyToUnlock);
        MAUSL.SetIncident("X", "Open");
        Assert.False(achievement.isReadyToUnlock);
    }

    [Fact]
    public void ASaveKeepsOnlyTheAchievementVariablesOfTheDatabase()
    {
        string folder = TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        // The database lists the variables a save keeps. The runtime list also holds OLD_VAR,
        // which is not listed.
        MAUAchievementsManager.database.m_variablesList.AddRange(new[]
        {
            new MAUAchievementVariable { m_id = "MINUTE_COUNTER" }, new MAUAchievementVariable { m_id = "SKIP_VIDEO_COUNTER" },
        });
        MAUAchievementsManager.variables.AddRange(new[]
        {
            new MAUAchievementVariable { m_id = "MINUTE_COUNTER", Value = 5 }, new MAUAchievementVariable { m_id = "OLD_VAR", Value = 7 },
        });

        TestGame.OpenScene("B01_Street|0");
        TestGame.WaitForSlotFile();
        TestGame.BootToProfileScreen(folder);
        List<MAUAchievementVariable> saved = MAUSavedGamesManager.Instance.GetSlot(1).m_achievementsVariablesList;
        // Saved in database order. SKIP_VIDEO_COUNTER is saved though it was never set, and
        // OLD_VAR is dropped.
        Assert.Equal(new[] { "MINUTE_COUNTER", "SKIP_VIDEO_COUNTER" }, saved.Select(variable => variable.m_id));
        Assert.Equal(5, saved[0].Value);
    }

    [Fact]
    public void PlayTimeCountsMinutesInTheGameOnly()
    {
        TestGame.BootToProfileScreen();
        // 61 s on the profile screen adds nothing, so the counter is not even registered.
        TestGame.Play("wait 61");
        Assert.False(MAUSL.HasIncident("MINUTE_COUNTER"));

        TestGame.StartNewGame();
        TestGame.Play("wait 61");
        // Each full minute in a game adds one: 61 s gives 1, and 60 s more gives 2.
        Assert.True(MAUUtils.CheckIncident("MINUTE_COUNTER|1"));
        TestGame.Play("wait 60");
        Assert.True(MAUUtils.CheckIncident("MINUTE_COUNTER|2"));
    }
}
