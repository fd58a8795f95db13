using UnityEngine;

/// <summary>
/// A Vector2 animated from start to end over a duration with an easing (see MAUAnimatedValue).
/// </summary>
public class MAUAnimatedVector2 : MAUAnimatedValue<Vector2>
{
    public MAUAnimatedVector2(Vector2 start, Vector2 end, float length, MAUEasingType easingType)
        : base(start, end, length, easingType)
    {
    }

    protected override Vector2 Interpolate(Vector2 start, Vector2 end, float t)
    {
        return start + (end - start) * t;
    }
}
