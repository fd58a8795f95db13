/// <summary>
/// Peak of a dialog balloon. The value is the index into MAUDialogCanvas.peaks, in the order of
/// MAUDialogCanvas.BalloonPosition; NoPeak lies outside the list, so no peak is shown.
/// </summary>
public enum BallonPeakPosition
{
    NoPeak = -1,
    TopLeft = 0,
    TopRight = 1,
    BottomLeft = 2,
    BottomRight = 3,
}
