using UnityEngine;

/// <summary>
/// Tweens the EndColor of the MAUUIGradient on the object (an object without one has nothing to tween).
/// </summary>
public class TweenEndColorUIGradient : Tweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        MAUUIGradient gradient = GetComponent<MAUUIGradient>();
        if (gradient != null)
        {
            gradient.EndColor = from + (to - from) * factor;
        }
    }

    public static TweenEndColorUIGradient Begin(GameObject go, float duration, Color color)
    {
        TweenEndColorUIGradient tween = Begin<TweenEndColorUIGradient>(go, duration);
        MAUUIGradient gradient = go.GetComponent<MAUUIGradient>();
        tween.from = (gradient != null) ? gradient.EndColor : Color.white;
        tween.to = color;
        tween.SampleIfInstant();
        return tween;
    }
}
