/*
 * Shows the build version and date in a text label for five seconds when a hidden input
 * combination is entered in the KickStart scene. Gamepad presses and releases arrive through
 * messaging listeners registered in Awake, which track four shoulder buttons. Each frame, Update
 * fills the label once version data is ready, hides it after the timeout and checks for the
 * combination.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAUShowVersion : MonoBehaviour {
	public Text versionText;

	private float elapsedTime;
	private float showTime = 5.0f;

	private bool leftTrigger, rightTrigger, leftButton, rightButton;
	
	void Awake() {
		MAUVersion.Initialize();
		this.versionText.gameObject.SetActive(false);
		this.versionText.text = string.Empty;
		MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed, false);
		MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased, false);
	}

	// Update is called once per frame
	void Update() {
		// The label is filled only once, on the first frame the version data reports as
		// initialized.
		if (string.IsNullOrEmpty(versionText.text) && MAUVersion.Initialized) {
			this.versionText.text = MAUVersion.Version + " - " + MAUVersion.Date;
		}

		this.elapsedTime += Time.deltaTime;

		if (this.elapsedTime >= this.showTime) {
			this.versionText.gameObject.SetActive(false);
		}

		// This check follows the timeout, so a combination still held keeps the label visible and
		// resets the timer every frame.
		if (CombinationDetected()) {
			this.versionText.gameObject.SetActive(true);
			this.elapsedTime = 0;
		}
	}

	private bool CombinationDetected() {
		if (MAUWorld.Instance.CurrentLoadedScene != "KickStart") {
			return false;
		}

		switch (MAUWorld.Instance.InputMode) {
		case MAUInputMode.Mouse:
			return (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.F2)); 
		case MAUInputMode.GamePad:
			// All four must be held at once; the flags come from the listeners below.
			return (leftTrigger && rightTrigger && leftButton && rightButton);
		case MAUInputMode.Touch:
			return (Input.touchCount >= 4);
		}

		return false;
	}

	private bool OnGamepadButtonReleased(GameEvent gameEvent, object[] param) {
		// Messages without exactly one parameter are ignored; false is returned on every path.
		if (param.Length != 1) {
			return false;
		}

		switch ((MAUGamePadButton)param[0]) {
		case MAUGamePadButton.LT:
			leftTrigger = false;
			break;
		case MAUGamePadButton.RT:
			rightTrigger = false;
			break;
		case MAUGamePadButton.LB:
			leftButton = false;
			break;
		case MAUGamePadButton.RB:
			rightButton = false;
			break;
		}

		return false;
	}

	private bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param) {
		if (param.Length != 1) {
			return false;
		}

		switch ((MAUGamePadButton)param[0]) {
		case MAUGamePadButton.LT:
			leftTrigger = true;
			break;
		case MAUGamePadButton.RT:
			rightTrigger = true;
			break;
		case MAUGamePadButton.LB:
			leftButton = true;
			break;
		case MAUGamePadButton.RB:
			rightButton = true;
			break;
		}

		return false;
	}
}
