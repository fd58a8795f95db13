using UnityEngine;

/// <summary>
/// A value that goes from StartValue to EndValue in Length seconds of game time (Time.time),
/// starting when it is built. It is not updated by anyone: callers poll Value and IsDone each
/// frame. Past the end, Value stays at EndValue.
/// </summary>
public abstract class MAUAnimatedValue<T>
{
    private readonly float m_StartTime;
    private bool m_EndValueRead;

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
    /// True once Value has handed out the end value (or a frame past Length went by unread), so a
    /// caller that writes Value while !IsDone always writes the end value last.
    /// </summary>
    public bool IsDone
    {
        get { return m_EndValueRead || Time.time - m_StartTime > Length + Time.deltaTime; }
    }

    public T Value
    {
        get
        {
            float t = ElapsedPerOne;
            if (t >= 1.0f)
            {
                m_EndValueRead = true;
            }
            return Interpolate(StartValue, EndValue, MAUEasing.Ease(EasingType, t));
        }
    }

    /// <summary>
    /// Point between start and end for the eased progress t (0 to 1).
    /// </summary>
    protected abstract T Interpolate(T start, T end, float t);
}
