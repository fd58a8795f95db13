/// <summary>
/// Easing curves (Robert Penner's names) of the animated values (MAUAnimatedFloat and the like).
/// </summary>
public enum MAUEasingType
{
    Linear,
    SineEaseIn,
    SineEaseOut,
    SineEaseInOut,
    CubicEaseIn,
    CubicEaseOut,
    CubicEaseInOut,
    QuartEaseIn,
    QuintEaseOut,
}
