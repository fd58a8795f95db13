using UnityEngine;

/// <summary>
/// Robert Penner's easing equations on a normalized time: t goes from 0 to 1 and the result goes
/// from 0 (start value) to 1 (end value). Shared by the MAUAnimated* values.
/// </summary>
public static class MAUEasing
{
    /// <summary>
    /// Eased progress for the normalized time t (clamped to 0..1). For example CubicEaseOut at
    /// t = 0.5 gives 0.875, so most of the way is covered in the first half.
    /// </summary>
    public static float Ease(MAUEasingType type, float t)
    {
        t = Mathf.Clamp01(t);

        switch (type)
        {
            case MAUEasingType.SineEaseIn:
                return 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f);

            case MAUEasingType.SineEaseOut:
                return Mathf.Sin(t * Mathf.PI * 0.5f);

            case MAUEasingType.SineEaseInOut:
                return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1.0f);

            case MAUEasingType.CubicEaseIn:
                return t * t * t;

            case MAUEasingType.CubicEaseOut:
                t -= 1.0f;
                return t * t * t + 1.0f;

            case MAUEasingType.CubicEaseInOut:
                t *= 2.0f;
                if (t < 1.0f)
                {
                    return 0.5f * t * t * t;
                }
                t -= 2.0f;
                return 0.5f * (t * t * t + 2.0f);

            case MAUEasingType.QuartEaseIn:
                return t * t * t * t;

            case MAUEasingType.QuintEaseOut:
                t -= 1.0f;
                return t * t * t * t * t + 1.0f;

            default:
                // Linear
                return t;
        }
    }
}
