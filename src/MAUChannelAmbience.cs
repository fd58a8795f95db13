/*
 * Ambience channel that mirrors its Playing/Idle state into a world incident with the id "Audio_"
 * plus the object name. After a load, DoAfterLoad reads that state back and fades the channel in
 * again if it had been playing. Play, Stop and fading to zero each update the incident.
 */
using UnityEngine;
using System.Collections.Generic;

public class MAUChannelAmbience : MAUChannel
{

    public override void Awake()
    {
        base.Awake();
        soundType = MAUSoundType.Ambience;
      state = MAUChannelState.Idle;
    }

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Removes the incident that SaveChannelState keeps for this channel.
		MAUWorld.Instance.UnregisterIncident("Audio_" + name);
	}

    /// <summary>
    /// Records Playing and saves it. Base Fade calls this virtual Play when fading up from silence,
    /// so fade-ins are recorded as Playing too.
    /// </summary>
    public override void Play(float time = 0, bool forceStart = false)
    {
        base.Play(time);

        state = MAUChannelState.Playing;
        SaveChannelState();
    }

    public override void Stop()
    {
        base.Stop();

        state = MAUChannelState.Idle;
        SaveChannelState();
    }

    /// <summary>
    /// Only a fade to zero is recorded here as Idle; fade-ins are recorded through Play.
    /// </summary>
    public override void Fade(float initVolume, float endVolume, float fadeTime = 0)
    {
        base.Fade(initVolume, endVolume, fadeTime);

        if (endVolume == 0)
        {
            state = MAUChannelState.Idle;
            SaveChannelState();
        }
    }

    public override void DoAfterLoad()
    {
        base.DoAfterLoad();

        MAUIncidentSound channelIncident = null;
		if (MAUWorld.Instance.HasIncident("Audio_" + name))
        {
			channelIncident = MAUWorld.Instance.GetIncident("Audio_" + name) as MAUIncidentSound;
        }

        // The saved state must be read before Stop, because Stop overwrites the incident with
        // Idle.
        bool wasPlaying = channelIncident != null && channelIncident.channelState == MAUChannelState.Playing;

        Stop();

        state = MAUChannelState.Idle;

        if (wasPlaying)
        {
            // Fades in from 0 to volume over 2 seconds, and through Play this marks the channel
            // Playing again.
            Fade(0, volume, 2);
        }
    }

    /// <summary>
    /// Updates the incident stored under "Audio_" plus the name, or a new MAUIncidentSound built
    /// with that id and an empty list, with the current sound type and state.
    /// </summary>
    void SaveChannelState()
    {
        MAUIncidentSound channelIncident = null;
		if (MAUWorld.Instance.HasIncident("Audio_" + name))
        {
			channelIncident = MAUWorld.Instance.GetIncident("Audio_" + name) as MAUIncidentSound;
        }
        else
        {
			channelIncident = new MAUIncidentSound("Audio_" + name, new List<string>());
        }

        Debug.Log("[MAUChannelAmbience] SaveChannelState: " + name + " - " + state);
        channelIncident.soundType = soundType;
        channelIncident.channelState = state;
    }
}
