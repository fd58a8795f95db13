using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class AudioTests
{
    [Fact]
    public void VolumeSlidersSetTheMixerInDecibelsUpToItsAuthoredLevels()
    {
        TestGame.Setup();
        AudioMixer mixer = Resources.Load<AudioMixer>("MasterMixer");
        // This must come before the Instantiate below: the expected values take -6 dB as the top
        // of the music range, so 74 dB of range lies above the -80 dB floor.
        mixer.SetFloat("MusicVolume", -6f);
        MAUSoundController sound = Object.Instantiate(Resources.Load<GameObject>("Sound/MAUSoundController")).GetComponent<MAUSoundController>();

        // Awake starts every slider at 0.8: log10(1 + 8) of the range from -80 dB up to the authored level.
        Assert.Equal(74f * Mathf.Log10(9f) - 80f, Level(mixer, "MusicVolume"), 3);

        // At 1 the level reaches the authored -6 dB exactly and at 0 the -80 dB floor; the 0.8
        // start above works out to 74 × 0.954 − 80 ≈ −9.39 dB.
        sound.SetVolume(MAUSoundType.Music, 1f);
        Assert.Equal(-6f, Level(mixer, "MusicVolume"), 3);
        sound.SetVolume(MAUSoundType.Music, 0f);
        Assert.Equal(-80f, Level(mixer, "MusicVolume"), 3);

        // Ambience, FX and interface share one slider.
        sound.SetVolume(MAUSoundType.Ambience, 0.5f);
        // Worked number: log10(6) ≈ 0.778, so 80 × 0.778 − 80 ≈ −17.75 dB, with a range of 80 dB
        // rather than the 74 dB of music.
        float half = 80f * Mathf.Log10(6f) - 80f;
        Assert.Equal(half, Level(mixer, "FXVolume"), 3);
        Assert.Equal(half, Level(mixer, "AmbienceVolume"), 3);
        Assert.Equal(half, Level(mixer, "InterfaceVolume"), 3);
        // The shared slider keeps the raw 0.5 under FXVolume, although it was set through
        // Ambience.
        Assert.Equal(0.5f, sound.FXVolume);
    }

    [Fact]
    public void ASecondSoundControllerInAScenePutsNoSliderBackTo08()
    {
        TestGame.BootToProfileScreen();
        AudioMixer mixer = Resources.Load<AudioMixer>("MasterMixer");
        MAUSoundController sound = MAUWorld.Instance.SoundController;
        // As the audio window's music slider does.
        sound.SetVolume(MAUSoundType.Music, 0.3f);
        // Recorded before the copy exists, so the comparison below shows whether the copy moved
        // the level.
        float music = Level(mixer, "MusicVolume");

        // A scene holding its own copy of the controller: the copy destroys itself and the first one stays.
        Object.Instantiate(Resources.Load<GameObject>("Sound/MAUSoundController"));
        // One step lets the copy start up and destroy itself; Single then throws unless exactly
        // one controller is left.
        Engine.Step();
        Assert.Same(sound, Object.FindObjectsOfType<MAUSoundController>().Single());
        Assert.Equal(music, Level(mixer, "MusicVolume"), 3);
    }

    [Fact]
    public void BlockSoundBankPlaysItsChannelsByNameAndTakesTheReverbPreset()
    {
        TestGame.BootToProfileScreen();
        TestGame.StartNewGame();
        TestGame.OpenScene("N04_AtriumAlley|0");
        MAUSoundController sound = MAUWorld.Instance.SoundController;
        // Find gives null when no channel of block N is named Paris, and the IsPlaying check below
        // would then throw.
        MAUChannel paris = System.Array.Find(sound.channelsPerBlock["N"], c => c.name == "Paris");

        // As N01's script does.
        MAUSL.PlaySound(MAUSoundType.Ambience, "Paris", false, 0f);
        Assert.True(paris.IsPlaying);
        MAUSL.PresetReverb(AudioReverbPreset.City, 5f, 20f);
        // The reverb zone is expected on the Paris channel's parent object once the preset is
        // applied.
        Assert.Same(paris.transform.parent.gameObject, sound.reverbZone.gameObject);
        Assert.Equal(AudioReverbPreset.City, sound.reverbZone.reverbPreset);
        // Only the 20 is checked, as maxDistance; the 5 is not asserted.
        Assert.Equal(20f, sound.reverbZone.maxDistance);
    }

    /// <summary>
    /// The bool result of GetFloat is not checked; the value comes from its out parameter.
    /// </summary>
    private static float Level(AudioMixer mixer, string parameter)
    {
        mixer.GetFloat(parameter, out float value);
        return value;
    }
}
