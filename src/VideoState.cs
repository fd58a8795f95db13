/// <summary>
/// State of a MAUVideoPlayer, broadcast with GameEvent.VideoStateChange.
/// </summary>
public enum VideoState
{
    NotLoaded,
    Loading,
    Loaded,
    Playing,
    Paused,
    Stopped,
    End,
}
