/*
 * A self-timed variant of the dialog balloon: it scales and fades in, stays up, fades out and then
 * clears its building flag, all inside its own ShowBalloon coroutine. Show derives the timings
 * from the text length, and HideNow cuts the sequence short with a 0.3 s fade-out. The gamepad
 * prompt methods and the reveal handler are overridden to do nothing, so the visibility here comes
 * from the alpha tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MAUDialogCanvasDemo : MAUDialogCanvas
{
    [HideInInspector] 
    public bool ending;
    /// <summary>
    /// Fade duration in seconds for the alpha tweens, 30 percent of showingTime.
    /// </summary>
    private float fadeNormalizedTime;
    /// <summary>
    /// Seconds for the scale tween and the basis of the fade-out start.
    /// </summary>
    private float showingTime;
    private Coroutine showBalloonRoutine;

    #region Main

    public override void Show(string dialog, Vector2? fixedPosition = null, float fixedWidth = 0,
        BallonPeakPosition peak = BallonPeakPosition.NoPeak, float offsetPercent = 0.2f)
    {
        ending = false;
        // At 0.1 s per character, 40 characters give 4 s of showing time and a 1.2 s fade.
        showingTime = 0.1f * dialog.Length;
        fadeNormalizedTime = showingTime * 0.3f;
        
        // Hide is not called first, unlike the base Show; a balloon coroutine still running is
        // stopped instead.
        if(showBalloonRoutine != null)
        {
            this.StopCoroutine(showBalloonRoutine);
        }
        this.buildingBalloon = true;
        showBalloonRoutine = this.StartCoroutine(this.ShowBalloon(dialog, fixedPosition, fixedWidth, peak, offsetPercent));
    }
    
    /// <summary>
    /// Clears only the building flag and does not touch visibility, which the tweens in ShowBalloon
    /// and HideNow handle.
    /// </summary>
    public override void Hide()
    {
        this.buildingBalloon = false;
    }
    
    public void HideNow()
    {
        // The sequence is stopped before the fade-out, so a fade-in still pending in it cannot
        // override the 0.3 s fade to alpha 0.
        this.buildingBalloon = false;
        // Stops the running ShowBalloon coroutine, if any, through its stored reference.
        if(showBalloonRoutine != null)
        {
            this.StopCoroutine(showBalloonRoutine);
            showBalloonRoutine = null;
        }
        
        TweenAlphaUI.Begin(this.imageBalloon.gameObject, 0.3f, 0);
        TweenAlphaUIText.Begin(this.text.gameObject, 0.3f, 0);
    }

    #endregion

    #region Balloon Show

    /// <summary>
    /// Shows the balloon animation.
    /// </summary>
    /// <returns>The balloon animation.</returns>
    /// <param name="dialog">Dialog.</param>
    /// <param name="fixedPosition">Fixed position.</param>
    /// <param name="fixedWidth">Fixed width.</param>
    /// <param name="peak">Indicates the side ou balloon peak</param>
    /// <param name="offsetPercent">Percent balloon peak offset in dialog size</param>
    private IEnumerator ShowBalloon(string dialog, Vector2? fixedPosition = null, 
        float fixedWidth = 0, BallonPeakPosition peak = BallonPeakPosition.NoPeak, float offsetPercent = 0.2f)
    {
        // The layout steps match the base class up to positioning; after that a timed tween
        // sequence replaces the base reveal and prompt.
        text.font = MAUWorld.Instance.UIController.GetLanguageFont();
        text.fontSize = MAUWorld.Instance.UIController.GetLanguageFontSizeSmall();
        text.rectTransform.anchoredPosition = MAUWorld.Instance.UIController.GetLanguageFontOffset();
        text.lineSpacing = MAUWorld.Instance.UIController.GetLanguageFontLineSpacing();
        padding =MAUWorld.Instance.UIController.GetLanguageFontPadding();
        
        this.SelectPreferredBallonSize(dialog, fixedWidth);
        
        yield return null;
        text.text = dialog;
        yield return null;

        float optimusWidth = 0.0f;
        int MAX_ITERATIONS = 10;
        int iteration = 0;
        while(true)
        {
            if(iteration >= MAX_ITERATIONS)
            {
                Debug.Log("[MAUDialogCanvas] No se ha conseguido encontrar un ajuste de texto adecuado");

                layoutElement.preferredWidth = optimusWidth * 1.1f;
                yield return null;

                break;
            }

            ++iteration;
            bool optimusReached = MAUGUIUtils.CalculateMultilineTextOptimusWidth(this.text, out optimusWidth);
            layoutElement.preferredWidth = optimusWidth;           
            if(optimusReached == false)
            {
                yield return null;
                continue;
            }
            else
            {
                yield return null;
                if(MAUGUIUtils.CalculateMultilineTextOptimusWidth(this.text, out optimusWidth) == true)
                {
                    break;
                }
            }
        }

        this.CalculateSize(dialog);
        this.text.text = dialog;
        this.CalculatePosition(fixedPosition);

        yield return null;
        this.currentPeak = peak;
        this.currentPeakOffsetPercent = offsetPercent;
        if(MAUInventoryManager.Instance.UseWindowController.CurrentItemToUseWith != null 
            && MAUInventoryManager.Instance.UseWindowController.CurrentItemToUseWith.State == UIElementState.Showing)
        {
            MAUMessaging.AddListener(GameEvent.ItemsToUseWithWindowsOpenAnimationEnd, OnViewportOrItemOpenAnimationEnds, true);
        }
        else if(MAUViewportManager.Instance.CurrentViewport == null || MAUViewportManager.Instance.CurrentViewport.State != UIElementState.Showing)
        {
            this.OnViewportOrItemOpenAnimationEnds(GameEvent.ViewportOpenAnimationEnds);
        }
        else
        {
            MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnViewportOrItemOpenAnimationEnds, true);
        }

        // Tweens
        imageBalloon.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        // Scale grows from 0.7 to full size over the whole showingTime, while alpha fades in over
        // fadeNormalizedTime.
        TweenScale.Begin(this.imageBalloon.gameObject, showingTime, Vector3.one);
        TweenAlphaUI.Begin(this.imageBalloon.gameObject, fadeNormalizedTime, 1);
        TweenAlphaUIText.Begin(this.text.gameObject, fadeNormalizedTime, 1);
        
        // The fade-out starts at 80 percent of showingTime, while the scale tween is still
        // running; 4 s of showing waits 3.2 s.
        yield return new WaitForSeconds(showingTime * 0.8f);
        ending = true;
        TweenAlphaUI.Begin(this.imageBalloon.gameObject, fadeNormalizedTime, 0);
        Tweener tween = TweenAlphaUIText.Begin(this.text.gameObject, fadeNormalizedTime, 0);
        // Polls each frame until the text fade tween is no longer enabled, then clears the
        // building flag through Hide.
        while(tween.enabled)
        {
            yield return null;
        }
        
        this.Hide();
    }
    #endregion
    #region Gamepad


    /// <summary>
    /// Left empty so that no gamepad prompt is shown or hidden for this balloon.
    /// </summary>
    public override void HideGamepadA()
    {
    }
    protected override bool OnViewportOrItemOpenAnimationEnds(GameEvent gameEvent, params object[] param)
    {
        // Returns false without enabling the image or text or showing a peak, so nothing is
        // revealed here.
        return false;
    }

    public override void ShowGamepadA()
    {
    }
    #endregion
}
