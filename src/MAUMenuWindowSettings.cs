/*
 * Settings window that copies the tutorial, viewport focus and gamepad vibration options into
 * checkboxes each time it is shown. It writes changes back through the checkbox callbacks. Each
 * change sets MustSave, and the user settings are saved when the window finishes hiding on the way
 * back to the main window.
 */
using UnityEngine;

public class MAUMenuWindowSettings : MAUMenuWindow {

    public MAUMenuButton buttonTutorial;
    public MAUMenuButton buttonVPFocus;
    public MAUMenuButton buttonGamepadVibration;


    public override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();
			
			MAUMenuAnimationSlideOnShowHide animation = null;
			int count = 0;

			// Uses the same alternating slide sides as the main window, but assigns them only
			// once. Buttons that become active later keep whatever side they already had.
			for (int i = 0; i < focusableElements.elementColumns[0].elements.Length; i++)
			{
				if (focusableElements.elementColumns[0].elements[i].isActiveAndEnabled)
				{
					animation = focusableElements.elementColumns[0].elements[i].GetComponent<MAUMenuAnimationSlideOnShowHide>();

					if (animation != null)
					{
						animation.animationSide = (count % 2 == 0) ? MAUMenuAnimationSlideOnShowHide.Side.Left : MAUMenuAnimationSlideOnShowHide.Side.Right;
					}

					count++;
				}
			}

            initialized = true;
		}
    }


    public override void Show()
	{
		base.Show();

        // Each checkbox is synced with the stored value before its callback is attached, and only
        // for buttons that are active in the hierarchy.
        if (buttonTutorial != null && buttonTutorial.gameObject.activeInHierarchy)
        {
            buttonTutorial.checkBox.Selected = MAUInfoMsg.TutorialEnabled;
            buttonTutorial.checkBox.onValueChanged = OnClickTutorial;
        }

        if (buttonVPFocus != null && buttonVPFocus.gameObject.activeInHierarchy)
        {
            buttonVPFocus.checkBox.Selected = MAUWorld.Instance.UIController.ViewportUI.radialVeil.Enabled;
            buttonVPFocus.checkBox.onValueChanged = OnClickRadialVeil;
        }

        if (buttonGamepadVibration != null && buttonGamepadVibration.gameObject.activeInHierarchy)
        {
            buttonGamepadVibration.checkBox.Selected = MAUGamePad.vibrationEnabled;
            buttonGamepadVibration.checkBox.onValueChanged = OnClickGamepadVibration;
        }

        if (buttonGamepadVibration != null)
        {
            // Applied even when the button is inactive, so vibration can be selected only in
            // gamepad mode.
            buttonGamepadVibration.ButtonEnabled = MAUWorld.Instance.InputMode == MAUInputMode.GamePad;
        }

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

        // Clears floating texts, such as the gamepad "Back" hint that the language window shows.
        MAUFloatingTextManager.Instance.HideAll(0.05f);
	}


	public override void HideEnds()
	{
        base.HideEnds();

        // guardamos la configuración del usuario al salir del menu en caso
        // que haya sufrido alguna variación
        if
        (
            (MAUWorld.Instance.UIController.MenuWindowManager.nextWindow is MAUMenuWindowMain)
            &&
            (MAUWorld.Instance.UIController.MenuWindowManager.MustSave)
        )
        {
            // Saving only when heading to the main window means a detour to Controls writes
            // nothing yet. MustSave stays set until the save happens.
            MAUSavedGamesManager.Instance.SaveUserSettings();
            MAUWorld.Instance.UIController.MenuWindowManager.MustSave = false;
        }
	}


    public override void OnInputModeChanged(MAUInputMode inputMode)
    {
        base.OnInputModeChanged(inputMode);

        if (buttonGamepadVibration != null)
        {
            // Re-evaluated when the input mode changes while the window is open.
            buttonGamepadVibration.ButtonEnabled = MAUWorld.Instance.InputMode == MAUInputMode.GamePad;
        }
    }


    #region Button callbacks

    public void OnClickControls()
	{
		WindowManager.Show(MAUMenuWindowManager.Window.Controls);
	}


    public void OnClickTutorial(bool enabled)
    {
        MAUInfoMsg.TutorialEnabled = enabled;
        // MustSave defers the write to HideEnds instead of saving on every toggle.
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;
    }


    public void OnClickRadialVeil(bool enabled)
    {

    }


    public void OnClickGamepadVibration(bool enabled)
    {
        MAUGamePad.vibrationEnabled = enabled;
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;

        // enviamos una vibracion de prueba (asi sabra quien juega si la vibracion esta on/off)
        if (enabled)
        {
            // The test pulse on the small motor is sent only when vibration is turned on.
            MAUGamePad.Instance.Vibrate(MAUGamePad.VibrationMotor.Small, 0.5f, 0.25f);
        }
    }

    #endregion
}
