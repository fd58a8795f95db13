using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot sounds of the sound controller (interface clicks, take object, forbidden...). It
/// keeps a pool of AudioSources on its own GameObject: Play takes one that is not playing (or adds
/// a new one) and plays the clip once, routed to the mixer group named after the sound type, so the
/// user's volume for that type applies.
/// </summary>
public class MAUSoundPlayOnce : MonoBehaviour
{
    private List<AudioSource> m_pool = new List<AudioSource>();
    private MAUSoundController m_soundController;

    public void Play(MAUSoundType type, AudioClip clip)
    {
        if (clip == null)
        {
            Debug.LogWarning("[MAUSoundPlayOnce] No clip to play for " + type.ToString());
            return;
        }

        AudioSource source = GetFreeSource();

        UnityEngine.Audio.AudioMixer mixer = (SoundController != null) ? SoundController.AudioMixer : null;
        if (mixer != null)
        {
            UnityEngine.Audio.AudioMixerGroup[] mixerGroups = mixer.FindMatchingGroups(type.ToString());

            if (mixerGroups != null && mixerGroups.Length > 0)
            {
                source.outputAudioMixerGroup = mixerGroups[0];
            }
            else
            {
                Debug.LogError("[MAUSoundPlayOnce] No se ha encontrado el mixing group: " + type.ToString());
            }
        }

        // Interface sounds stay dry, as on the channels.
        source.reverbZoneMix = (type == MAUSoundType.Interface) ? 0.0f : 1.0f;
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// Drops the clips of the idle sources so that the previous block's sounds can be unloaded.
    /// Sources still playing keep their clip until they finish.
    /// </summary>
    public void ClearPoolAudioClips()
    {
        foreach (AudioSource source in m_pool)
        {
            if (source != null && !source.isPlaying)
            {
                source.clip = null;
            }
        }
    }

    private MAUSoundController SoundController
    {
        get
        {
            if (m_soundController == null)
            {
                m_soundController = GetComponent<MAUSoundController>();
            }
            return m_soundController;
        }
    }

    private AudioSource GetFreeSource()
    {
        foreach (AudioSource pooled in m_pool)
        {
            if (pooled != null && !pooled.isPlaying)
            {
                return pooled;
            }
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
        source.spatialBlend = 0.0f;
        source.volume = 1.0f;
        m_pool.Add(source);

        return source;
    }
}
