/*
 * Moves the object's local position along a straight line between two points; Begin starts the
 * move from where the object stands now.
 */
using UnityEngine;

/// <summary>
/// Tweens transform.localPosition.
/// </summary>
public class TweenPosition : Tweener
{
    public Vector3 from;
    public Vector3 to;

    public virtual Vector3 value
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor)
    {
        // Factor 0.25 from (0,0,0) to (8,0,0) gives (2,0,0).
        value = from + (to - from) * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = tween.value;
        tween.to = pos;
        tween.SampleIfInstant();
        return tween;
    }
}
