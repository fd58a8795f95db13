/*
 * Main menu window. On initialize, and again on shows that rebuild it, it alternates the slide
 * side of its active buttons. Its button callbacks continue, open the storyboard, return to the
 * start, or ask before quitting. Most callbacks do nothing while input is locked or a window
 * animation is running.
 */
using UnityEngine;
using System.Collections;

public class MAUMenuWindowMain : MAUMenuWindow {

    public MAUEnableDisableCheckingIncidentImproved webButton;


    public override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();

			CheckAnimations();

            initialized = true;
		}
    }


	private void CheckAnimations()
	{
        MAUMenuAnimationSlideOnShowHide animation = null;
        int count = 0;

        for (int i = 0; i < focusableElements.elementColumns[0].elements.Length; i++)
        {
            if (focusableElements.elementColumns[0].elements[i].isActiveAndEnabled)
            {
                animation = focusableElements.elementColumns[0].elements[i].GetComponent<MAUMenuAnimationSlideOnShowHide>();

                if (animation != null)
                {
                    // Alternates by position among active buttons only: the first goes Left, the
                    // second Right, the third Left, and so on.
                    animation.animationSide = (count % 2 == 0) ? MAUMenuAnimationSlideOnShowHide.Side.Left : MAUMenuAnimationSlideOnShowHide.Side.Right;
                }

                count++;
            }
        }
    }


    public override void BeforeRebuild()
    {
        base.BeforeRebuild();

        webButton.Check();
    }


    public override void BeforeShow()
    {
        base.BeforeShow();

        if (rebuildOnShow)
        {
            // The set of active buttons can change with a rebuild, so the sides are assigned
            // again.
            CheckAnimations();
        }
    }


    public override void Show()
    {
		base.Show();
    }


    public override void ShowEnds()
    {
        base.ShowEnds();

        // establecemos la pestaña inicial del lado derecho
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            focusableElements.FocusElement(0, 0);
        }
    }


    public override void Hide()
    {
        base.Hide();
    }
    
    
    #region Button callbacks
    
    public void OnClickContinueButton()
	{
		if (!MAUWorld.Instance.LockInput && !AnimationInProgress)
		{
			this.WindowManager.OnButtonClosePressed();
		}
	}


	public void OnClickStoryButton()
	{
		if (!MAUWorld.Instance.LockInput && !AnimationInProgress)
		{
			StartCoroutine(OpenStoryBoard());
		}
	}


	IEnumerator OpenStoryBoard()
	{
		// Input is locked before the menu hides, and the 0.2 s wait lets the hide begin before the
		// storyboard appears.
		MAUSL.LockInputAndHideCursor();

		MAUWorld.Instance.UIController.MenuWindowManager.Hide(true);
		yield return new WaitForSeconds(0.2f);

		MAUWorld.Instance.UIController.ShowStoryBoard();
	}


	public void OnClickMainMenu()
	{
		if (!MAUWorld.Instance.LockInput && !AnimationInProgress)
		{
			MAUWorld.Instance.GoToKickStart();
		}
	}


    public void OnClickExitGame()
    {
        // The window's input stays locked while the dialog is open. Only the No answer unlocks it,
        // since Yes quits the application.
        WindowManager.LockInput();
        MAUInfoMsg.ShowMessage("ExitGame", MAUDialogCanvasInfo.InfoType.YES_NO, OnExitGameYesPressed, OnExitGameNoPressed);
    }


    public void OnExitGameYesPressed()
	{
        // Application.Quit has no effect when running inside the Unity editor.
        Application.Quit();
    }


    public void OnExitGameNoPressed()
    {
        WindowManager.UnlockInput();
    }
    
    #endregion
}
