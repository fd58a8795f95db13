/*
 * Variant of the info dialog that fades in a warning veil and listens only for gamepad presses and
 * for a gamepad being plugged in, which hides it. Its Show ignores the callbacks, the veil option
 * and the fixed position, and passes only the text and type to ShowBalloon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MAUDialogCanvasInfoGamepad : MAUDialogCanvasInfo
{
    public Image warningVeil;

    public override void Show(string dialog, InfoType infoType, ButtonCallback callbackYES = null, ButtonCallback callbackNO = null, Nullable<Vector2> fixedPosition = default(Nullable<Vector2>), bool withVeil = false)
    {
        //Reseteamos el dialogo para volver a posicionarlo
        Hide();

        TweenAlphaUI.Begin(warningVeil.gameObject, .2f, .5f);

        //Escuchamos el evento de click
        MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, new MAUMessaging.Callback(OnGamePadPressed), MAUMessaging.Priority.Highest, false);
        MAUMessaging.AddListener(GameEvent.GamepadPluggedIn, new MAUMessaging.Callback(OnGamepadPluggedIn), MAUMessaging.Priority.Highest, false);

        gameObject.SetActive(true);

        StartCoroutine(ShowBalloon(dialog, infoType));
    }

    public override void Hide()
    {
        ReturnAllTextWithButtons();
        ReturnAllGaps();

        imageBalloon.enabled = false;
        HideGamepadA();

        //Ponemos el globo a 0 para la siguiente vez
        balloonRectTransform.localScale = Vector2.zero;

        gameObject.SetActive(false);

        //Dejamos de escuchar 
        MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, new MAUMessaging.Callback(OnGamePadPressed));
        MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, new MAUMessaging.Callback(OnGamepadPluggedIn));

        TweenAlphaUI.Begin(warningVeil.gameObject, .2f, 0f);
    }

    /// <summary>
    /// Empty override, so the A-button prompt is not shown on this dialog.
    /// </summary>
    public override void ShowGamepadA() { }

    /// <summary>
    /// This class's own handler is the one subscribed here: any press returns true and nothing else
    /// happens.
    /// </summary>
    bool OnGamePadPressed(GameEvent gameEvent, object[] param)
    {
        return true;
    }

    /// <summary>
    /// Hides the dialog as soon as a gamepad is plugged in, then returns false.
    /// </summary>
    bool OnGamepadPluggedIn(GameEvent gameEvent, object[] param)
    {
        Hide();
        
        return false;
    }
}
