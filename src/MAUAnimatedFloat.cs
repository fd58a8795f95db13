/// <summary>
/// A float animated from start to end over a duration with an easing (see MAUAnimatedValue).
/// </summary>
public class MAUAnimatedFloat : MAUAnimatedValue<float>
{
    public MAUAnimatedFloat(float start, float end, float length, MAUEasingType easingType)
        : base(start, end, length, easingType)
    {
    }

    protected override float Interpolate(float start, float end, float t)
    {
        return start + (end - start) * t;
    }
}
