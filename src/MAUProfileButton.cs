/*
 * Save-slot button whose look depends on whether MAUSavedGamesManager holds data for m_slotIndex.
 * Reset snaps every visual back to a starting layout, and SetEnable then fills it in for the
 * slot's state. SetHover and SetFocus tween the button between three sizes. When a focus or
 * unfocus tween finishes, OnFocusedSlot or OnUnFocusedSlot notifies MAUMain and runs the follow-up
 * animations. The delete icon slides in above the button only for a loaded slot while no gamepad
 * is in use. The tween field holds the last position tweener that moved the icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MAUProfileButton : MAUUIFocusable
{
    /// <summary>
    /// Targets of SetScale for the Normal, Over and Selected states. Reset writes 288 by 288
    /// directly instead of reading m_buttonNormal.
    /// </summary>
    public Vector2 m_buttonNormal = new Vector2(288f, 288f);
    public Vector2 m_buttonOver = new Vector2(384f, 384f);
    public Vector2 m_buttonSelected = new Vector2(744f, 744f);
    public Image m_particles;
    public Image m_symbol;
    public GameObject m_deleteIcon;
    public Text m_text;
    public AnimationCurve m_animCurve;
    public AnimationCurve m_animSymbolIn;
    public AnimationCurve m_animSymbolOut;
    public AnimationCurve m_animText;
    public Image fade;

    public int m_slotIndex;
	private RectTransform rectTransform;
    private TweenPosition tween;

    public enum Scale
    {
        Normal,
        Over,
        Selected
    }

    /// <summary>
    /// Looked up on every read, so it follows slot loads and deletions without a refresh.
    /// </summary>
    public bool isSlotLoaded
    {
        get { return MAUSavedGamesManager.Instance.GetSlot(m_slotIndex) != null; }
    }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void Reset()
    {
        // Covers inactive children and this object. Every tweener is stopped and its delay
        // cleared, so none keeps running over the values set below.
        Tweener[] tweeners = gameObject.GetComponentsInChildren<Tweener>(true);

        if (tweeners != null)
        {
            for (int i = 0; i < tweeners.Length; i++)
            {
                tweeners[i].enabled = false;
                tweeners[i].delay = 0f;
            }
        }

        tweeners = gameObject.GetComponents<Tweener>();

        if (tweeners != null)
        {
            for (int i = 0; i < tweeners.Length; i++)
            {
                tweeners[i].enabled = false;
                tweeners[i].delay = 0f;
            }
        }

        // Back to a 288 by 288 button at x 2000, with the delete icon hidden at y -60.
        rectTransform.anchoredPosition = new Vector2(2000, 0);
        rectTransform.sizeDelta = new Vector2(288, 288);
        rectTransform.localScale = Vector3.one;

        RectTransform delIconRect = m_deleteIcon.GetComponent<RectTransform>();
        delIconRect.anchoredPosition = new Vector2(0f, -60f);
        m_deleteIcon.SetActive(false);

        m_particles.color = Color.white;
        m_symbol.color = Color.white;
        m_symbol.rectTransform.localScale = Vector3.one;
        // White times (1,1,1,0) is white with zero alpha, so the text starts invisible.
        m_text.color = Color.white * new Color(1, 1, 1, 0);
        m_text.rectTransform.localScale = Vector3.one;
        fade.color = Color.clear;
    }

    public void SetEnable()
    {
        // Loaded slots show the symbol and particles; empty slots show the NewPlayer text instead.
        m_symbol.color = isSlotLoaded ? Color.white : new Color(1, 1, 1, 0);

        Animator anim = m_particles.GetComponent<Animator>();
        // Starts the particle loop at a random normalized time, so several buttons do not play it
        // in step.
        anim.Play("Play", 0, UnityEngine.Random.Range(0f, 1f));
        m_particles.color = isSlotLoaded ? Color.white : new Color(1, 1, 1, 0);

        m_text.color = !isSlotLoaded ? Color.white : new Color(1, 1, 1, 0);
        m_text.font = MAUWorld.Instance.UIController.GetLanguageFont();
        m_text.fontSize = 46;
        m_text.text = MAUWorld.Instance.Script.GetGeneralStringText("NewPlayer", string.Empty);

        TweenScale tween = TweenScale.Begin(m_text.gameObject, 0.20f, Vector3.one, m_animText);
        tween.delay = 0f;

        SetScale(Scale.Normal);
    }

    public void SetFocus(bool focus, bool forceNormalScale = false)
    {
        if (focus)
        {
            TweenScale tween = SetScale(Scale.Selected);
            tween.onFinished.Add(new EventDelegate(new EventDelegate.Callback(OnFocusedSlot), true));

            TweenAlphaUIText tweenText = TweenAlphaUIText.Begin(m_text.gameObject, 0.2f, 0f);
            tweenText.delay = 0f;
        }
        else
        {
            TweenScale tween;

            // With a gamepad, the slot just left settles at the Over size unless forceNormalScale
            // is set. Either shrink starts after 0.3 s.
            if (MAUGamePad.Instance.GamepadEnabled && !forceNormalScale)
                tween = SetScale(Scale.Over, 0.3f);
            else
                tween = SetScale(Scale.Normal, 0.3f);

            tween.onFinished.Add(new EventDelegate(new EventDelegate.Callback(OnUnFocusedSlot), true));

            HideDelete(true);

            // For an empty slot, the particles fade out after 0.3 s while the symbol shrinks and
            // fades over 0.25 s, reversing what OnFocusedSlot showed.
            if (!isSlotLoaded)
            {
                // Particles
                TweenAlphaUI tweenParticles = TweenAlphaUI.Begin(m_particles.gameObject, 0.4f, 0f);
                tweenParticles.delay = 0.3f;

                // Symbol
                TweenScale.Begin(m_symbol.gameObject, 0.25f, Vector3.zero, m_animSymbolOut).delay = 0f;
                TweenAlphaUI.Begin(m_symbol.gameObject, 0.25f, 0f).delay = 0f;
            }
        }
    }

    public void SetHover(bool isOver)
    {
        if (isOver)
        {
            SetScale(Scale.Over);
            TweenScale.Begin(m_text.gameObject, 0.20f, Vector3.one * 1.25f, m_animText).delay = 0f;
        }
        else
        {
            SetScale(Scale.Normal);
            TweenScale.Begin(m_text.gameObject, 0.20f, Vector3.one, m_animText).delay = 0f;
        }
    }

    /// <summary>
    /// Starts a 0.2 s tween toward the size of the state, using m_animCurve, after delay seconds.
    /// It returns the tween so callers can hook onFinished, and returns null only for a value
    /// outside the three states.
    /// </summary>
    private TweenScale SetScale(Scale scale, float delay = 0f)
    {
        TweenScale tween = null;
        switch (scale)
        {
            case Scale.Normal:
                tween = TweenScale.Begin(gameObject, 0.2f, m_buttonNormal, true, m_animCurve);
                break;
            case Scale.Over:
                tween = TweenScale.Begin(gameObject, 0.2f, m_buttonOver, true, m_animCurve);
                break;
            case Scale.Selected:
                tween = TweenScale.Begin(gameObject, 0.2f, m_buttonSelected, true, m_animCurve);
                break;
        }
        if (tween != null)
        {
            tween.delay = delay;
        }
        return tween;
    }

    private void OnFocusedSlot()
    {
        MAUMain.Instance.OnFocusedSlot();

        if (!isSlotLoaded)
        {
            // Particles
            TweenAlphaUI tweenParticles = TweenAlphaUI.Begin(m_particles.gameObject, 0.3f, 1f);
            tweenParticles.delay = 0f;

            // Symbol
            TweenAlphaUI tweenSymbol = TweenAlphaUI.Begin(m_symbol.gameObject, 0.3f, 1f);
            tweenSymbol.delay = 0.3f;
            // Scale is set to zero first, so the symbol grows from nothing once its 0.3 s delay
            // has passed.
            m_symbol.transform.localScale = Vector3.zero;
            TweenScale tweenScale = TweenScale.Begin(m_symbol.gameObject, 0.50f, Vector3.one, m_animSymbolIn);
            tweenScale.delay = 0.3f;
        }

        // The delete icon slides in only for a loaded slot without a gamepad; otherwise it is
        // hidden at once.
        if (MAUGamePad.Instance.GamepadEnabled == true)
        {
            HideDelete(false);
        }
        else if (isSlotLoaded)
        {
            ShowDelete(true);
        }
        else
        {
            HideDelete(false);
        }
    }

    private void OnUnFocusedSlot()
    {
        MAUMain.Instance.OnUnFocusedSlot();

        if (!isSlotLoaded)
        {
            // Without a gamepad, the text scale snaps back to one through a zero-length tween
            // before the text fades back in after 0.2 s.
            if (MAUGamePad.Instance.GamepadEnabled == false)
                TweenScale.Begin(m_text.gameObject, 0f, Vector3.one, null).delay = 0f;

            // Texto
            TweenAlphaUIText tweenText = TweenAlphaUIText.Begin(m_text.gameObject, 0.2f, 1f);
            tweenText.delay = 0.2f;
        }
    }

    /// <summary>
    /// Alpha 0 clears the overlay, while FadeOut takes it to 0.8. The delay argument stands where
    /// the other Begin calls put the duration.
    /// </summary>
    public void FadeIn(float delay = 0.2f)
    {
        if (fade != null)
        {
            TweenAlphaUI.Begin(fade.gameObject, delay, 0f);
        }
    }

    public void FadeOut(float delay = 0.2f)
    {
        if (fade != null)
        {
            TweenAlphaUI.Begin(fade.gameObject, delay, 0.8f);
        }
    }

    public void ShowDelete(bool animated = true)
    {
        if (animated)
        {
            StartCoroutine(ShowDelete_Coroutine());
        }
        else
        {
            RectTransform delIconRect = m_deleteIcon.GetComponent<RectTransform>();
            delIconRect.anchoredPosition = new Vector2(0f, 50f);

            // Stops the cached or attached position tweener, so a slide in progress cannot move
            // the icon away from y 50.
            if (tween == null)
            {
                tween = m_deleteIcon.GetComponent<TweenPosition>();
            }
            if (tween != null)
            {
                tween.enabled = false;
            }

            m_deleteIcon.SetActive(true);
        }
    }

    private IEnumerator ShowDelete_Coroutine()
    {
        yield return new WaitForSeconds(0.3f);
        RectTransform delIconRect = m_deleteIcon.GetComponent<RectTransform>();
        delIconRect.anchoredPosition = new Vector2(0f, -50f);

        m_deleteIcon.SetActive(true);

        // Slides to half the button's current height plus 50, so a 744-high button gives y 422.
        // The loop then waits frame by frame until the tweener's enabled flag goes false.
        tween = TweenPositionUI.Begin(m_deleteIcon, 0.15f, new Vector3(0f, (rectTransform.sizeDelta.y / 2) + 50, 0f));

        while (tween.enabled)
        {
            yield return true;
        }
    }

    /// <summary>
    /// StopAllCoroutines also ends any hide coroutine already running, since it stops every
    /// coroutine of this component.
    /// </summary>
    public void HideDelete(bool animated = true)
    {
        // A show still waiting to slide in would bring the icon back after this hide.
        StopAllCoroutines();

        if (animated)
        {
            StartCoroutine(HideDelete_Coroutine());
        }
        else
        {
            RectTransform delIconRect = m_deleteIcon.GetComponent<RectTransform>();
            delIconRect.anchoredPosition = new Vector2(0f, -50f);

            if (tween == null)
            {
                tween = m_deleteIcon.GetComponent<TweenPosition>();
            }
            if (tween != null)
            {
                tween.enabled = false;
            }

            m_deleteIcon.SetActive(false);
        }
    }

    private IEnumerator HideDelete_Coroutine()
    {
        // An icon that is already hidden has nothing to slide away.
        if (!m_deleteIcon.activeSelf)
        {
            yield break;
        }

        // Slides to half the height minus 50, which is 322 for a 744-high button. The icon is
        // deactivated only after the tween ends.
        tween = TweenPositionUI.Begin(m_deleteIcon, 0.15f, new Vector3(0f, (rectTransform.sizeDelta.y / 2) - 50, 0f));

        while (tween.enabled)
        {
            yield return true;
        }

        m_deleteIcon.SetActive(false);
    }
}
