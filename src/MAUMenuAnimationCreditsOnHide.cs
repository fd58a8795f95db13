using UnityEngine;
using System.Collections;

public class MAUMenuAnimationCreditsOnHide : MAUMenuAnimation {

    public float fadeOutTime = 1.0f;


    public override bool OnHide()
    {
        if (!base.OnHide())
        {
            return false;
        }

        StartCoroutine(ExecuteAnimation());

        return true;
    }


    /// <summary>
    /// Holds the parent window with WaitForMe until DontWaitForMe at the end, so the next window
    /// waits for the credits to finish.
    /// </summary>
    IEnumerator ExecuteAnimation()
    {
        // indicamos a la ventana que tenemos una animacion en marcha
        menuElement.ParentWindow.WaitForMe(this);

        MAUMenuWindowCredits creditsWindow = menuElement.ParentWindow as MAUMenuWindowCredits;

        if (creditsWindow != null)
        {
            creditsWindow.FadeBorders(0.0f, 0.5f);

            // si estamos mostrando los creditos del juego...
            if (creditsWindow.IsShowingCredits)
            {
                // los voy desvaneciendo poco a poco mientras los saco por pantalla
                yield return StartCoroutine(creditsWindow.VeilFadeAll(fadeOutTime));
                // con los creditos desvanecidos, pongo un veil negro y hago el stop
                creditsWindow.StopVideo();
                // esperamos un poco
                yield return new WaitForSeconds(0.1f);

                // During the end credits the veil stays black; otherwise it is cleared and faded
                // in for the menus.
                if (!creditsWindow.WindowManager.IsShowingEndCredits)
                {
                    // quitamos el veil negro, renombramos el VP y hacemos fadein de los menus
                    MAUWorld.Instance.ShowVeil(0.0f);

                    // y nos aseguramos que el veil esta fuera antes de dar la señal para iniciar la proxima
                    // ventana
                    MAUWorld.Instance.Veil.FadeIn(0.3f);
                }

                // que nos da un poco de margen
                yield return new WaitForSeconds(0.3f);
            }
            // si no estamos mostrando los creditos del juego...
            else
            {
                // hacemos el fadeOut de la cámara
                MAUWorld.Instance.Veil.FadeOut(0.3f);
                // Waits for the 0.3 s fade-out so the viewports close behind a black screen.
                yield return new WaitForSeconds(0.3f);

                // cerramos los viewports que esten abiertos
                yield return StartCoroutine(MAUSL.CloseAllViewports_Coroutine());

                if (!creditsWindow.WindowManager.IsShowingEndCredits)
                {
                    // quitamos el veil negro, renombramos el VP y hacemos fadein de los menus
                    MAUWorld.Instance.ShowVeil(0.0f);

                    // y nos aseguramos que el veil esta fuera antes de dar la señal para iniciar la proxima
                    // ventana
                    MAUWorld.Instance.Veil.FadeIn(0.3f);
                }
            }
        }

        // indicamos a la ventana que ya hemos terminado de esperar a la animacion
        menuElement.ParentWindow.DontWaitForMe(this);
    }
}
