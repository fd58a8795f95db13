using UnityEngine;

/// <summary>
/// Tweens the StartColor of the MAUUIGradient on the object (an object without one has nothing to tween).
/// </summary>
public class TweenStartColorUIGradient : Tweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        MAUUIGradient gradient = GetComponent<MAUUIGradient>();
        if (gradient != null)
        {
            gradient.StartColor = from + (to - from) * factor;
        }
    }

    public static TweenStartColorUIGradient Begin(GameObject go, float duration, Color color)
    {
        TweenStartColorUIGradient tween = Begin<TweenStartColorUIGradient>(go, duration);
        MAUUIGradient gradient = go.GetComponent<MAUUIGradient>();
        tween.from = (gradient != null) ? gradient.StartColor : Color.white;
        tween.to = color;
        tween.SampleIfInstant();
        return tween;
    }
}
