using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// Saving jobs: progress and the autosave and checkpoints it triggers, the user settings stored in the slot and
/// restored when the slot is chosen, and the global config file.
/// </summary>
public class SaveTests
{
    [Fact]
    public void ProgressKeysRaiseProgressAndAutosaveWhileACheckpointKeyAlsoStoresItsCheckpoint()
    {
        string folder = TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        MAUProgress progress = MAUProgress.Instance;
        MAUSavedGamesManager saves = MAUSavedGamesManager.Instance;
        string file = saves.GetSaveFilePath(1);

        // A progress key of Progress/ProgressEvents: progress rises, and the game autosaves where the player is.
        MAUSL.SetProgressIncident("AP_MultipleCorpseClothGuardPoisoned");
        TestGame.WaitForSlotFile();
        Assert.Equal(1, progress.CurrentProgress);
        Assert.Equal(1, progress.HighestProgress);
        Assert.Equal("X99_Savegame_1", saves.currentSlot.autoSaveGame.SaveName);
        Assert.Equal("A01_Cell", saves.currentSlot.autoSaveGame.CurrentLevel);
        Assert.Empty(saves.currentSlot.SavedCheckpoints);

        // A key reached already, or one that is no progress key: nothing rises and nothing is saved.
        File.Delete(file);
        MAUSL.SetProgressIncident("AP_MultipleCorpseClothGuardPoisoned");
        MAUSL.SetProgressIncident("AP_NoSuchProgress");
        TestGame.Play("wait 3");
        Assert.False(File.Exists(file));
        Assert.Equal(1, progress.CurrentProgress);

        // A checkpoint key (GeneralStrings A01_Savegame_1 names AP_InitBlock): the autosave and that checkpoint.
        MAUSL.SetProgressIncident("AP_InitBlock");
        TestGame.WaitForSlotFile();
        Assert.Equal(2, progress.HighestProgress);

        TestGame.BootToProfileScreen(folder);
        MAUSaveGameSlot slot = MAUSavedGamesManager.Instance.GetSlot(1);
        Assert.Equal(2, slot.GameProgress);
        Assert.Equal(2, slot.autoSaveGame.CurrentProgress);
        MAUSaveGame checkpoint = Assert.Single(slot.SavedCheckpoints);
        Assert.Equal("A01_Savegame_1", checkpoint.SaveName);
        Assert.Equal(2, checkpoint.CurrentProgress);
    }

    [Fact]
    public void EnteringAnotherBlockReachesItsInitBlockProgressAndAutosavesThere()
    {
        TestGame.BootToProfileScreen();
        TestGame.StartNewGame();

        TestGame.OpenScene("B01_Street|0");
        TestGame.WaitForSlotFile();
        Assert.True(MAUProgress.Instance.incidentsToCheck["BP_InitBlock"]);
        Assert.Equal("B01_Street", MAUSavedGamesManager.Instance.currentSlot.autoSaveGame.CurrentLevel);
    }

    [Fact]
    public void SavedUserSettingsComeBackWhenTheSlotIsChosenOnTheNextBoot()
    {
        string folder = TestGame.CreateSavedProfile();
        string file = MAUSavedGamesManager.Instance.GetSaveFilePath(1);
        File.Delete(file);

        // A language and a volume changed in the menu, which saves the settings when it closes.
        MAUWorld.Instance.LanguageManager.CurrentLanguage = "es";
        MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.Music, 0.3f);
        MAUSavedGamesManager.Instance.SaveUserSettings();
        TestGame.WaitForSlotFile();

        // The next boot reads them with the slot, and applies them only when the player chooses it.
        TestGame.BootToProfileScreen(folder);
        MAUUserSettings saved = MAUSavedGamesManager.Instance.GetSlot(1).UserSettings;
        Assert.Equal("es", saved.currentLanguage);
        Assert.Equal(0.3f, saved.MusicVolume);
        Assert.Equal("en", MAUWorld.Instance.LanguageManager.CurrentLanguage);
        Assert.Equal(0.8f, MAUWorld.Instance.SoundController.MusicVolume);

        TestGame.Play("click Slot1", "click Slot1");
        TestGame.RunUntilSceneOpened("A02_Corridor");
        Assert.Equal("es", MAUWorld.Instance.LanguageManager.CurrentLanguage);
        Assert.Equal(0.3f, MAUWorld.Instance.SoundController.MusicVolume);
    }

    [Fact]
    public void ALoadedGameResumesTheMusicFragmentItsSaveWasPlaying()
    {
        string folder = TestGame.BootToProfileScreen();
        TwoFragmentGines();
        TestGame.StartNewGame();
        MAUSL.PlaySound(MAUSoundType.Music, "Gines");
        MAUChannelMusic gines = Gines();
        Assert.True(Engine.RunUntil(() => gines.AudioSource.clip == gines.fragments[1], 30 * 130));
        // An autosave while the second fragment plays; the slot chosen on the next boot loads it.
        MAUSL.SetProgressIncident("AP_MultipleCorpseClothGuardPoisoned");
        TestGame.WaitForSlotFile();

        TestGame.Setup(folder);
        TwoFragmentGines();
        Assert.True(Host.Boot.RunToProfileScreen());
        TestGame.Play("click Slot1", "click Slot1");
        TestGame.RunUntilSceneOpened("A01_Cell");
        gines = Gines();
        Assert.True(gines.IsPlaying);
        Assert.Same(gines.fragments[1], gines.AudioSource.clip);
    }

    [Fact]
    public void ALoadedGameResumesTheAmbienceItsSaveWasPlaying()
    {
        string folder = TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        MAUSL.PlaySound(MAUSoundType.Ambience, "NightAmbience");
        Assert.True(NightAmbience().IsPlaying);
        // An autosave while block A's ambience plays; the slot chosen on the next boot loads it.
        MAUSL.SetProgressIncident("AP_MultipleCorpseClothGuardPoisoned");
        TestGame.WaitForSlotFile();

        TestGame.BootToProfileScreen(folder);
        TestGame.Play("click Slot1", "click Slot1");
        TestGame.RunUntilSceneOpened("A01_Cell");
        Assert.True(NightAmbience().IsPlaying);
    }

    private static MAUChannel NightAmbience()
    {
        return System.Array.Find(MAUWorld.Instance.SoundController.channelsPerBlock["A"], c => c.name == "NightAmbience");
    }

    // Gines, block A's music, in two fragments: the second plays after the first and a pause of 60 to 120 s.
    private static void TwoFragmentGines()
    {
        MAUChannelMusic gines = Resources.Load<GameObject>("Sound/A_Sound").transform.Find("Gines").GetComponent<MAUChannelMusic>();
        gines.fragments = new[] { gines.fragments[0], Resources.Load<AudioClip>("Sound/Gines_2") };
    }

    private static MAUChannelMusic Gines()
    {
        return (MAUChannelMusic)System.Array.Find(MAUWorld.Instance.SoundController.channelsPerBlock["A"], c => c.name == "Gines");
    }

    [Fact]
    public void TheConfigFileIsCreatedWithTheAchievementsAndReadBackOnTheNextBoot()
    {
        string folder = TestGame.BootToProfileScreen();
        MAUSavedGamesManager saves = MAUSavedGamesManager.Instance;
        Assert.True(File.Exists(saves.GetConfigFilePath()));
        Assert.Equal(new[] { "Achievement1" }, saves.config.m_achievementsIDList);
        Assert.Equal(new[] { false }, saves.config.m_achievementsStateList);

        // An achievement unlocked, then the Controls and Graphics windows closing: they write the config.
        saves.config.SetAchievementIsUnlocked("Achievement1", true);
        saves.config.inputMode = MAUInputMode.GamePad.ToString();
        saves.config.graphicQuality = MAUGraphicQuality.VeryHigh.ToString();
        saves.SaveConfig();

        TestGame.BootToProfileScreen(folder);
        MAUSaveConfig config = MAUSavedGamesManager.Instance.config;
        Assert.True(config.GetAchievementIsUnlocked("Achievement1"));
        Assert.Equal(MAUInputMode.GamePad, config.GetInputMode());
        Assert.Equal("VeryHigh", config.graphicQuality);
    }

    [Fact]
    public void AConfigThatDoesNotFitTheDatabaseIsResetAndADamagedOneIsReplaced()
    {
        string folder = TestGame.Setup();
        string file = Path.Combine(folder, MAUSavedGamesManager.CONFIG_FILE_NAME + ".yo");

        // A config from a build with another achievement database: all achievements locked again.
        MAUSaveConfig other = new MAUSaveConfig { inputMode = "Touch" };
        other.m_achievementsIDList.AddRange(new[] { "Achievement1", "Achievement2" });
        other.m_achievementsStateList.AddRange(new[] { true, true });
        using (FileStream stream = File.Create(file))
        {
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(stream, other);
#pragma warning restore SYSLIB0011
        }
        Assert.True(Host.Boot.RunToProfileScreen());
        MAUSaveConfig config = MAUSavedGamesManager.Instance.config;
        Assert.Equal(new[] { "Achievement1" }, config.m_achievementsIDList);
        Assert.Equal(new[] { false }, config.m_achievementsStateList);
        Assert.Equal("Touch", config.inputMode);

        // A damaged file: the boot goes on, and a new config is made and written.
        File.WriteAllText(file, "damaged");
        TestGame.BootToProfileScreen(folder);
        Assert.Equal(new[] { "Achievement1" }, MAUSavedGamesManager.Instance.config.m_achievementsIDList);
        Assert.NotEqual("damaged", File.ReadAllText(file));
    }
}
