using UnityEngine;

/// <summary>
/// A Color animated from start to end over a duration, all four channels together (see
/// MAUAnimatedValue). Linear unless EasingType is set.
/// </summary>
public class MAUAnimatedColor : MAUAnimatedValue<Color>
{
    public MAUAnimatedColor(Color start, Color end, float length)
        : base(start, end, length, MAUEasingType.Linear)
    {
    }

    protected override Color Interpolate(Color start, Color end, float t)
    {
        return start + (end - start) * t;
    }
}
