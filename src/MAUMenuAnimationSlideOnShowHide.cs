/*
 * Slides a menu element in from off screen on show and back out on hide. It moves the element's
 * anchored position one full reference resolution toward the chosen side. The resting position is
 * captured on the first Initialize and can be refreshed by Reset. The off-screen position is
 * recomputed at the start of every run, and the parent window is told to wait until the tween
 * ends.
 */
using UnityEngine;
using System.Collections;

public class MAUMenuAnimationSlideOnShowHide : MAUMenuAnimation {

    public Side                 animationSide;
    public float                onShowAnimationDelay;
    public float                onHideAnimationDelay;
    public float                onShowAnimationTime = 0.5f;
    public float                onHideAnimationTime = 0.5f;
    public AnimationCurve       onShowCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public AnimationCurve       onHideCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    private Vector3             showingPosition;
    private Vector3             hiddenPosition;


    public override void Initialize()
    {
        if (!Initialized)
        {
            if (rectTransform != null)
            {
                // Captured only on the first call, so later Initialize calls keep the original
                // resting position. Elements without a RectTransform keep Vector3.zero.
                showingPosition = rectTransform.anchoredPosition;
            }
        }

        base.Initialize();
    }


    public void UpdateShowingPosition()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Forces x to 0 and keeps the current y, so an anchored position of (35, -120) becomes (0,
        // -120). Inactive objects are left unchanged.
        showingPosition = new Vector3(0, rectTransform.anchoredPosition.y, 0);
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

        // calculamos la posicion oculta
        CalculateHiddenPosition();

        // ocultamos el elemento en la posicion del primer frame de la animación
        if (showing)
        {
            // Snapping to the hidden spot before the delay stops the element from showing at its
            // resting place while it waits to slide in.
            rectTransform.anchoredPosition = hiddenPosition;
        }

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

        TweenPosition tween = TweenPosition.Begin(gameObject, showing ? onShowAnimationTime : onHideAnimationTime, showing ? showingPosition : hiddenPosition);
        tween.animationCurve = showing ? onShowCurve : onHideCurve;

        while (tween.enabled)
        {
            yield return null;
        }

        // indicamos a la ventana que ya hemos terminado de esperar a la animacion
        menuElement.ParentWindow.DontWaitForMe(this);
    }


    private void CalculateHiddenPosition()
    {
        if (rectTransform == null)
        {
            return;
        }

        // The off-screen spot is rebuilt from showingPosition on every run, so an animationSide
        // changed by a window class takes effect on the next show or hide. A Side value outside
        // the four cases leaves it equal to the resting position.
        Vector3 temp = showingPosition;

        switch (animationSide)
        {
            // sale hacia la izquierda
            case Side.Left: 
                // With the element resting at (0, -120), Left gives (-REFERENCE_RESOLUTION_WIDTH,
                // -120), one full reference width to the left of where it rests.
                temp += new Vector3(-MAUConstants.REFERENCE_RESOLUTION_WIDTH, 0, 0);
                break;
            // sale hacia la derecha
            case Side.Right: 
                temp += new Vector3(MAUConstants.REFERENCE_RESOLUTION_WIDTH, 0, 0);
                break;
            // sale hacia arriba
            case Side.Up: 
                temp += new Vector3(0, MAUConstants.REFERENCE_RESOLUTION_HEIGHT, 0);
                break;
            // sale hacia abajo
            case Side.Down: 
                temp += new Vector3(0, -MAUConstants.REFERENCE_RESOLUTION_HEIGHT, 0);
                break;
        }

        hiddenPosition = temp;
    }


    public override void Reset()
	{
		base.Reset();
        
        UpdateShowingPosition();
	}


    public enum Side : int
    {
        Left = 0,
        Right,
        Up,
        Down,
    }
}
