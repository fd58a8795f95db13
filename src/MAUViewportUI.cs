/*
 * Builds one UI frame per 3D viewport by cloning a template rect. It sizes the frame to the
 * viewport camera's pixel rect plus padding, in reference-resolution units, and sizes a shared
 * radial veil to a square around it. Show also starts the tip, the hotspots and, for character
 * viewports, the buttons for that viewport. The caller keeps the returned ViewportFrame and passes
 * it back to UpdateFrameSize, SetActive and DeleteFrame. The whole panel is re-centred vertically
 * whenever the resolution changes.
 */
using UnityEngine;

/// <summary>
/// Pairs a cloned frame's rect with the camera whose pixel rect drives its size.
/// </summary>
public class ViewportFrame {

    #region VARIABLES

    public RectTransform rect;
    public Camera camera;

    #endregion
}

public class MAUViewportUI : MonoBehaviour {

    #region VARIABLES

    public RectTransform rectFrame;
    public Vector3 frameOffset;

    public MAUViewportTip ViewportTip;
    public MAUUIHotspotsController HotspotsController;
    public MAUViewportButtonsController ViewportButtonsController;
    public MAUViewportButtonsController_Close ViewportButtonsControllerClose;
    public MAURadialVeil radialVeil;

    /// <summary>
    /// Padding added to the camera rect, in reference units.
    /// </summary>
    public float extraWidth = 32;
    public float extraHeight = 40;
    

    #endregion

    #region METHODS

    void Start() {
        MAUMessaging.AddListener(GameEvent.ResolutionChange, OnResolutionChange);
        // Called once directly so the panel starts in the right place before any resolution
        // change.
        OnResolutionChange(GameEvent.ResolutionChange);
    }
    void OnDestroy() {
        MAUMessaging.RemoveListener(GameEvent.ResolutionChange, OnResolutionChange);
    }

    bool OnResolutionChange(GameEvent gameEvent, params object[] param) {
        // The y offset is half the gap between the bottom and top spaces. For example, BottomSpace
        // 60 and TopSpace 20 give y = 20.
        RectTransform rect = GetComponent<RectTransform>();
        // Colocamos la imagen del frame según el TopSpace y el BottomSpace actuales
        rect.localPosition = new Vector3(rect.localPosition.x, (MAUResolutionManager.BottomSpace - MAUResolutionManager.TopSpace) * 0.5f, rect.localPosition.z);
        return false;
    }

    public ViewportFrame Show(MAUViewport3D viewport) {

        // The clone is activated explicitly, so it shows whatever the template's active state is.
        GameObject newFrame = (GameObject)GameObject.Instantiate(rectFrame.gameObject, Vector3.zero, Quaternion.identity);
        newFrame.SetActive(true);

        newFrame.transform.SetParent(gameObject.transform);
        // The new frame is last, at childCount − 1; moving it to childCount − 2 puts it before the
        // child that was last, which stays drawn on top.
        newFrame.transform.SetSiblingIndex(newFrame.transform.parent.childCount - 2);

        ViewportFrame vieport = new ViewportFrame();
        vieport.rect = newFrame.GetComponent<RectTransform>();
        // Starts at zero scale until UpdateFrameSize decides whether it is big enough to show.
        vieport.rect.localScale = Vector2.zero;

        vieport.camera = viewport.m_Camera;

        UpdateFrameSize(vieport);

        // Blank viewports get no tip, Items viewports get no hotspots, and only character
        // viewports get the buttons.
        if(viewport.Type != Viewport3DType.Blank)
            MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Show(viewport);

        if(viewport.Type != Viewport3DType.Items) {
            MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show(viewport, vieport);
        }

        if(viewport.CommonSettings != null && viewport.CommonSettings.IsCharacterViewport) {
            ViewportButtonsController.Show(viewport);
        }

        return vieport;
    }

    /// <summary>
    /// A 400×300 camera rect gives a frame of 432×340 and a veil of 432×432, with limits 1 and
    /// about 0.787. Either frame side under 50 hides both the frame and the veil. With the default
    /// padding, a zero-width camera rect gives 32 and is hidden.
    /// </summary>
    public void UpdateFrameSize(ViewportFrame viewport) {
        if(viewport != null) {

            Rect r = MAUResolutionManager.GetRectUsingReferenceResolution(viewport.camera.pixelRect);

            // Actualizar el Viewport.rect
            // Se realiza inmediatamente para asegurarse que se actualiza el frame al acbar el update del viewport 3D
            Vector2 size = r.size + new Vector2(extraWidth, extraHeight);
            viewport.rect.sizeDelta = size;
            viewport.rect.anchoredPosition = r.position + new Vector2(frameOffset.x, frameOffset.y);

            // Quitar el Viewport.localScale mediante reglas
            viewport.rect.localScale = viewport.rect.sizeDelta.x < 50 || viewport.rect.sizeDelta.y < 50 ? Vector2.zero : Vector2.one;


            // Actualizar el Viewport.rect del Radial Veil
            // Se realiza inmediatamente para asegurarse que se actualiza el frame al acabar el update del viewport 3D
            
            // Actualizar el tamaño en horizontal o vertical dependiendo del aspecto
            if(size.x > size.y) {
                radialVeil.rect.sizeDelta = new Vector2(size.x, size.x);
            } else if(size.y > size.x) {
                radialVeil.rect.sizeDelta = new Vector2(size.y, size.y);
            } else {
                radialVeil.rect.sizeDelta = size;
            }

            // The limits are the frame's share of the square veil on each axis, so the longer axis
            // is always 1.
            radialVeil.SetLimits(size.x / radialVeil.rect.sizeDelta.x, size.y / radialVeil.rect.sizeDelta.y);

            // Actualizar la posición directamente
            radialVeil.rect.anchoredPosition = r.position + new Vector2(frameOffset.x, frameOffset.y);

            // Quitar el Viewport.localScale mediante reglas
            radialVeil.rect.localScale = viewport.rect.sizeDelta.x < 50 || viewport.rect.sizeDelta.y < 50 ? Vector2.zero : Vector2.one;
        }
    }

    public void DeleteFrame(ViewportFrame viewport) {
        if(viewport != null && viewport.rect != null) {
            // Destroys only the cloned GameObject; the ViewportFrame object itself stays with the
            // caller.
            GameObject.Destroy(viewport.rect.gameObject);
        }
    }

    public void SetActive(ViewportFrame viewport, bool v) {
        if(viewport != null) {
            viewport.rect.gameObject.SetActive(v);
        }
    }

    #endregion

}
