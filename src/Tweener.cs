using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the tween components (NGUI style). A subclass's static Begin gets or adds the component
/// on an object, takes the current value as the start and restarts it. Each Update moves the
/// factor on by Time.deltaTime / duration, after waiting delay seconds from the first Update, and
/// writes the value through OnUpdate (the factor goes through animationCurve when there is one).
/// At the end the component disables itself, so callers can poll enabled, and calls onFinished,
/// dropping the one-shot delegates. Runs once; a zero duration applies the end value in Begin.
/// </summary>
public abstract class Tweener : MonoBehaviour
{
    #region Properties

    /// <summary>
    /// Seconds to wait, counted from the first Update after Begin. Begin keeps the last delay.
    /// </summary>
    public float delay;

    public float duration = 1.0f;

    /// <summary>
    /// Maps the normalized time (0 to 1) to the factor given to OnUpdate. Null means linear. Begin
    /// clears it.
    /// </summary>
    public AnimationCurve animationCurve;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool m_Started;
    private float m_StartTime;
    private float m_Factor;

    #endregion

    #region Begin

    /// <summary>
    /// Gets or adds the tween of type T on the object and makes it start again with the given
    /// duration. The subclass then sets from and to and calls SampleIfInstant.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : Tweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null)
        {
            tween = go.AddComponent<T>();
        }

        tween.duration = duration;
        tween.animationCurve = null;
        tween.onFinished.Clear();
        tween.m_Started = false;
        tween.m_Factor = 0.0f;
        tween.enabled = true;
        return tween;
    }

    /// <summary>
    /// A zero duration writes the end value at once and disables the tween without calling
    /// onFinished, so e.g. TweenAlpha.Begin(go, 0f, 0f) snaps the alpha even if the object is
    /// deactivated right after.
    /// </summary>
    protected void SampleIfInstant()
    {
        if (duration <= 0.0f)
        {
            Sample(1.0f);
            enabled = false;
        }
    }

    #endregion

    #region Update

    protected void Update()
    {
        float time = Time.time;
        float deltaTime = Time.deltaTime;

        // The delay counts from the first frame this tween runs; that frame writes the start value.
        if (!m_Started)
        {
            m_Started = true;
            m_StartTime = time + delay;
            deltaTime = 0.0f;
        }

        if (time < m_StartTime)
        {
            return;
        }

        m_Factor = Mathf.Min(1.0f, m_Factor + ((duration > 0.0f) ? deltaTime / duration : 1.0f));
        Sample(m_Factor);

        if (m_Factor >= 1.0f)
        {
            Finish();
        }
    }

    private void Sample(float time)
    {
        float factor = Mathf.Clamp01(time);
        if (animationCurve != null)
        {
            factor = animationCurve.Evaluate(factor);
        }
        OnUpdate(factor);
    }

    /// <summary>
    /// Disables the tween and calls the onFinished delegates. A delegate may restart this tween
    /// (Begin clears the list); the ones that are not one-shot are kept for the next end.
    /// </summary>
    private void Finish()
    {
        enabled = false;

        List<EventDelegate> finished = onFinished;
        onFinished = new List<EventDelegate>();

        for (int i = 0; i < finished.Count; i++)
        {
            if (finished[i] != null)
            {
                finished[i].Execute();
            }
        }

        for (int i = 0; i < finished.Count; i++)
        {
            if (finished[i] != null && !finished[i].oneShot && !onFinished.Contains(finished[i]))
            {
                onFinished.Add(finished[i]);
            }
        }
    }

    /// <summary>
    /// Writes the value for the factor: 0 is from, 1 is to (a curve may go beyond).
    /// </summary>
    protected abstract void OnUpdate(float factor);

    #endregion
}
