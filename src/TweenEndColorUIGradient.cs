using UnityEngine;

/// <summary>
/// Tweens the EndColor of the MAUUIGradient on the object.
/// </summary>
public class TweenEndColorUIGradient : Tweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private MAUUIGradient m_Gradient;

    /// <summary>
    /// Current EndColor of the gradient; white when the object has none.
    /// </summary>
    public Color value
    {
        get
        {
            if (m_Gradient == null)
            {
                m_Gradient = GetComponent<MAUUIGradient>();
            }
            return (m_Gradient != null) ? m_Gradient.EndColor : Color.white;
        }
        set
        {
            if (m_Gradient == null)
            {
                m_Gradient = GetComponent<MAUUIGradient>();
            }
            if (m_Gradient != null)
            {
                m_Gradient.EndColor = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenEndColorUIGradient Begin(GameObject go, float duration, Color color)
    {
        TweenEndColorUIGradient tween = Begin<TweenEndColorUIGradient>(go, duration);
        tween.from = tween.value;
        tween.to = color;
        tween.SampleIfInstant();
        return tween;
    }
}
