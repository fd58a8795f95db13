/// <summary>
/// Blink cycle of a viewport tip (MAUViewportTip).
/// </summary>
public enum MAUViewportTipState
{
    Idle,
    FadingIn,
    WaitingWhileShowing,
    FadingOut,
    WaitingWhileHidden,
}
