using UnityEngine;

/// <summary>
/// Tweens transform.localScale, or, when begun with a Vector2 size and sizeDelta set, the
/// RectTransform's sizeDelta (e.g. the profile buttons grow from 288x288 to 744x744).
/// </summary>
public class TweenScale : Tweener
{
    public Vector3 from;
    public Vector3 to;

    /// <summary>
    /// True: the tween writes RectTransform.sizeDelta (x, y) instead of localScale.
    /// </summary>
    private bool m_SizeDelta;

    public Vector3 value
    {
        get
        {
            if (m_SizeDelta)
            {
                return GetComponent<RectTransform>().sizeDelta;
            }
            return transform.localScale;
        }
        set
        {
            if (m_SizeDelta)
            {
                GetComponent<RectTransform>().sizeDelta = value;
            }
            else
            {
                transform.localScale = value;
            }
        }
    }

    protected override void OnUpdate(float factor)
    {
        value = from + (to - from) * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        return BeginScale(go, duration, scale, false, null);
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale, AnimationCurve curve)
    {
        return BeginScale(go, duration, scale, false, curve);
    }

    /// <summary>
    /// With sizeDelta the Vector2 is the target sizeDelta; without it, the target local scale
    /// (x, y) keeping the current z.
    /// </summary>
    public static TweenScale Begin(GameObject go, float duration, Vector2 scale, bool sizeDelta, AnimationCurve curve)
    {
        Vector3 target = scale;
        if (!sizeDelta)
        {
            target.z = go.transform.localScale.z;
        }
        return BeginScale(go, duration, target, sizeDelta, curve);
    }

    private static TweenScale BeginScale(GameObject go, float duration, Vector3 target, bool sizeDelta, AnimationCurve curve)
    {
        TweenScale tween = Begin<TweenScale>(go, duration);
        tween.m_SizeDelta = sizeDelta;
        tween.animationCurve = curve;
        tween.from = tween.value;
        tween.to = target;
        tween.SampleIfInstant();
        return tween;
    }
}
