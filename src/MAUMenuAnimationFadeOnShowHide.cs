/*
 * Fades a menu element's UI alpha in when its window shows it and out when the window hides it,
 * after a delay that can be set. Initialize first makes the Image fully transparent. Each run
 * registers with the parent window through WaitForMe and stays registered until the fade has
 * finished, so the window can wait for it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MAUMenuAnimationFadeOnShowHide : MAUMenuAnimation {

    public float                onShowAnimationDelay;
    public float                onHideAnimationDelay;
    public float                onShowAnimationTime = 0.5f;
    public float                onHideAnimationTime = 0.5f;

    public AnimationCurve       onShowCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve       onHideCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    private TweenAlphaUI        tween;


    public override void Initialize()
    {
        if (!Initialized)
        {
			// ocultamos el sprite completamente para que no se vea en el primer
			// frame de animacion
			Image sprite = GetComponent<Image>();

			if (sprite != null)
			{
				// Multiplying by (1,1,1,0) keeps the RGB values and zeroes the alpha, so nothing
				// is visible before the first fade starts.
				sprite.color = sprite.color * new Vector4(1, 1, 1, 0);
			}

			base.Initialize();
        }
    }


    public override bool OnShow()
    {
        if (!base.OnShow())
        {
            return false;
        }

        StartCoroutine(ExecuteAnimation(true));

        return true;
    }


    public override bool OnHide()
    {
        if (!base.OnHide())
        {
            return false;
        }

        StartCoroutine(ExecuteAnimation(false));

        return true;
    }


    IEnumerator ExecuteAnimation(bool showing)
    {
        // indicamos a la ventana que tenemos una animacion en marcha
        menuElement.ParentWindow.WaitForMe(this);

        if (showing)
        {
            if (onShowAnimationDelay > 0.0f)
            {
                yield return new WaitForSeconds(onShowAnimationDelay);
            }
        }
        else
        {
            if (onHideAnimationDelay > 0.0f)
            {
                yield return new WaitForSeconds(onHideAnimationDelay);
            }
        }

        // Only a tween from an earlier run that has not yet reached Destroy passes this test,
        // because Unity reports destroyed components as null. In that case its start alpha is
        // reset to the opposite end of this fade.
        if (tween != null)
        {
            tween.from = showing ? 0.0f : 1.0f;
        }

        tween = TweenAlphaUI.Begin(gameObject, showing ? onShowAnimationTime : onHideAnimationTime, showing ? 1.0f : 0.0f);
        tween.animationCurve = showing ? onShowCurve : onHideCurve;

        // Polls once per frame, and the window stays blocked by WaitForMe until tween.enabled
        // turns false.
        while (tween.enabled)
        {
            yield return null;
        }

        Destroy(tween);

        // indicamos a la ventana que ya hemos terminado de esperar a la animacion
        menuElement.ParentWindow.DontWaitForMe(this);
    }
}
