/*
 * Holds everything stored for one save slot: user settings, tutorial flags, checkpoints, the
 * autosave with its screenshot bytes, collected items and achievement data. The setters replace
 * the stored references. GetScreenshotSprite and CollectItem read and update the stored data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MAUSaveGameSlot
{
    public MAUSaveGameSlot()
    {
    }

    public void SetCheckpoints(Dictionary<string, MAUSaveGame> checkpoints)
    {
        // Only the dictionary's values are kept, in its enumeration order, and the keys are
        // dropped.
        this.SavedCheckpoints = new MAUSaveGame[checkpoints.Count];

        int index = 0;
        foreach (MAUSaveGame sg in checkpoints.Values)
        {
            this.SavedCheckpoints[index++] = sg;
        }
    }

    public void SetAutoSave(MAUSaveGame autoSave)
    {
        this.autoSaveGame = autoSave;
    }

    public void SetTutorialFlags(MAUTutorial.TutorialFlags tutorialFlags)
    {
        this.tutorialFlags = tutorialFlags;
    }

    public void SetUserSettings(MAUUserSettings UserSettings)
    {
        this.UserSettings = UserSettings;
    }

    public Sprite GetScreenshotSprite()
    {
        if (this.autoSaveGameScreenshot != null)
        {
            // LoadImage resizes the texture to the decoded image, so the sprite covers the whole
            // image with a centered pivot. With no stored bytes, the default resource sprite is
            // returned instead.
            Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tex.LoadImage(autoSaveGameScreenshot, true);
            return Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }

        return Resources.Load<Sprite>("SavegamesScreenshots/Default");
    }

    public void CollectItem(string name)
    {
        if (m_itemsCollected == null)
        {
            m_itemsCollected = new List<string>();
        }

        // A name that was already collected is ignored, so GameEvent.CollectItem is sent only on
        // the first collection.
        if (!m_itemsCollected.Contains(name))
        {
            m_itemsCollected.Add (name);
            MAUMessaging.Send(GameEvent.CollectItem);
        }
    }

	// XML Fields
	public string SaveGameVersion;

    public MAUUserSettings UserSettings;

    public int GameProgress;
    public MAUSaveGame[] SavedCheckpoints;
    public MAUSaveGame autoSaveGame;
    public MAUTutorial.TutorialFlags tutorialFlags = new MAUTutorial.TutorialFlags();
    public List<string> m_itemsCollected = new List<string>();
    public byte[] autoSaveGameScreenshot;
    public List<MAUAchievementVariable> m_achievementsVariablesList = new List<MAUAchievementVariable>();
    public MAUAchievementsManager.AchievementActivatedHotspots m_achievementsActivatedHotspots;
}
