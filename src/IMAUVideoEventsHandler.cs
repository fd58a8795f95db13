/// <summary>
/// Receiver of the timed events of a video (TextAsset "Movies/&lt;video&gt;Events[_&lt;lang&gt;]", a
/// List&lt;VideoEvent&gt;). Each event names one of these methods and gives its parameters as strings;
/// MAUVideoController calls them by reflection as the video reaches each event's time.
/// </summary>
public interface IMAUVideoEventsHandler
{
    void ShowSub(string phraseIndex, string x, string y, string width, string peak);

    void ClearSub();

    void PlaySound(string soundType, string name, string fadeIn, string seek);

    void PlaySoundOnce(string soundType, string name, string fadeIn, string seek);

    void FadeSound(string soundType, string name, string targetVol, string time);

    void Vibrate(string motor, string intensity, string duration);

    void DisableReverb();

    void EnableReverb();

    void PresetReverb(string reverbPreset, string minDistance, string maxDistance);
}
