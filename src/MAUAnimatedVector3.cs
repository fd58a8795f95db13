using UnityEngine;

/// <summary>
/// A Vector3 animated from start to end over a duration (see MAUAnimatedValue). Linear unless
/// EasingType is set, e.g. through an object initializer.
/// </summary>
public class MAUAnimatedVector3 : MAUAnimatedValue<Vector3>
{
    public MAUAnimatedVector3(Vector3 start, Vector3 end, float length)
        : base(start, end, length, MAUEasingType.Linear)
    {
    }

    protected override Vector3 Interpolate(Vector3 start, Vector3 end, float t)
    {
        return start + (end - start) * t;
    }
}
