using UnityEngine;

/// <summary>
/// A value that goes from StartValue to EndValue in Length seconds of game time (Time.time),
/// starting when it is built. It is not updated by anyone: callers poll Value and IsDone each
/// frame. Past the end, Value stays at EndValue.
/// </summary>
public abstract class MAUAnimatedValue<T>
{
    private readonly float m_StartTime;

    public T StartValue { get; private set; }
    public T EndValue { get; private set; }

    /// <summary>
    /// Duration in seconds.
    /// </summary>
    public float Length { get; private set; }

    public MAUEasingType EasingType { get; set; }

    protected MAUAnimatedValue(T start, T end, float length, MAUEasingType easingType)
    {
        StartValue = start;
        EndValue = end;
        Length = length;
        EasingType = easingType;
        m_StartTime = Time.time;
    }

    /// <summary>
    /// Elapsed time as a fraction of Length, from 0 to 1, without easing. A zero Length gives 1.
    /// </summary>
    public float ElapsedPerOne
    {
        get
        {
            if (Length <= 0.0f)
            {
                return 1.0f;
            }
            return Mathf.Clamp01((Time.time - m_StartTime) / Length);
        }
    }

    /// <summary>
    /// True once more than Length seconds have passed. In the frame the value is built it is still
    /// false, even with a zero Length, so a caller that writes Value while !IsDone writes it once.
    /// </summary>
    public bool IsDone
    {
        get { return Time.time - m_StartTime > Length; }
    }

    public T Value
    {
        get { return Interpolate(StartValue, EndValue, MAUEasing.Ease(EasingType, ElapsedPerOne)); }
    }

    /// <summary>
    /// Point between start and end for the eased progress t (0 to 1).
    /// </summary>
    protected abstract T Interpolate(T start, T end, float t);
}
