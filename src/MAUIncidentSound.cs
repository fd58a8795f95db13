using System;
using System.Collections.Generic;

/// <summary>
/// Saved state of a sound channel ("Audio_" plus the channel's object name), written by the
/// channel before a save and read back by its DoAfterLoad.
/// </summary>
[Serializable]
public class MAUIncidentSound : MAUIncidentObject
{
    public MAUSoundType soundType;
    public MAUChannel.MAUChannelState channelState;
    /// <summary>
    /// The channel was suspended; channelState, fragmentIndex and time are then its backup.
    /// </summary>
    public bool suspended;
    /// <summary>
    /// Playback position when Playing, remaining pause when Waiting.
    /// </summary>
    public float time;
    public int fragmentIndex;

    public MAUIncidentSound()
    {
    }

    public MAUIncidentSound(string _strKey, List<string> _vStatus)
        : base(_strKey, _vStatus)
    {
    }

    public override MAUIncidentObject Clone()
    {
        MAUIncidentSound _clone = (MAUIncidentSound)base.Clone();

        _clone.soundType = soundType;
        _clone.channelState = channelState;
        _clone.suspended = suspended;
        _clone.time = time;
        _clone.fragmentIndex = fragmentIndex;

        return _clone;
    }

    protected override MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentSound();
    }
}
