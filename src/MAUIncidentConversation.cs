using System;
using System.Collections.Generic;

/// <summary>
/// Record of a conversation ("&lt;conversation&gt;_Conversation"): how many times it was opened
/// and how many times each option of each level was chosen.
/// </summary>
[Serializable]
public class MAUIncidentConversation : MAUIncidentObject
{
    /// <summary>
    /// Chosen times by level, then by option.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> m_vOptionsChosenTimes = new Dictionary<int, Dictionary<int, int>>();

    /// <summary>
    /// Times the conversation was opened.
    /// </summary>
    public int ActivatedTimes { get; private set; }

    public MAUIncidentConversation()
    {
    }

    public MAUIncidentConversation(string _strKey, List<string> _vStatus)
        : base(_strKey, _vStatus)
    {
    }

    public void OnConversationOpen()
    {
        ActivatedTimes++;
        MAUAchievementsManager.IncidentActivatedTimesChanged(this);
    }

    public void OnConversationOptionChoosen(int _iLevel, int _iOption)
    {
        if (!m_vOptionsChosenTimes.ContainsKey(_iLevel))
        {
            m_vOptionsChosenTimes.Add(_iLevel, new Dictionary<int, int>());
        }

        Dictionary<int, int> levelOptions = m_vOptionsChosenTimes[_iLevel];
        levelOptions[_iOption] = (levelOptions.ContainsKey(_iOption) ? levelOptions[_iOption] : 0) + 1;

        // Achievements name conversation targets "<key>_<level>_<option>" and read these counts.
        MAUAchievementsManager.IncidentActivatedTimesChanged(this);
    }

    /// <summary>
    /// Zero for an option never chosen.
    /// </summary>
    public int GetConversationOptionChosenTimes(int _iLevel, int _iOption)
    {
        if (m_vOptionsChosenTimes.ContainsKey(_iLevel) && m_vOptionsChosenTimes[_iLevel].ContainsKey(_iOption))
        {
            return m_vOptionsChosenTimes[_iLevel][_iOption];
        }

        return 0;
    }

    /// <summary>
    /// Times any option of the level was chosen.
    /// </summary>
    public int GetConversationLevelChosenTimes(int _iLevel)
    {
        int times = 0;

        if (m_vOptionsChosenTimes.ContainsKey(_iLevel))
        {
            foreach (int optionTimes in m_vOptionsChosenTimes[_iLevel].Values)
            {
                times += optionTimes;
            }
        }

        return times;
    }

    /// <summary>
    /// The counts are copied, so later choices do not change a saved clone.
    /// </summary>
    public override MAUIncidentObject Clone()
    {
        MAUIncidentConversation _clone = (MAUIncidentConversation)base.Clone();

        _clone.ActivatedTimes = ActivatedTimes;
        _clone.m_vOptionsChosenTimes = new Dictionary<int, Dictionary<int, int>>();
        foreach (KeyValuePair<int, Dictionary<int, int>> level in m_vOptionsChosenTimes)
        {
            _clone.m_vOptionsChosenTimes.Add(level.Key, new Dictionary<int, int>(level.Value));
        }

        return _clone;
    }

    protected override MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentConversation();
    }

    public override ETypeIncident IncidentType
    {
        get
        {
            return ETypeIncident.CONVERSATION;
        }
    }
}
