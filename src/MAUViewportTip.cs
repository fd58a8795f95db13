/*
 * Hint image placed over a 3D viewport that shows its controls for the current input mode and
 * viewport type. Show stores the viewport and sets tryShow one second later. Update then waits
 * until dialogs are idle and input is unlocked before ShowInternal loads the sprite, centres it
 * and schedules a fade-in. Update also plays each colour fade: after a 1.2 s fade-in the tip stays
 * 3 s, fades out, waits 1 s and fades in again, cycling until Hide stops it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MAUViewportTip : MonoBehaviour {

    #region VARIABLES

    Image image;
    MAUAnimatedColor fadeAni;
    /// <summary>
    /// Phase of the cycle; Update moves it forward when a fade ends, and SetState moves it after
    /// each wait.
    /// </summary>
    MAUViewportTipState state;
    MAUViewport3D viewport;

    /// <summary>
    /// Set by the delayed TryShow and consumed in Update only once no dialog is working and input
    /// is unlocked.
    /// </summary>
    bool tryShow;


    #endregion

    #region PROPERTIES

    /// <summary>
    /// True from Show until Hide; it stops repeated Show calls from restarting the tip.
    /// </summary>
    public bool Showing {
        get;
        set;
    }

    #endregion

    #region METHODS

    void Start() {
        image = GetComponent<Image>();
        Showing = false;
    }
    void OnDestroy() {
        // Stops any pending SetState wait along with the object.
        StopAllCoroutines();
    }
    void Update() {
        if(!MAUDialogManager.Instance.IsWorking && !MAUWorld.Instance.LockInput && tryShow) {
            ShowInternal();
            tryShow = false;
        }

        if(fadeAni != null) {
            // The fade colour is applied every frame until it completes; only then does the phase
            // move on.
            if(!fadeAni.IsDone) {
                image.color = fadeAni.Value;
            } else {
                if(state == MAUViewportTipState.FadingIn) {
                    state = MAUViewportTipState.WaitingWhileShowing;
                    StartCoroutine(SetState(MAUViewportTipState.FadingOut, 3));
                } else if(state == MAUViewportTipState.FadingOut && Showing) {
                    state = MAUViewportTipState.WaitingWhileHidden;
                    StartCoroutine(SetState(MAUViewportTipState.FadingIn, 1));
                }

                // Cleared so each completed fade triggers its transition once.
                fadeAni = null;
            }
        }
    }

    /// <summary>
    /// Waits, enters the given state and starts a 1.2 s linear fade from the image's current
    /// colour.
    /// </summary>
    IEnumerator SetState(MAUViewportTipState s, float time) {
        yield return new WaitForSeconds(time);
        state = s;

        if(state == MAUViewportTipState.FadingOut) {
            fadeAni = new MAUAnimatedColor(image.color, Color.clear, 1.2f);
            fadeAni.EasingType = MAUEasingType.Linear;
        } else if(state == MAUViewportTipState.FadingIn) {
            fadeAni = new MAUAnimatedColor(image.color, Color.white, 1.2f);
            fadeAni.EasingType = MAUEasingType.Linear;
        }
    }

    public void Show(MAUViewport3D vp) {
        if(!Showing) {
            Showing = true;

            viewport = vp;

            // Invoke calls by name, so renaming TryShow breaks this call without a compile error.
            Invoke("TryShow", 1);
        }
    }

    public void TryShow() {
        tryShow = true;
    }

    public void ShowInternal() {
        if(Showing) {
            Sprite spr = null;
            string s = string.Empty;
            // The input mode picks the folder and prefix. For example, GamePad with an Items
            // viewport loads "UI/ViewportTips/Console/Console_Info_HOTSPOT_Item". A viewport type
            // not listed leaves spr null and logs a warning.
            switch(MAUWorld.Instance.InputMode) {
                case MAUInputMode.Mouse:
                    s = "PC";
                    break;
                case MAUInputMode.GamePad:
                    s = "Console";
                    break;
                case MAUInputMode.Touch:
                    s = "Touch";
                    break;
            }
            switch(viewport.Type) {
                case Viewport3DType.Character:
                    spr = Resources.Load<Sprite>("UI/ViewportTips/" + s + "/" + s + "_Info_HOTSPOT_Character");
                    break;
                case Viewport3DType.Items:
                    spr = Resources.Load<Sprite>("UI/ViewportTips/" + s + "/" + s + "_Info_HOTSPOT_Item");
                    break;
                case Viewport3DType.CameraPathHorizontal:
                    spr = Resources.Load<Sprite>("UI/ViewportTips/" + s + "/" + s + "_Info_HOTSPOT_Camera_Path_Horizontal");
                    break;
                case Viewport3DType.CameraPathVertical:
                    spr = Resources.Load<Sprite>("UI/ViewportTips/" + s + "/" + s + "_Info_HOTSPOT_Camera_Path_Vertical");
                    break;
                case Viewport3DType.Panning2D:
                    spr = Resources.Load<Sprite>("UI/ViewportTips/" + s + "/" + s + "_Info_HOTSPOT_2D");
                    break;
            }

            if(spr != null) {
                image.sprite = spr;
                // Centred on the viewport, with y negated and converted to reference-resolution
                // units.
                image.rectTransform.anchoredPosition = MAUResolutionManager.GetPointUsingReferenceResolution(new Vector3(viewport.X + viewport.Width * 0.5f, -(viewport.Y + viewport.Height * 0.5f)));

                StartCoroutine(SetState(MAUViewportTipState.FadingIn, 1));
            } else {
                Debug.LogWarning("[MAUViewportTip] No hay imagen para el ViewportTip de tipo: " + viewport.Type.ToString());
            }

            // Every viewport type except Items sends ShowInventory with false.
            if(viewport.Type != Viewport3DType.Items) {
                MAUMessaging.Send(GameEvent.ShowInventory, false);
            }
        }
    }

    public void Hide(bool animate, bool showInventoryAfterHide = true) {
        if(Showing) {
            // Stops the cycle; the Idle state keeps a finishing fade-out from restarting it.
            StopAllCoroutines();
            state = MAUViewportTipState.Idle;

            Showing = false;

            if(animate) {
                fadeAni = new MAUAnimatedColor(image.color, Color.clear, 1.2f);
                fadeAni.EasingType = MAUEasingType.SineEaseOut;
            }
        }

        // This sits outside the Showing guard, so a non-animated Hide always clears the image,
        // even if it was already hidden.
        if(!animate) {
            image.color = Color.clear;
            fadeAni = null;
        }

        // mostrar inventario (por si el viewport actual anterior tenia el "AlwaysShowInventory" activo)
        if(viewport != null && viewport.AlwaysShowInventory && showInventoryAfterHide) {
            MAUMessaging.Send(GameEvent.ShowInventory, true);
        }
    }

    #endregion
}
