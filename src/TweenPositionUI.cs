/*
 * Runs the same straight-line move on a UI element's anchored position, measured from its anchors
 * rather than the parent's origin; the z of each point is dropped, and a start read from the
 * element has z 0.
 */
using UnityEngine;

/// <summary>
/// Tweens RectTransform.anchoredPosition (x and y of the given position) instead of the local
/// position.
/// </summary>
public class TweenPositionUI : TweenPosition
{
    private RectTransform m_RectTransform;

    public override Vector3 value
    {
        get
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            return m_RectTransform.anchoredPosition;
        }
        set
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            m_RectTransform.anchoredPosition = value;
        }
    }

    /// <summary>
    /// Hides the base Begin so that the call adds this type and reads its start from the anchored
    /// position.
    /// </summary>
    public new static TweenPositionUI Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPositionUI tween = Begin<TweenPositionUI>(go, duration);
        tween.from = tween.value;
        tween.to = pos;
        tween.SampleIfInstant();
        return tween;
    }
}
