using UnityEngine;

/// <summary>
/// Moves and turns the object from where it is when begun to the world position and rotation of
/// a target Transform (read every frame, so a moving target is followed).
/// </summary>
public class TweenTransform : Tweener
{
    public Transform to;

    private Vector3 m_FromPosition;
    private Quaternion m_FromRotation;

    protected override void OnUpdate(float factor)
    {
        if (to == null)
        {
            return;
        }
        transform.position = m_FromPosition + (to.position - m_FromPosition) * factor;
        transform.rotation = Quaternion.Slerp(m_FromRotation, to.rotation, factor);
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform to)
    {
        TweenTransform tween = Begin<TweenTransform>(go, duration);
        tween.m_FromPosition = go.transform.position;
        tween.m_FromRotation = go.transform.rotation;
        tween.to = to;
        tween.SampleIfInstant();
        return tween;
    }
}
