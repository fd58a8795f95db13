/*
 * Audio settings window with three volume sliders for music, effects and voices, plus a toggle
 * that plays test sounds while an image pulses. Show copies the sound controller's current volumes
 * into the sliders, and each slider's change callback pushes its value back and marks the menu for
 * saving. On a gamepad, holding D-pad right or left starts a coroutine that steps the focused
 * slider at once and then repeats while a held flag stays set; releasing the button clears that
 * flag. Hide stops a running audio test through the same toggle the play/pause button uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MAUMenuWindowAudio : MAUMenuWindow {
    #region VARIABLES

    /// <summary>
    /// Image that fades in and pulses in scale while the audio test runs; its alpha is forced to
    /// zero on Initialize and on Show.
    /// </summary>
    public Image audioTestAlpha;
    public GameObject buttonPlay, buttonPause;
    public MAUMenuSlider musicSlider, effectsSlider, voicesSlider;

    /// <summary>
    /// Read by the AudioTest loop on every pass, so clearing it ends the loop, the pulse and the
    /// test sounds on the loop's next check.
    /// </summary>
    bool audioTestEnabled;

    /// <summary>
    /// Set on D-pad press and cleared on release; the repeat coroutines poll these to decide
    /// whether to keep stepping.
    /// </summary>
    bool gamepadPressedRight, gamepadPressedLeft;
    /// <summary>
    /// Handles kept so a new press can stop an earlier repeat; each start stops both first, so at
    /// most one repeat runs at a time.
    /// </summary>
    Coroutine incrementCoroutine, decrementCoroutine;

    #endregion


    #region METHODS

    public override void Initialize() {
        if(!initialized) {
            base.Initialize();
            // A duration of 0 applies alpha 0 at once, so the test image starts invisible.
            TweenAlphaUI.Begin(audioTestAlpha.gameObject, 0, 0);

            initialized = true;
        }
    }

    public override void Show() {
        base.Show();

        // Show resets only the visuals to the stopped state; a test left running is stopped by
        // Hide.
        buttonPlay.SetActive(true);
        buttonPause.SetActive(false);

        TweenAlphaUI.Begin(audioTestAlpha.gameObject, 0, 0);
        focusableElements.FocusElement(0, 0);

        // Cleared on opening so a stale held flag cannot keep a repeat loop stepping.
        gamepadPressedRight = false;
        gamepadPressedLeft = false;

        // The sliders are resynced with the sound controller's values every time the window opens.
        musicSlider.CurrentValue = MAUWorld.Instance.SoundController.MusicVolume;
        effectsSlider.CurrentValue = MAUWorld.Instance.SoundController.FXVolume;
        voicesSlider.CurrentValue = MAUWorld.Instance.SoundController.VoiceVolume;
    }

    public override void ShowEnds() {
        base.ShowEnds();
    }

    public override void Hide() {
        base.Hide();

        // While the test is on, toggling turns it off, which ends the AudioTest loop and stops the
        // test sounds.
        if(audioTestEnabled)
            OnClickAudioTest();
    }

    /// <summary>
    /// Maps a button name to its slider and passes true, where the focus-driven versions pass
    /// false; unknown names do nothing.
    /// </summary>
    public void IncrementSliderValue(string buttonName) {
        switch(buttonName) {
            case "ButtonMusic":
                musicSlider.IncrementValue(true);
                break;
            case "ButtonEffects":
                effectsSlider.IncrementValue(true);
                break;
            case "ButtonVoices":
                voicesSlider.IncrementValue(true);
                break;
        }
    }

    public void DecrementSliderValue(string buttonName) {
        switch(buttonName) {
            case "ButtonMusic":
                musicSlider.DecrementValue(true);
                break;
            case "ButtonEffects":
                effectsSlider.DecrementValue(true);
                break;
            case "ButtonVoices":
                voicesSlider.DecrementValue(true);
                break;
        }
    }

    /// <summary>
    /// The focused element's name picks the slider; with no focused element, or a name not listed,
    /// nothing changes.
    /// </summary>
    private void IncrementFocusedSliderValue() {
        if(focusableElements.CurrentElement != null) {
            switch(focusableElements.CurrentElement.Name) {
               case "ButtonMusic":
                    musicSlider.IncrementValue(false);
                    break;
                case "ButtonEffects":
                    effectsSlider.IncrementValue(false);
                    break;
                case "ButtonVoices":
                    voicesSlider.IncrementValue(false);
                    break;
            }
        }
    }

    private void DecrementFocusedSliderValue() {
        if(focusableElements.CurrentElement != null) {
            switch(focusableElements.CurrentElement.Name) {
                case "ButtonMusic":
                    musicSlider.DecrementValue(false);
                    break;
                case "ButtonEffects":
                    effectsSlider.DecrementValue(false);
                    break;
                case "ButtonVoices":
                    voicesSlider.DecrementValue(false);
                    break;
            }
        }
    }

    /// <summary>
    /// Stopping both repeats first means pressing right while left is repeating cancels the left
    /// loop.
    /// </summary>
    private void IncrementFocusedSliderValue_Gamepad() {
        StopSliderCoroutines();
        incrementCoroutine = StartCoroutine(IncrementFocusedSliderValue_Coroutine());
    }

    private void DecrementFocusedSliderValue_Gamepad() {
        StopSliderCoroutines();
        decrementCoroutine = StartCoroutine(DecrementFocusedSliderValue_Coroutine());
    }

    private void StopSliderCoroutines() {
        if(incrementCoroutine != null) {
            StopCoroutine(incrementCoroutine);
            incrementCoroutine = null;
        }
        if(decrementCoroutine != null) {
            StopCoroutine(decrementCoroutine);
            decrementCoroutine = null;
        }
    }

    /// <summary>
    /// The first step is immediate and repeats begin after 0.5 s, every 0.075 s. Holding for 1 s
    /// gives one step plus seven more (at 0.5, 0.575 … 0.95 s), eight in all. A release before 0.5
    /// s gives exactly one step.
    /// </summary>
    private IEnumerator IncrementFocusedSliderValue_Coroutine() {
        IncrementFocusedSliderValue();

        yield return new WaitForSeconds(0.5f);

        while(gamepadPressedRight) {
            IncrementFocusedSliderValue();
            yield return new WaitForSeconds(0.075f);
        }

        // The handle is cleared on normal exit so StopSliderCoroutines does not act on a finished
        // coroutine.
        incrementCoroutine = null;
    }

    private IEnumerator DecrementFocusedSliderValue_Coroutine() {
        DecrementFocusedSliderValue();

        yield return new WaitForSeconds(0.5f);

        while(gamepadPressedLeft) {
            DecrementFocusedSliderValue();
            yield return new WaitForSeconds(0.075f);
        }

        decrementCoroutine = null;
    }

    /// <summary>
    /// When starting the test in gamepad mode, focus moves to element (0, 1); when stopping, it
    /// returns to (0, 0).
    /// </summary>
    public void OnClickAudioTest() {
        if(audioTestEnabled) {
            audioTestEnabled = false;

            buttonPlay.SetActive(true);
            buttonPause.SetActive(false);

            if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
                focusableElements.FocusElement(0, 0);
        } else {
            audioTestEnabled = true;

            buttonPlay.SetActive(false);
            buttonPause.SetActive(true);

            if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
                focusableElements.FocusElement(0, 1);

            // The coroutine handle is not stored; the loop ends itself once audioTestEnabled is
            // false.
            StartCoroutine(AudioTest());
        }
    }

    /// <summary>
    /// Each change is applied at once and flags the menu manager to save. The effects and voices
    /// handlers below do the same for their own sound types.
    /// </summary>
    public void OnMusicValueChanged(MAUMenuSlider slider) {
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;
        MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.Music, slider.CurrentValue);
    }

    public void OnEffectsValueChanged(MAUMenuSlider slider) {
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;
        MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.FX, slider.CurrentValue);
    }

    public void OnVoicesValueChanged(MAUMenuSlider slider) {
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;
        MAUWorld.Instance.SoundController.SetVolume(MAUSoundType.Voice, slider.CurrentValue);
    }

    /// <summary>
    /// Accept presses the focused element, Up and Down move focus, and Left and Right set the held
    /// flag before starting a repeat. Other buttons are ignored.
    /// </summary>
    public override void OnGamepadButtonPressed(MAUGamePadButton button) {
        switch(button) {
            case MAUGamePadButton.Accept:
                focusableElements.PressCurrentElement();
                break;
            case MAUGamePadButton.DPadDown:
                focusableElements.FocusNextElement(WindowFocusableElements.Direction.Down);
                break;
            case MAUGamePadButton.DPadUp:
                focusableElements.FocusNextElement(WindowFocusableElements.Direction.Up);
                break;
            case MAUGamePadButton.DPadRight:
                gamepadPressedRight = true;
                IncrementFocusedSliderValue_Gamepad();
                break;
            case MAUGamePadButton.DPadLeft:
                gamepadPressedLeft = true;
                DecrementFocusedSliderValue_Gamepad();
                break;
        }
    }

    public override void OnGamepadButtonReleased(MAUGamePadButton button) {
        switch(button) {
            case MAUGamePadButton.DPadRight:
                gamepadPressedRight = false;
                break;
            case MAUGamePadButton.DPadLeft:
                gamepadPressedLeft = false;
                break;
        }
    }

    /// <summary>
    /// Fades the image in over 0.25 s and then pulses it until the test is turned off. Each tween
    /// lasts 0.1–0.25 s, and the loop waits that same time, so a tween finishes before the next one
    /// starts. On exit it fades out, resets the scale to one and stops the test sounds.
    /// </summary>
    IEnumerator AudioTest() {
        MAUWorld.Instance.SoundController.PlayTestSounds();

        bool pairIteration = true;
        TweenAlphaUI.Begin(audioTestAlpha.gameObject, 0.25f, 1);
        while(audioTestEnabled) {
            float time = Random.Range(0.1f, 0.25f);
            // The pulse alternates ranges: passes with pairIteration true pick 0.8–0.9 and the
            // others 0.9–1.0. For example, 0.85 then 0.95 makes the image swell and shrink in
            // turn.
            float scale = pairIteration ? Random.Range(0.8f, 0.9f) : Random.Range(0.9f, 1f);
            pairIteration = !pairIteration;

            TweenScale.Begin(audioTestAlpha.gameObject, time, new Vector3(scale, scale, scale));

            yield return new WaitForSeconds(time);
        }
        TweenAlphaUI.Begin(audioTestAlpha.gameObject, 0.25f, 0);
        TweenScale.Begin(audioTestAlpha.gameObject, 0.25f, Vector3.one);

        MAUWorld.Instance.SoundController.StopTestSounds();
    }

    #endregion
}
