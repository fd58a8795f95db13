/*
 * Menu button drawn as two stacked images: the object's own Image shows spriteUnfocus and a
 * stretched child Image shows spriteFocus. The focus and unfocus effects cross-fade their alphas
 * on top of the base scale tweens. With dynamicRaycastZone, only a transparent child, centred and
 * as wide as textWidth, receives pointer hits. Sprites come from an MAUMenuButtonLanguage set
 * through SetButtonLanguage, or otherwise from the stored fields, and are repainted on each
 * OnShow.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
public class MAUMenuButtonImage : MAUMenuButton
{
    #region Properties

    public bool dynamicRaycastZone;
    public Sprite spriteUnfocus;
    public Sprite spriteFocus;

    public int textWidth;

    private RectTransform rectTransformOverGO;
    private RectTransform rectTransformButtonRaycastGO;

    private Image imageUnfocus;
    private Image imageFocus;
    private Image imageButtonRaycast;

    private MAUMenuButtonLanguage buttonLanguage;

    /// <summary>
    /// With a raycast zone this returns the zone child, whose width follows textWidth, rather than
    /// the whole button.
    /// </summary>
    public override RectTransform FinalRectTransform {  get{ if(this.dynamicRaycastZone && this.imageButtonRaycast != null) return  this.rectTransformButtonRaycastGO; return RectTransform; } }
    /// <summary>
    /// Reads the zone's width, so it only works when dynamicRaycastZone created the zone.
    /// </summary>
    public float TextWidth {  get { return rectTransformButtonRaycastGO.sizeDelta.x; } }

    #endregion

    #region Construction

    /// <summary>
    /// base.Initialize does not set initialized for this subclass, so Initialized is still false
    /// below. This setup therefore runs on the first call only and ends by setting the flag.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (!Initialized)
        {
            this.imageUnfocus = GetComponent<Image>();
            this.imageUnfocus.preserveAspect = true;

            // Default
            if (this.isActiveAndEnabled)
            {
                // Zero-length tweens snap the alpha to 1 and the scale to initialScale at once.
                TweenAlphaUI.Begin(gameObject, 0f, 1f);

                TweenScale.Begin(this.gameObject, 0, this.initialScale);
            }

            // Anchors from 0 to 1 with a zero sizeDelta stretch the focus image over the whole
            // button, and as a child it draws over the parent's image.
            GameObject overGO = new GameObject("CALVETIAMenuButton_imageFocus", new System.Type[] { typeof(RectTransform) });

            overGO.transform.SetParent(this.gameObject.transform);
            this.rectTransformOverGO = overGO.GetComponent<RectTransform>();
            this.rectTransformOverGO.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            this.rectTransformOverGO.pivot = new Vector2(0.5f, 0.5f);
            this.rectTransformOverGO.anchorMin = new Vector2(0.0f, 0.0f);
            this.rectTransformOverGO.anchorMax = new Vector2(1.0f, 1.0f);
            this.rectTransformOverGO.sizeDelta = new Vector2(0.0f, 0.0f);
            this.rectTransformOverGO.anchoredPosition = new Vector2(0.0f, 0.0f);
            this.imageFocus = overGO.AddComponent<Image>();
            this.imageFocus.preserveAspect = true;

            // Both sprite images stop taking raycasts so that only the zone does. The zone is
            // anchored at the horizontal centre with full height and zero width, and
            // PaintButtonGraphics sets its width. For example, textWidth 240 gives a 240-unit-wide
            // hit area centred on the button.
            if (dynamicRaycastZone)
            {
                // desactivamos the raycast target para el resto
                this.imageUnfocus.raycastTarget = false;
                this.imageFocus.raycastTarget = false;

                GameObject selectionGO = new GameObject("CALVETIAMenuButton_DynamicRaycastZone", new System.Type[] { typeof(RectTransform) });

                selectionGO.transform.SetParent(this.gameObject.transform);
                this.rectTransformButtonRaycastGO = selectionGO.GetComponent<RectTransform>();
                this.rectTransformButtonRaycastGO.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                this.rectTransformButtonRaycastGO.pivot = new Vector2(0.5f, 0.5f);
                this.rectTransformButtonRaycastGO.anchorMin = new Vector2(0.5f, 0.0f);
                this.rectTransformButtonRaycastGO.anchorMax = new Vector2(0.5f, 1.0f);
                this.rectTransformButtonRaycastGO.sizeDelta = new Vector2(0.0f, 0.0f);
                this.rectTransformButtonRaycastGO.anchoredPosition = new Vector2(0.0f, 0.0f);
                this.imageButtonRaycast = selectionGO.AddComponent<Image>();
                this.imageButtonRaycast.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
                this.imageButtonRaycast.preserveAspect = true;
                this.imageButtonRaycast.raycastTarget = true;
                this.imageButtonRaycast.sprite = null;
            }

            this.initialized = true;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void UpdateButtonLanguage(MAULanguage? language = null)
    {
        base.UpdateButtonLanguage(language);

        if(this.buttonLanguage != null)
        {
            this.buttonLanguage.UpdateButtonLanguage(language);
        }
    }

    

    /// <summary>
    /// The sprites are applied even when one is null, and the error is logged only after painting.
    /// </summary>
    public void UpdateButtonGraphics(Sprite focused, Sprite unfocused, int textWidth)
    {
        this.spriteFocus = focused;
        this.spriteUnfocus = unfocused;
        this.textWidth = textWidth;
        this.PaintButtonGraphics();

        if (focused == null || unfocused == null)
        {
            Debug.LogError("[CALVETIAMenuButton] No se ha podido encontrar el lenguaje " +  MAUWorld.Instance.LanguageManager.CurrentLanguageEnum.ToString() + " para el boton " + this.name);
        }
    }

    private void PaintButtonGraphics()
    {
        this.imageFocus.sprite = this.spriteFocus;
        this.imageUnfocus.sprite = this.spriteUnfocus;

        if (dynamicRaycastZone && imageButtonRaycast != null)
        {
            this.rectTransformButtonRaycastGO.sizeDelta = new Vector2(this.textWidth, this.rectTransformButtonRaycastGO.sizeDelta.y);
        }
    }

    /// <summary>
    /// base.OnShow first starts the unfocus or disabled fades. The sprites are then refreshed,
    /// through the language component when one is set.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();

        if(this.buttonLanguage != null)
        {
            this.buttonLanguage.UpdateButtonLanguage();
        }
        else
        {
            this.PaintButtonGraphics();
        }
    }

    #endregion

    #region Public Methods

    public override void OnClick()
    {
        base.OnClick();

        if (!isActiveAndEnabled)
        {
            return;            
        }
    }

    public override void OnFocus()
    {
        base.OnFocus();

        if (!isActiveAndEnabled)
        {
            return;
        }
    }

    public override void OnUnfocus()
    {
        base.OnUnfocus();

        if (!isActiveAndEnabled)
        {
            return;
        }
    }

    public override void OnPressed()
    {
        base.OnPressed();

        if (!isActiveAndEnabled)
        {
            return;
        }
    }

    public override void OnDisabled()
    {
        base.OnDisabled();

        if (!isActiveAndEnabled)
        {
            return;
        }
    }
    

    /// <summary>
    /// The focus image fades in over three quarters of animationTime, for example 0.075 s against
    /// 0.1 s for the fade-out, so it reaches full alpha before the other image is gone.
    /// </summary>
    public override void EffectOnFocus()
    {
        base.EffectOnFocus();

        TweenAlphaUI.Begin(this.imageUnfocus.gameObject, this.animationTime, 0.0f);
        TweenAlphaUI.Begin(this.imageFocus.gameObject, this.animationTime * 0.75f, 1.0f);
    }

    public override void EffectOnUnfocus()
    {
        base.EffectOnUnfocus();

        TweenAlphaUI.Begin(this.imageUnfocus.gameObject, this.animationTime * 0.75f, 1.0f);
        TweenAlphaUI.Begin(this.imageFocus.gameObject, this.animationTime, 0.0f);
    }

    /// <summary>
    /// Interactable is false only after its setter ran. Disabling through ButtonEnabled keeps it
    /// true and dims the unfocus image to 0.2, while Interactable false shows that image at full
    /// alpha.
    /// </summary>
    public override void EffectOnDisabled()
    {
        base.EffectOnDisabled();

        if (Interactable)
        {
            TweenAlphaUI.Begin(this.imageUnfocus.gameObject, this.animationTime, 0.2f);
            TweenAlphaUI.Begin(this.imageFocus.gameObject, this.animationTime,0.0f);
        }
        else
        {
            TweenAlphaUI.Begin(this.imageUnfocus.gameObject, this.animationTime, 1.0f);
            TweenAlphaUI.Begin(this.imageFocus.gameObject, this.animationTime, 0.0f);
        }
    }

    /// <summary>
    /// Once this is set, OnShow and UpdateButtonLanguage defer to this component instead of the
    /// stored sprites.
    /// </summary>
    public void SetButtonLanguage(MAUMenuButtonLanguage buttonLanguage)
    {
        this.buttonLanguage = buttonLanguage;
    }

    #endregion
}
