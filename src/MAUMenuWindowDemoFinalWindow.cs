/*
 * Shows a closing screen for the demo. Show locks input, hides the cursor and the close button,
 * and makes the text transparent. ShowEnds starts a coroutine that fades the veil out and fades
 * the text to white over 2.5 seconds. It then waits for any key, fades the text back out over 2.5
 * seconds, waits one second and quits the application.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MAUMenuWindowDemoFinalWindow : MAUMenuWindow
{
    public Text text;
    
    #region IMPLEMENTATION
    public override void Initialize()
    {
        if (!this.initialized)
        {
            base.Initialize();
            
            this.initialized = true;
        }
    }

    public override void Show()
    {
        base.Show();
        
        MAUSL.LockInputAndHideCursor();
        
        this.WindowManager.buttonClose.SetActive(false);
        
        this.text.color = Color.clear;
    }

    public override void ShowEnds()
    {
        base.ShowEnds();
        
        this.WindowManager.buttonClose.SetActive(false);

        this.StartCoroutine(this.DemoWindowCoroutine());
    }

    public override void Hide()
    {
        base.Hide();
    }

    private IEnumerator DemoWindowCoroutine()
    {
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        yield return new WaitForSeconds(0.3f);
        
        Tweener tween = TweenColorUIText.Begin(this.text.gameObject, 2.5f, Color.white);
        
        while (tween.enabled)
        {
	        yield return null;
        }
        
        // Presses during the fade-in are not counted, since this wait starts only after that tween
        // finishes.
        while (!Input.anyKeyDown)
        {
	        yield return null;
        }
        
        tween = TweenColorUIText.Begin(this.text.gameObject, 2.5f, Color.clear);
        
        while (tween.enabled)
        {
	        yield return null;
        }
        
        yield return new WaitForSeconds(1f);
        
        Application.Quit();
    }
    #endregion
}
