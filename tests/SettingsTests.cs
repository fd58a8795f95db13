/*
 * Each test first points the host at a new temporary persistent-data folder. It then boots the
 * game, or builds a single component, after setting the statics the host exposes, such as
 * Application.systemLanguage, Screen size and SystemInfo. The checks look at the game's state, at
 * the events sent through MAUMessaging, or at log text collected by RecordLog. Frames turns
 * seconds into the frame counts that Engine.Run and Engine.RunUntil take, and BackToKickStartFrom
 * returns to the profile screen through the pause menu and checks which sound banks remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Settings jobs on the booted game: achievements through Google Play on Android, language, resolution and
/// aspect, the quality preset, and the sound bank of each block.
/// </summary>
public class SettingsTests
{
    /// <summary>
    /// A new GUID in the folder name keeps one test's saves and config from being read by another.
    /// </summary>
    private static void Setup()
    {
        Host.Boot.Setup(Path.Combine(Path.GetTempPath(), "mau-settings-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// The handler adds each message text to the returned list, which the tests search for exact
    /// messages.
    /// </summary>
    private static List<string> RecordLog()
    {
        List<string> log = new List<string>();
        Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
        return log;
    }

    /// <summary>
    /// Seconds divided by the engine's fixed step, with the fraction dropped. With a step of 0.02
    /// s, Frames(1.5f) gives 75.
    /// </summary>
    private static int Frames(float seconds)
    {
        return (int)(seconds / Engine.FixedStep);
    }

    [Fact]
    public void SkippingTheIntroUnlocksAnAchievementThatGooglePlayRefuses()
    {
        Setup();
        List<string> log = RecordLog();
        // KickStart is loaded directly, without a boot run. The wait lasts until the current
        // viewport is a video that is actually playing, so the key press lands on the intro.
        SceneManager.LoadScene("KickStart");
        Assert.True(Engine.RunUntil(() => MAUViewportManager.isLoaded && MAUViewportManager.Instance.CurrentViewport is MAUViewportVideo video
            && video.VideoState == VideoState.Playing, Frames(30f)));

        // Any key skips the intro on KickStart, which counts SKIP_VIDEO_COUNTER (Achievement1: 1 or more).
        Host.Devices.Execute("key Space");
        Assert.True(Engine.RunUntil(Host.Boot.ProfileScreenShown, Frames(30f)));

        // The Android subclass is the achievements component on the world.
        Assert.IsType<MAUAchievementsManager_Android>(MAUWorld.Instance.GetComponent<MAUAchievementsManager>());
        // The Google Play sign-in fails in the host, yet the local config still marks Achievement1
        // as unlocked. The platform unlock is then tried and reports failure.
        Assert.Contains("[MAUAchievementManager_Android] GameCenter authentication Success: False", log);
        Assert.True(MAUSavedGamesManager.Instance.config.GetAchievementIsUnlocked("Achievement1"));
        Assert.Contains("[PlayGamesPlatform] not signed in: unlock of 'YOUR_ACHIEVEMENT_ID_1' fails", log);
        Assert.Contains("[MAUAchievementManager_Android] Achievement Unlocked :: Success = False", log);
    }

    [Fact]
    public void SystemLanguageChoosesTheTextsAndChangeLanguageSwitchesThem()
    {
        Setup();
        // The system language is set before the boot, so the language manager reads it when the
        // boot creates it. Polish gives the text language "po" while the voice stays "en", and the
        // profile slot shows the Polish text.
        Application.systemLanguage = SystemLanguage.Polish;
        Assert.True(Host.Boot.RunToProfileScreen());
        MAULanguageManager language = MAUWorld.Instance.LanguageManager;
        Assert.Equal("po", language.CurrentLanguage);
        Assert.Equal("en", language.currentAudioLanguage);
        Assert.Equal(new[] { "NOWA GRA" }, Host.Boot.ProfileSlots());

        // As the language window does on a subtitles button.
        List<object> changed = new List<object>();
        MAUMessaging.AddListener(GameEvent.ChangeLanguage, (e, p) => { changed.Add(p[0]); return false; });
        language.CurrentLanguage = "fr";
        Assert.Equal(new object[] { "fr" }, changed);
        // The exit button opens the info dialog, and its yes and no buttons already show French
        // text.
        Host.Devices.Execute("click ButtonExitGame");
        Engine.Run(10);
        Assert.Equal("OUI", MAUWorld.Instance.UIController.infoDialogCanvas.yesTextButtons[0].Text);
        Assert.Equal("NON", MAUWorld.Instance.UIController.infoDialogCanvas.noTextButtons[0].Text);

        // Upper case; a key without text in the language, or an unknown key, gives the key itself.
        MAUScript script = MAUWorld.Instance.Script;
        // The current language is now fr. A key without text in it comes back upper-cased, while
        // the explicit "es" argument reads Spanish whatever the current language is.
        Assert.Equal("X99_SAVEGAME_1", script.GetGeneralStringText("X99_Savegame_1"));
        Assert.Equal("LA CELDA", script.GetGeneralStringText("A01_Savegame_1", "es"));
        Assert.Equal("NOSUCHKEY", script.GetGeneralStringText("NoSuchKey"));
    }

    /// <summary>
    /// German has its own text but English voices, French has both, and Japanese has neither, so
    /// both fall back to "en".
    /// </summary>
    [Theory]
    [InlineData(SystemLanguage.German, "de", "en")]
    [InlineData(SystemLanguage.French, "fr", "fr")]
    [InlineData(SystemLanguage.Japanese, "en", "en")]
    public void SystemLanguageMapsToATextAndAVoiceLanguage(SystemLanguage system, string text, string voice)
    {
        Setup();
        Application.systemLanguage = system;
        // A bare component added to a new GameObject picks the languages from
        // Application.systemLanguage, with no boot.
        MAULanguageManager language = new GameObject("LanguageManager").AddComponent<MAULanguageManager>();
        Assert.Equal(text, language.CurrentLanguage);
        Assert.Equal(voice, language.currentAudioLanguage);
    }

    [Fact]
    public void AScreenSizeChangeRelaysTheGameAreaAndTheUiFor4By3()
    {
        Setup();
        Assert.True(Host.Boot.RunToProfileScreen());
        List<object[]> changes = new List<object[]>();
        // Each event's parameter array is kept; index 2 holds the aspect ratio.
        MAUMessaging.AddListener(GameEvent.ResolutionChange, (e, p) => { changes.Add(p); return false; });
        MAUUIController ui = MAUWorld.Instance.UIController;

        // At 1024x768 the 16:9 game area is 1024x576 with y at 115.2, which leaves 115.2 px below
        // and 76.8 px above. BottomSpace and TopSpace are these gaps times 1.875 (1920/1024): 216
        // and 144. At 1920x1200 the scale is 1, and the 120 px left over splits 60 and 60.
        Screen.width = 1024;
        Screen.height = 768;
        Engine.Run(Frames(0.5f));
        // Half a second is enough for the change to be picked up, and it is sent only once.
        Assert.Single(changes);
        Assert.Equal(AspectRatio._4_3, changes[0][2]);
        Assert.Equal(115.2f, MAUResolutionManager.GameScreenRect.y, 3);
        Assert.Equal(576f, MAUResolutionManager.GameScreenRect.height, 3);
        Assert.Equal(216f, MAUResolutionManager.BottomSpace);
        Assert.Equal(144f, MAUResolutionManager.TopSpace);
        // 4:3 switches the UI to its 4:3 behaviour and hides the inventory button. The main camera
        // draws only inside the game area.
        Assert.Equal(UIBehaviour.Mouse_Touch_4_3, ui.CurrentUIBehaviour);
        Assert.False(ui.m_InventoryButton.activeSelf);
        Assert.Equal(MAUResolutionManager.GameScreenRect, Camera.main.pixelRect);

        // 16:10 is no special case: the 16:9 area is centred with equal strips.
        Screen.width = 1920;
        Screen.height = 1200;
        // A single step is enough here for the second change to be sent.
        Engine.Step();
        Assert.Equal(2, changes.Count);
        Assert.Equal(AspectRatio.Other, changes[1][2]);
        Assert.Equal(60f, MAUResolutionManager.BottomSpace, 3);
        Assert.Equal(60f, MAUResolutionManager.TopSpace, 3);
        Assert.Equal(UIBehaviour.Touch_Non_4_3, ui.CurrentUIBehaviour);
        Assert.True(ui.m_InventoryButton.activeSelf);
    }

    [Fact]
    public void OnAndroidTheDetectedQualityLevelIsAppliedAt30Fps()
    {
        Setup();
        // SystemInfo is set before the boot, so the quality detection during the boot reads these
        // values.
        SystemInfo.graphicsShaderLevel = 70;
        SystemInfo.processorCount = 8;
        SystemInfo.graphicsMemorySize = 2048;
        SystemInfo.systemMemorySize = 8192;
        Assert.True(Host.Boot.RunToProfileScreen());

        // The quality level index equals the numeric value of the enum.
        Assert.Equal((int)MAUGraphicQuality.VeryHigh, QualitySettings.GetQualityLevel());
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Theory]
    [InlineData(50, 8, 1024, 1024, MAUGraphicQuality.Medium)]   // score 3: the top of Medium
    [InlineData(50, 8, 1024, 2000, MAUGraphicQuality.High)]     // 3.25
    [InlineData(60, 8, 1024, 4096, MAUGraphicQuality.VeryHigh)] // 3.75: the bottom of VeryHigh
    public void QualityFollowsTheHardwareScore(int shaderLevel, int processors, int graphicsMemory, int memory, MAUGraphicQuality expected)
    {
        Setup();
        SystemInfo.graphicsShaderLevel = shaderLevel;
        SystemInfo.processorCount = processors;
        SystemInfo.graphicsMemorySize = graphicsMemory;
        SystemInfo.systemMemorySize = memory;
        // DetectQualitySettings is static, so only the folder set-up is needed before it, with no
        // boot.
        Assert.Equal(expected, MAUWorld.DetectQualitySettings());
    }

    [Fact]
    public void ABlockChangeLoadsTheBlocksSoundAndFadesOutTheOldOne()
    {
        Setup();
        Assert.True(Host.Boot.RunToProfileScreen());
        // The KickStart bank's Choirs source must be louder than 0.1 at the start, so that a
        // partial fade can be measured.
        Transform sound = MAUWorld.Instance.SoundController.transform;
        GameObject kickStart = sound.Find("KickStart_Sound(Clone)").gameObject;
        AudioSource choirs = kickStart.transform.Find("Choirs").GetComponent<AudioSource>();
        float volume = choirs.volume;
        Assert.True(volume > 0.1f);

        // After 1.5 s the old volume has partly dropped, after 3.5 s it is 0, and one second later
        // the old bank's object is gone.
        MAUSL.OpenScene("A01_Cell|1");
        Assert.True(Engine.RunUntil(() => sound.Find("A_Sound(Clone)") != null, Frames(5f)));
        Engine.Run(Frames(1.5f));
        Assert.InRange(choirs.volume, 0.01f, volume - 0.01f);
        Engine.Run(Frames(2f));
        Assert.Equal(0f, choirs.volume);
        Engine.Run(Frames(1f));
        // Unity's == reports a destroyed object as null.
        Assert.True(kickStart == null);

        // Another screen of the same block keeps its sound.
        GameObject blockA = sound.Find("A_Sound(Clone)").gameObject;
        // The same instance stays, and GetComponentsInChildren(true) also counts inactive objects,
        // so no second copy of the bank exists.
        MAUSL.OpenScene("A02_Corridor|1");
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance.CurrentLoadedScene == "A02_Corridor", Frames(5f)));
        Engine.Run(Frames(1f));
        Assert.Equal(blockA, sound.Find("A_Sound(Clone)").gameObject);
        Assert.Single(sound.GetComponentsInChildren<Transform>(true), t => t.name == "A_Sound(Clone)");

        // Back to the profile screen its bank replaces the block's, also from block K, whose letter starts KickStart
        // (its bank given a channel here: a bank goes with its block's channels).
        BackToKickStartFrom(sound, "A_Sound(Clone)");
        // The registered prefab gives K_Sound a child named Houseboat with an AudioSource and a
        // MAUChannelAmbience.
        Resources.RegisterPrefab("Sound/K_Sound", go => new GameObject("Houseboat", typeof(AudioSource), typeof(MAUChannelAmbience)).transform.SetParent(go.transform));
        MAUSL.OpenScene("K01_Houseboat|1");
        Assert.True(Engine.RunUntil(() => sound.Find("K_Sound(Clone)") != null, Frames(5f)));
        BackToKickStartFrom(sound, "K_Sound(Clone)");
    }

    // The pause menu's main menu button, then the sound banks once the old block's has had its 4 s to fade out.
    private static void BackToKickStartFrom(Transform sound, string block)
    {
        // The wait of one second lets the pause menu open before its main menu button is clicked.
        TestGame.Play("key Escape", "wait 1", "click Windows/Main/MainMenu");
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "KickStart" && Host.Boot.ProfileScreenShown(), Frames(30f)));
        // Five seconds leave one second past the 4 s fade for the old bank to be removed.
        Engine.Run(Frames(5f));
        Assert.NotNull(sound.Find("KickStart_Sound(Clone)"));
        Assert.Null(sound.Find(block));
    }
}
