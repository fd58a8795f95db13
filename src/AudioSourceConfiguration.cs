/*
 * Plain serializable data holding one named set of audio source values, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class AudioSourceConfiguration
{
    public string levelName;
    public float volume;
    public float pitch;
    public float panStereo;
    public float spatialBlend;
    public float reverbZoneMix;
}
