/*
 * Scales an exit's mask object in response to broadcast events, matching events to this thumb by
 * its GameObject name. 540 is the full size, 270 the small size and zero means hidden, with
 * timings and curves read from the manager. Listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class MAUExitThumb : MonoBehaviour
{
    public MAUExitThumbsManager manager;
    public GameObject maskObject;

    TweenScale tween;

    private void Start()
    {
        MAUMessaging.AddListener(GameEvent.ShowExitThumb, new MAUMessaging.Callback(OnShowExitThumb));
        MAUMessaging.AddListener(GameEvent.HideExitThumb, new MAUMessaging.Callback(OnHideExitThumb));
        MAUMessaging.AddListener(GameEvent.ShowSmallExitThumb, new MAUMessaging.Callback(OnShowSmallExitThumb));
        MAUMessaging.AddListener(GameEvent.ActiveGamepadHotspotUI, new MAUMessaging.Callback(OnActiveGamepadHotspotUI));
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ShowExitThumb, new MAUMessaging.Callback(OnShowExitThumb));
        MAUMessaging.RemoveListener(GameEvent.HideExitThumb, new MAUMessaging.Callback(OnHideExitThumb));
        MAUMessaging.RemoveListener(GameEvent.ShowSmallExitThumb, new MAUMessaging.Callback(OnShowSmallExitThumb));
        MAUMessaging.RemoveListener(GameEvent.ActiveGamepadHotspotUI, new MAUMessaging.Callback(OnActiveGamepadHotspotUI));
    }

    /// <summary>
    /// Opens only the thumb whose name equals the string in the first parameter and leaves the
    /// others as they are.
    /// </summary>
    private bool OnShowExitThumb(GameEvent gameEvent, params object[] param)
    {
        if (param != null && param.Length > 0)
        {
            string entry = (string)param[0];

            if (entry == name)
                tween = TweenScale.Begin(maskObject, manager.openAnimationTime, new Vector3(540, 540, 1), manager.openAnimationCurve);
        }

        return false;
    }

    /// <summary>
    /// Every thumb with a positive x scale shrinks to zero; thumbs already at zero start no tween.
    /// </summary>
    private bool OnHideExitThumb(GameEvent gameEvent, params object[] param)
    {
        if (maskObject.transform.localScale.x > 0)
            tween = TweenScale.Begin(maskObject, manager.closeAnimationTime, Vector3.zero, manager.closeAnimationCurve);
        
        return false;
    }

    /// <summary>
    /// Needs exactly a name and a bool: the matching thumb grows to the small size when the bool is
    /// true, and every other case, including all non-matching thumbs, closes to zero.
    /// </summary>
    private bool OnShowSmallExitThumb(GameEvent gameEvent, params object[] param)
    {
        if (param != null && param.Length == 2)
        {
            string entry = (string)param[0];
            bool show = (bool)param[1];

            if (entry == name && show)
                tween = TweenScale.Begin(maskObject, manager.openAnimationTime, new Vector3(270, 270, 1), manager.openAnimationCurve);
            else
                tween = TweenScale.Begin(maskObject, manager.closeAnimationTime, Vector3.zero, manager.closeAnimationCurve);
        }

        return false;
    }


    /// <summary>
    /// The thumb named by the hotspot's exitName opens fully; any other thumb larger than the small
    /// size drops back to 270, while hidden or small ones stay as they are.
    /// </summary>
    private bool OnActiveGamepadHotspotUI(GameEvent gameEvent, params object[] param)
    {
        if (param != null && param.Length > 0)
        {
            MAUGamePadUIHotspot uiObject = (MAUGamePadUIHotspot)param[0];

            if (!string.IsNullOrEmpty(uiObject.exitName) && uiObject.exitName == name)
                tween = TweenScale.Begin(maskObject, manager.openAnimationTime, new Vector3(540, 540, 1), manager.openAnimationCurve);
            else if (maskObject.transform.localScale.x > 270f)
                tween = TweenScale.Begin(maskObject, manager.closeAnimationTime, new Vector3(270, 270, 1), manager.closeAnimationCurve);
        }

        return false;
    }
}
