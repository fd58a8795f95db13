/*
 * Keeps the player's settings in serializable form. Prepare copies the language, audio language,
 * radial veil, vibration, tutorial, storyboard column count and three volumes out of the running
 * game. Restore writes those values back. The field initializers supply the values in effect
 * before any settings have been captured.
 */
using System;

[Serializable]
public class MAUUserSettings
{
    public bool radialVeilEnabled;
    public string currentLanguage = "en";
    public string audioLanguage = "en";
    public bool gamepadVibrationEnabled = true;
    public bool tutorialEnabled = true;
    public int storyBoardGrid = 3;

    public float FXVolume = 0.8f;
    public float MusicVolume = 0.8f;
    public float VoiceVolume = 0.8f;

    public MAUUserSettings()
	{
	}

    public void Prepare()
	{
        // Prepare assumes that MAUWorld.Instance and its controllers already exist; unlike
        // Restore, it does not check MAUWorld.isLoaded.
        currentLanguage = MAUWorld.Instance.LanguageManager.CurrentLanguage;
        audioLanguage = MAUWorld.Instance.LanguageManager.currentAudioLanguage;

        radialVeilEnabled = MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled;

        gamepadVibrationEnabled = MAUGamePad.vibrationEnabled;
        tutorialEnabled = MAUInfoMsg.TutorialEnabled;
        storyBoardGrid = MAUWorld.Instance.UIController.StoryBoard.totalColumns;

        FXVolume = MAUWorld.Instance.SoundController.FXVolume;
        MusicVolume = MAUWorld.Instance.SoundController.MusicVolume;
        VoiceVolume = MAUWorld.Instance.SoundController.VoiceVolume;
	}

    public void Restore()
    {
        // If the world is not loaded, no setting is changed and only an error is logged.
        if (MAUWorld.isLoaded)
        {
            MAUWorld.Instance.LanguageManager.CurrentLanguage = currentLanguage;
            MAUWorld.Instance.LanguageManager.currentAudioLanguage = audioLanguage;

            MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled = radialVeilEnabled;

            MAUGamePad.vibrationEnabled = gamepadVibrationEnabled;
            MAUInfoMsg.TutorialEnabled = tutorialEnabled;
            MAUWorld.Instance.UIController.StoryBoard.totalColumns = storyBoardGrid;

            MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.FX, FXVolume);
            MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.Music, MusicVolume);
            MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.Voice, VoiceVolume);
        }
        else
        {
            UnityEngine.Debug.LogError("[MAUUserSettings] MAUWorld no se ha inicializado, no se han podido restaurar los settings");
        }
    }
}
