/// <summary>
/// Graphic quality. The value is the quality level index passed to QualitySettings.SetQualityLevel
/// and the row of the quality button in the graphics menu.
/// </summary>
public enum MAUGraphicQuality
{
    Medium = 0,
    High = 1,
    VeryHigh = 2,
}
