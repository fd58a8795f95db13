using System;
using UnityEngine;

/// <summary>
/// Tutorial state of the current profile. The flags record which actions the player has already
/// done (dragged a viewport, opened a sub-hotspot, used several items at once, pressed talk or
/// search, picked a conversation option); they are saved in the profile's slot. StartTutorial
/// runs once a game is loaded and StopTutorial before leaving it. Whether tips appear at all is
/// the user setting MAUInfoMsg.TutorialEnabled, and the tip texts are the X00 "Tutorial" rows
/// shown through MAUInfoMsg.ShowTip.
/// </summary>
public class MAUTutorial
{
    /// <summary>
    /// Serialized with the save slot (BinaryFormatter), so the field names must not change.
    /// </summary>
    [Serializable]
    public class TutorialFlags
    {
        public bool viewportDragging;
        public bool sugusOpened;
        public bool userCompleteMultipleAction;
        public bool userPressTalkOrSearch;
        public bool userSelectConvOption;
    }

    private static MAUTutorial instance;

    public static MAUTutorial Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MAUTutorial();
            }
            return instance;
        }
    }

    /// <summary>
    /// Replaced by the slot's flags when a profile is loaded, and by fresh ones for a new profile.
    /// </summary>
    public TutorialFlags flags = new TutorialFlags();

    private bool m_running = false;

    public void StartTutorial()
    {
        m_running = true;

        Debug.Log("[MAUTutorial] Start (tips " + (MAUInfoMsg.TutorialEnabled ? "on" : "off") + ")");
    }

    public void StopTutorial()
    {
        if (m_running)
        {
            Debug.Log("[MAUTutorial] Stop");
        }

        m_running = false;
    }
}
