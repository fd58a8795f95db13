/*
 * Drives a radial veil shader on a UI image: a circle with a diameter and a centre, plus a minimum
 * alpha, which spotlights the active hotspot. Hotspot state messages choose the current hotspot.
 * When Enabled, showing a hotspot animates diameter, centre and alpha toward it. Hiding or
 * removing it animates back to maxDiameter at (0.5, 0.5) with full alpha. Update writes running
 * animations to the material and, once the position animation is done, keeps the centre on the
 * current hotspot. Hide and Show start the same animations regardless of Enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAURadialVeil : MonoBehaviour
{
    public bool Enabled;
    public MAUHotspotUI currentHotspot;
    public MAUEasingType easingType = MAUEasingType.CubicEaseInOut;
    public float time = 0.2f;
    public Vector2 offset = Vector2.zero;
    public float minAlpha = 0.3f;
    public float maxDiameter = 2.0f;

    /// <summary>
    /// limitX and limitY hold shader property ids, not limit values.
    /// </summary>
    private int MinAlphaId, diameterId, coordXId, coordYId, limitX, limitY;
    private MAUAnimatedFloat aniAlpha;
    private MAUAnimatedFloat aniDiameter;
    private MAUAnimatedVector2 aniPosition;
    public RectTransform rect;

    private Image imagePanel;
    private Material radialVeil;

    private MAUHotspotUI pendingHotspot;

    // Use this for initialization
    void Start()
    {
        // Start must run before SetAnimation or SetLimits, since both use the material and these
        // ids.
        MinAlphaId = Shader.PropertyToID("_MinAlpha");
        diameterId = Shader.PropertyToID("_Diameter");
        coordXId = Shader.PropertyToID("_CoordX");
        coordYId = Shader.PropertyToID("_CoordY");
        limitX = Shader.PropertyToID("_LimitX");
        limitY = Shader.PropertyToID("_LimitY");


        rect = GetComponent<RectTransform>();
        imagePanel = GetComponent<Image>();
        radialVeil = imagePanel.material;
        // The starting values match the resting state that Hide animates to: full alpha and
        // diameter 2 centred at (0.5, 0.5).
        radialVeil.SetFloat(MinAlphaId, 1.0f);
        radialVeil.SetFloat(diameterId, 2.0f);

        radialVeil.SetFloat(coordXId, 0.5f);
        radialVeil.SetFloat(coordYId, 0.5f);

        radialVeil.SetFloat(limitX, 0.0f);
        radialVeil.SetFloat(limitY, 0.0f);

        MAUMessaging.AddListener(GameEvent.HotspotUIStateChange, OnHotspotUIStateChange, false);
        MAUMessaging.AddListener(GameEvent.HotspotUIRemoved, OnHotspotUIRemoved, false);
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.HotspotUIRemoved, OnHotspotUIRemoved);
        MAUMessaging.RemoveListener(GameEvent.HotspotUIStateChange, OnHotspotUIStateChange);
    }

    Vector2 GetHotspotCoord(MAUHotspotUI hsUI)
    {
        // The hotspot's anchored position plus offset, divided by this rect's size; e.g. x 480
        // with width 1920 gives 0.25.
        return new Vector2((hsUI.rect.anchoredPosition.x + offset.x) / rect.GetWidth(),
            (hsUI.rect.anchoredPosition.y + offset.y) / rect.GetHeight());
    }

    // Update is called once per frame
    void Update()
    {
        ControlAnimation();
    }

    void ControlAnimation()
    {

        if (aniDiameter != null && !aniDiameter.IsDone)
        {
            radialVeil.SetFloat(diameterId, aniDiameter.Value);
        }
        if (aniAlpha != null && !aniAlpha.IsDone)
        {
            radialVeil.SetFloat(MinAlphaId, aniAlpha.Value);
        }

        if (aniPosition != null && !aniPosition.IsDone)
        {
            if (currentHotspot != null)
            {
                Vector2 coord = GetHotspotCoord(currentHotspot);

                // Corrects the interpolated centre for hotspot movement during the animation.
                // Example: EndValue 0.6, current coord 0.5, half elapsed, Value 0.55 gives 0.55 -
                // 0.05 = 0.50; at completion the result equals the current coord.
                Vector2 interceptionCeroElapsed = (aniPosition.EndValue - coord) * aniPosition.ElapsedPerOne;
                Vector2 finalValue = aniPosition.Value - interceptionCeroElapsed;

                radialVeil.SetFloat(coordXId, finalValue.x);
                radialVeil.SetFloat(coordYId, finalValue.y);
            }
            else
            {
                radialVeil.SetFloat(coordXId, aniPosition.Value.x);
                radialVeil.SetFloat(coordYId, aniPosition.Value.y);
            }
        }
        else if (currentHotspot != null)
        {
            Vector2 coord = GetHotspotCoord(currentHotspot);
            radialVeil.SetFloat(coordXId, coord.x);
            radialVeil.SetFloat(coordYId, coord.y);
        }
    }

    public void SetAnimation(float targetDiameter, Vector2 targetPosition)
    {
        float startDiameter = radialVeil.GetFloat(diameterId);
        // Diameter and alpha use easingType, set through the initializer; position stays linear.
        aniDiameter = new MAUAnimatedFloat(startDiameter, targetDiameter, time, MAUEasingType.Linear) { EasingType = easingType };

        Vector2 startPosition = new Vector2(radialVeil.GetFloat(coordXId), radialVeil.GetFloat(coordYId));
        aniPosition = new MAUAnimatedVector2(startPosition,
            targetPosition, time, MAUEasingType.Linear) { EasingType = MAUEasingType.Linear };

        float targetAlpha = minAlpha;
        // Full alpha only when the target equals maxDiameter exactly; any other diameter, such as
        // a hotspot's shadowFocusDiameter, targets minAlpha.
        if (targetDiameter == maxDiameter)
        {
            targetAlpha = 1.0f;
        }
        float startAlpha = radialVeil.GetFloat(MinAlphaId);
        aniAlpha = new MAUAnimatedFloat(startAlpha, targetAlpha, time, MAUEasingType.Linear) { EasingType = easingType };
    }

    bool OnHotspotUIStateChange(GameEvent gameEvent, object[] param)
    {
        // Expects [hotspot, state]; Hidden and Visible states change nothing.
        if (param.Length == 2)
        {
            MAUHotspotUI hsUI = (MAUHotspotUI)param[0];
            switch ((UIElementState)param[1])
            {
                case UIElementState.Hidden:
                    break;
                case UIElementState.Visible:
                    break;
                case UIElementState.Showing:
                    // The current hotspot is recorded even when not Enabled, so Show can focus it
                    // later.
                    currentHotspot = hsUI;
                    if (Enabled)
                    {
                        SetAnimation(currentHotspot.Hotspot.shadowFocusDiameter, GetHotspotCoord(currentHotspot));
                    }
                    break;
                case UIElementState.Hidding:
                    // Hiding a hotspot other than the current one leaves the veil as it is.
                    if (hsUI == currentHotspot)
                    {
                        currentHotspot = null;
                        if (Enabled)
                        {
                            SetAnimation(maxDiameter, new Vector2(0.5f, 0.5f));
                        }
                    }
                    break;
            }
        }
        return false;
    }
    bool OnHotspotUIRemoved(GameEvent gameEvent, object[] param)
    {
        if (param.Length == 1)
        {
            MAUHotspotUI hsUI = (MAUHotspotUI)param[0];
            // Removing the focused hotspot clears both references and, when Enabled, opens the
            // veil back to the centre.
            if (currentHotspot == hsUI || pendingHotspot == hsUI)
            {
                currentHotspot = null;
                pendingHotspot = null;
                if (Enabled)
                {
                    SetAnimation(maxDiameter, new Vector2(0.5f, 0.5f));
                }
            }
        }
        return false;
    }

    public void SetLimits(float x, float y)
    {
        // Values go straight to _LimitX and _LimitY, which Start sets to 0.
        radialVeil.SetFloat(limitX, x);
        radialVeil.SetFloat(limitY, y);
    }

    public void Hide()
    {
        SetAnimation(maxDiameter, new Vector2(0.5f, 0.5f));
    }

    public void Show()
    {
        if (currentHotspot != null)
        {
            SetAnimation(currentHotspot.Hotspot.shadowFocusDiameter, GetHotspotCoord(currentHotspot));
        }
    }
}
