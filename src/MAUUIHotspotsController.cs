/*
 * Builds one icon per visible sub-hotspot of a 3D viewport, cloned from a template, and keeps the
 * container aligned with the viewport's frame. Show builds the icons once and sets the showing
 * flag, Update moves the container each frame while a viewport is held, and Hide or
 * RemoveUIHotspot destroy icons. Before destroying an icon, both move the shared gamepad MiniA
 * prompt back under GamePadUI if it was parented to that icon, because destroying the icon would
 * destroy its children as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class MAUUIHotspotsController : MonoBehaviour
{
  public GameObject m_UIHotspotTemplate;
  /// <summary>
  /// Holds the MAUHotspotUI of every icon built by Show and not yet removed; Hide empties it.
  /// </summary>
  private List<MAUHotspotUI> m_UIHotspotIcons = new List<MAUHotspotUI>();
  public RectTransform rect;
  public Vector2 Offset;
  private bool _isShowing;
  private MAUViewport3D viewport;
  public Vector3 HotspotUIOffset;

  public bool IsShowing => this._isShowing;

  private void Start()
  {
    this.rect = this.GetComponent<RectTransform>();
    // The template stays inactive except while Show clones it, so only the clones appear.
    this.m_UIHotspotTemplate.SetActive(false);
  }

  public void Hide()
  {
    if (!this._isShowing)
      return;
    this._isShowing = false;
    foreach (MAUHotspotUI uiHotspotIcon in this.m_UIHotspotIcons)
    {
      if (uiHotspotIcon.gameObject != null)
      {
        if (MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == uiHotspotIcon.gameObject.transform)
        {
          MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(MAUWorld.Instance.UIController.GamePadUI.transform);
          // MiniA is returned to GamePadUI, parked at (0, -100) and hidden.
          MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(0.0f, -100f));
          MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
        }
        Object.Destroy(uiHotspotIcon.gameObject);
      }
    }
    this.m_UIHotspotIcons.Clear();
    this.viewport = (MAUViewport3D) null;
  }

  /// <summary>
  /// Does nothing while already showing. The viewport is stored before the emptiness checks, so
  /// Update still tracks it when no icons are built and _isShowing stays false.
  /// </summary>
  public void Show(MAUViewport3D _viewport, ViewportFrame vpFrame = null)
  {
    if (this._isShowing)
      return;
    this.viewport = _viewport;
    if (this.viewport == null)
      return;
    List<MAUHotspot> subhotspots = this.viewport.Subhotspots;
    if (subhotspots == null || subhotspots.Count == 0)
      return;
    // Viewport width and height are converted to the reference resolution before sizing the
    // container.
    Vector3 referenceResolution = MAUResolutionManager.GetPointUsingReferenceResolution(new Vector3(this.viewport.Width, this.viewport.Height));
    RectTransformExtensions.SetWidth(this.rect, referenceResolution.x);
    RectTransformExtensions.SetHeight(this.rect, referenceResolution.y);
    // An explicit vpFrame wins over the viewport's own frame; with neither, the container keeps
    // its current position.
    ViewportFrame viewportFrame = vpFrame != null ? vpFrame : this.viewport.GetViewportFrame();
    if (viewportFrame != null)
      this.rect.anchoredPosition = viewportFrame.rect.anchoredPosition + this.Offset;
    this.HotspotUIOffset = this.rect.anchoredPosition;
    // Activated only for cloning so the clones start active, then deactivated again at the end.
    this.m_UIHotspotTemplate.SetActive(true);
    foreach (MAUHotspot hotspot in subhotspots)
    {
      // Null hotspots and those flagged IsHiddenOnUI get no icon.
      if (hotspot != null && !hotspot.IsHiddenOnUI)
      {
        GameObject gameObject = Object.Instantiate<GameObject>(this.m_UIHotspotTemplate, Vector3.zero, Quaternion.identity);
        gameObject.transform.SetParent(this.transform);
        gameObject.name = hotspot.FullName;
        MAUHotspotUI component = gameObject.GetComponent<MAUHotspotUI>();
        component.Configure(hotspot);
        this.m_UIHotspotIcons.Add(component);
      }
    }
    this._isShowing = true;
    this.m_UIHotspotTemplate.SetActive(false);
  }

  private void Update()
  {
    // Follows the frame only while the viewport is in the Default or Hidding state.
    if (this.viewport == null || this.viewport.State != UIElementState.Default && this.viewport.State != UIElementState.Hidding)
      return;
    ViewportFrame viewportFrame = this.viewport.GetViewportFrame();
    if (viewportFrame != null)
      this.rect.anchoredPosition = viewportFrame.rect.anchoredPosition + this.Offset;
    this.HotspotUIOffset = this.rect.anchoredPosition;
  }

  public void RemoveUIHotspot(MAUHotspot hotspot)
  {
    // Only the first icon whose Hotspot matches is removed; with no match the call does nothing.
    MAUHotspotUI object2Destroy = null;
    foreach (MAUHotspotUI uiHotspotIcon in this.m_UIHotspotIcons)
    {
      if (uiHotspotIcon.Hotspot == hotspot)
      {
        object2Destroy = uiHotspotIcon;
        break;
      }
    }
    if (object2Destroy == null)
      return;
    this.m_UIHotspotIcons.Remove(object2Destroy);
    if (MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.parent == object2Destroy.gameObject.transform)
    {
      MAUWorld.Instance.UIController.GamePadUI.MiniA.transform.SetParent(MAUWorld.Instance.UIController.GamePadUI.transform);
      MAUWorld.Instance.UIController.GamePadUI.MiniA.SetPosition(new Vector2(0.0f, -100f));
      MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
    }
    Object.Destroy(object2Destroy.gameObject);
  }
}
