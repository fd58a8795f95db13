using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the alpha of the UI Text on the object, keeping its RGB.
/// </summary>
public class TweenAlphaUIText : Tweener
{
    public float from = 1.0f;
    public float to = 1.0f;

    private Text m_Text;

    /// <summary>
    /// Current alpha of the Text; 1 when the object has none.
    /// </summary>
    public float value
    {
        get
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            return (m_Text != null) ? m_Text.color.a : 1.0f;
        }
        set
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            if (m_Text != null)
            {
                Color color = m_Text.color;
                color.a = value;
                m_Text.color = color;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenAlphaUIText Begin(GameObject go, float duration, float alpha)
    {
        TweenAlphaUIText tween = Begin<TweenAlphaUIText>(go, duration);
        tween.from = tween.value;
        tween.to = alpha;
        tween.SampleIfInstant();
        return tween;
    }
}
