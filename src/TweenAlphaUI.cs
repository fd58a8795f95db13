using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of the UI Graphic (usually an Image) on the object, keeping its RGB.
/// </summary>
public class TweenAlphaUI : Tweener
{
    public float from = 1.0f;
    public float to = 1.0f;

    private Graphic m_Graphic;

    /// <summary>
    /// Current alpha of the Graphic; 1 when the object has none.
    /// </summary>
    public float value
    {
        get
        {
            if (m_Graphic == null)
            {
                m_Graphic = GetComponent<Graphic>();
            }
            return (m_Graphic != null) ? m_Graphic.color.a : 1.0f;
        }
        set
        {
            if (m_Graphic == null)
            {
                m_Graphic = GetComponent<Graphic>();
            }
            if (m_Graphic != null)
            {
                Color color = m_Graphic.color;
                color.a = value;
                m_Graphic.color = color;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenAlphaUI Begin(GameObject go, float duration, float alpha)
    {
        TweenAlphaUI tween = Begin<TweenAlphaUI>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.SampleIfInstant();
        return tween;
    }
}
