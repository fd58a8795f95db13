/// <summary>
/// Kind of sound. The name selects the AudioMixer group of the same name (MAUChannel.Play) and is
/// parsed back from video events (MAUVideoController), so the names must match the mixer.
/// </summary>
public enum MAUSoundType
{
    Generic,
    Music,
    FX,
    Ambience,
    Interface,
    Voice,
}
