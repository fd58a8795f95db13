/*
 * Window that opens the "Web_VP" 3D viewport once it has finished showing and makes the viewport's
 * foreground mesh transparent. It fades that mesh in 0.5 s after the viewport's open animation
 * ends. When the viewport's close animation ends, the veil is cleared and the window goes back.
 */
using UnityEngine;
using System.Collections;

public class MAUMenuWindowWeb : MAUMenuWindow {

    private GameObject foreground;


    public override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();
		}
    }


    public override void Show()
	{
        base.Show();

        WindowManager.HideButtonClose(true);
    }

    public override void ShowEnds()
    {
        base.ShowEnds();

        MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, OnViewportClosed, true);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnViewportOpened, true);

        MAUViewport3D viewport = (MAUViewport3D)MAUSL.OpenViewport("Web_VP", false, false, true);
        // Takes the first child of the viewport's third child; GetChild throws if the hierarchy is
        // shorter than that.
        foreground = viewport.transform.GetChild(2).GetChild(0).gameObject;

        if (foreground != null)
        {
            // Zeroes only the alpha and keeps the colour, so WebFadeIn can fade it up to 1 over
            // 1.5 s.
            foreground.GetComponent<MeshRenderer>().material.color *= new Vector4(1, 1, 1, 0);
        }
    }


    private bool OnViewportOpened(GameEvent gameEvent, object[] param)
    {
        StartCoroutine(WebFadeIn());

        return false;
    }

    IEnumerator WebFadeIn()
    {
        yield return new WaitForSeconds(0.5f);

        if (foreground != null)
        {
            TweenAlpha.Begin(foreground, 1.5f, 1.0f);
        }
    }


    public override void Hide()
	{
        base.Hide();
    }


    private bool OnViewportClosed(GameEvent gameEvent, object[] param)
    {
        MAUWorld.Instance.ShowVeil(0.0f);
        WindowManager.OnButtonBackPressed();

        return false;
    }
}
