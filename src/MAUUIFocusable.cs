/*
 * Turns pointer events on a UI object into UIFocusChange messages. Enter sends this object, while
 * exit and disable send null; in touch mode, press and release also set or clear the cursor's
 * focused object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MAUUIFocusable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
  /// <summary>
  /// When true, the messages go out even while MAUDialogCanvasInfo.isShowingInfoDialog is set;
  /// otherwise every handler returns early during that dialog.
  /// </summary>
  public bool m_force = false;

  public void OnPointerEnter(PointerEventData eventData)
  {
    if (!this.m_force && MAUDialogCanvasInfo.isShowingInfoDialog)
      return;
    MAUMessaging.Send(GameEvent.UIFocusChange, (object) this.gameObject);
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    if (!this.m_force && MAUDialogCanvasInfo.isShowingInfoDialog)
      return;
    MAUMessaging.Send(GameEvent.UIFocusChange, null);
  }

  /// <summary>
  /// Sending null on disable means an object switched off while hovered does not stay announced as
  /// focused.
  /// </summary>
  public void OnDisable()
  {
    if (!this.m_force && MAUDialogCanvasInfo.isShowingInfoDialog)
      return;
    MAUMessaging.Send(GameEvent.UIFocusChange, null);
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    // Press and release act only in Touch input mode, and do nothing at all if MAUWorld.Instance
    // is null.
    if (MAUWorld.Instance == null || MAUWorld.Instance.InputMode != MAUInputMode.Touch || !this.m_force && MAUDialogCanvasInfo.isShowingInfoDialog)
      return;
    MAUWorld.Instance.UIController.Cursor.currentFocusedUIGameObject = this.gameObject;
    MAUMessaging.Send(GameEvent.UIFocusChange, (object) this.gameObject);
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    if (MAUWorld.Instance == null || MAUWorld.Instance.InputMode != MAUInputMode.Touch || !this.m_force && MAUDialogCanvasInfo.isShowingInfoDialog)
      return;
    MAUWorld.Instance.UIController.Cursor.currentFocusedUIGameObject = (GameObject) null;
    MAUMessaging.Send(GameEvent.UIFocusChange, null);
  }
}
