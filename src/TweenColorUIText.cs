using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens the colour (all four channels) of the UI Text on the object.
/// </summary>
public class TweenColorUIText : Tweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private Text m_Text;

    /// <summary>
    /// Current colour of the Text; white when the object has none.
    /// </summary>
    public Color value
    {
        get
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            return (m_Text != null) ? m_Text.color : Color.white;
        }
        set
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            if (m_Text != null)
            {
                m_Text.color = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenColorUIText Begin(GameObject go, float duration, Color color)
    {
        TweenColorUIText tween = Begin<TweenColorUIText>(go, duration);
        tween.from = tween.value;
        tween.to = color;
        tween.SampleIfInstant();
        return tween;
    }
}
