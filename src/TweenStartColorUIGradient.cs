using UnityEngine;

/// <summary>
/// Tweens the StartColor of the MAUUIGradient on the object.
/// </summary>
public class TweenStartColorUIGradient : Tweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private MAUUIGradient m_Gradient;

    /// <summary>
    /// Current StartColor of the gradient; white when the object has none.
    /// </summary>
    public Color value
    {
        get
        {
            if (m_Gradient == null)
            {
                m_Gradient = GetComponent<MAUUIGradient>();
            }
            return (m_Gradient != null) ? m_Gradient.StartColor : Color.white;
        }
        set
        {
            if (m_Gradient == null)
            {
                m_Gradient = GetComponent<MAUUIGradient>();
            }
            if (m_Gradient != null)
            {
                m_Gradient.StartColor = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenStartColorUIGradient Begin(GameObject go, float duration, Color color)
    {
        TweenStartColorUIGradient tween = Begin<TweenStartColorUIGradient>(go, duration);
        tween.from = tween.value;
        tween.to = color;
        tween.SampleIfInstant();
        return tween;
    }
}
