/*
 * Stores settings-level save data. Achievement unlock flags live in two parallel lists, where an
 * ID and its flag share the same index. CheckSanityAchievements rebuilds both lists from
 * MAUAchievementsManager.database, and the getter and setter then find a flag by the position of
 * its ID. The quality and input getters turn a stored enum name back into its value, or use the
 * game's current value when nothing was stored.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlInclude(typeof(MAUAchievement))]
public class MAUSaveConfig
{
    public MAUSaveConfig()
    {
    }

    /// <summary>
    /// An ID that is not in the list reads as locked, and SetAchievementIsUnlocked ignores such an
    /// ID.
    /// </summary>
    public bool GetAchievementIsUnlocked(string id)
    {
        if (m_achievementsIDList.Contains(id))
        {
            return m_achievementsStateList[m_achievementsIDList.IndexOf(id)];
        }

        return false;
    }

    public void SetAchievementIsUnlocked(string id, bool value)
    {
        if (m_achievementsIDList.Contains(id))
        {
            m_achievementsStateList[m_achievementsIDList.IndexOf(id)] = value;
        }
    }

    public MAUGraphicQuality GetGraphicQuality()
    {
        if (graphicQuality != null)
        {
            // Enum.Parse throws if the stored text is not a MAUGraphicQuality name, while a null
            // field falls back to the detected quality.
            return (MAUGraphicQuality)(Enum.Parse(typeof(MAUGraphicQuality), graphicQuality));
        }

        return MAUWorld.DetectQualitySettings();
    }

    public MAUInputMode GetInputMode()
    {
        if (inputMode != null)
        {
            return (MAUInputMode)(Enum.Parse(typeof(MAUInputMode), inputMode));
        }

        return MAUWorld.Instance.InputMode;
    }

    public void CheckSanityAchievements()
    {
        // A rebuild resets every flag to false. It runs when the ID list is empty or its length
        // differs from the database's, so unlocks stored before a rebuild are lost.
        if (m_achievementsIDList.Count == 0 || MAUAchievementsManager.database.m_achievementsList.Count != m_achievementsIDList.Count)
        {
            m_achievementsIDList.Clear();
            m_achievementsStateList.Clear();
            
            for (int i = 0; i < MAUAchievementsManager.database.m_achievementsList.Count; i++)
            {
                m_achievementsIDList.Add(MAUAchievementsManager.database.m_achievementsList[i].id);
                m_achievementsStateList.Add(false);
            }
        }
    }

    // CONFIG XML FIELDS
    [SerializeField]
    public System.Collections.Generic.List<string> m_achievementsIDList = new System.Collections.Generic.List<string>();
    [SerializeField]
    public System.Collections.Generic.List<bool> m_achievementsStateList = new System.Collections.Generic.List<bool>();
    [SerializeField]
	public string SaveGameVersion;
	[SerializeField]
	public string graphicQuality;
    [SerializeField]
    public string inputMode;
    [SerializeField]
    public string resolution;
}
