using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Volume slider of the audio window. The value runs from 0 to 1 (the range of
/// MAUSoundController.SetVolume) in steps of <see cref="step"/>. The +/- buttons and the gamepad
/// D-pad move it; each change that comes from them is reported through onValueChanged, which the
/// window wires to its On*ValueChanged methods. Setting CurrentValue from code only syncs the bar.
/// </summary>
public class MAUMenuSlider : MonoBehaviour
{
    #region Properties

    [Serializable]
    public class SliderEvent : UnityEvent<MAUMenuSlider>
    {
    }

    public float step = 0.1f;

    /// <summary>
    /// Bar scaled on X by the value (pivot on its left edge).
    /// </summary>
    public RectTransform fill;

    /// <summary>
    /// Time the bar takes to reach a new value when the change is animated.
    /// </summary>
    public float animationTime = 0.1f;

    public SliderEvent onValueChanged = new SliderEvent();

    private float currentValue;

    public float CurrentValue
    {
        get { return currentValue; }

        set
        {
            currentValue = Mathf.Clamp01(value);

            UpdateFill(false);
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// One step up. The buttons pass animated = true; the gamepad auto-repeat (one step every
    /// 0.075 s) passes false, so the bar follows at once.
    /// </summary>
    public void IncrementValue(bool animated)
    {
        ChangeValue(1, animated);
    }

    /// <summary>
    /// One step down; see IncrementValue.
    /// </summary>
    public void DecrementValue(bool animated)
    {
        ChangeValue(-1, animated);
    }

    #endregion

    #region Private Methods

    private void ChangeValue(int steps, bool animated)
    {
        float stepSize = step > 0.0f ? step : 0.1f;

        // Snaps to the step grid, so 0.8 plus two steps is exactly 1 and not 1.0000001.
        float newValue = Mathf.Clamp01(Mathf.Round((currentValue + steps * stepSize) / stepSize) * stepSize);

        if (Mathf.Approximately(newValue, currentValue))
        {
            return;
        }

        currentValue = newValue;

        UpdateFill(animated);

        if (onValueChanged != null)
        {
            onValueChanged.Invoke(this);
        }
    }

    private void UpdateFill(bool animated)
    {
        if (fill == null)
        {
            return;
        }

        Vector3 scale = new Vector3(currentValue, fill.localScale.y, fill.localScale.z);

        if (animated && animationTime > 0.0f && fill.gameObject.activeInHierarchy)
        {
            TweenScale.Begin(fill.gameObject, animationTime, scale);
        }
        else
        {
            fill.localScale = scale;
        }
    }

    #endregion
}
