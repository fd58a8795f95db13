/*
 * Gives a horizontal ScrollRect that snaps its content to whole multiples of itemWidth when a drag
 * ends, and reports which item slots sit inside the viewport. A drag that starts while input is
 * unlocked sets the dragging flag. While dragging, each Update recomputes slot visibility from the
 * position rounded to the nearest slot. On release, SetSnap clamps a target, starts an eased
 * animation that Update applies each frame, and recomputes visibility for that target. Drag start
 * and end also switch the inventory manager's dragging flag, the cursor lock and the custom
 * cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MAUScrollRect : ScrollRect
{
	/// <summary>
	/// Spacing of one slot along the content. Snapping and the hidden-slot counts divide positions
	/// by it, so it must not be zero.
	/// </summary>
	public float itemWidth = 168;
	public Vector2 itemNormalSize = new Vector2(152,160);
	public Vector2 itemBigSize = new Vector2(202,212);
	public Vector2 itemSmallSize = new Vector2(100,106);

	public float snapAniTime = 0.4f;
	public MAUEasingType snapAniEase = MAUEasingType.QuintEaseOut;
	public float highlightAniTimeIn = 0.15f;
	public MAUEasingType highlightAniEaseIn = MAUEasingType.SineEaseIn;
	public float highlightAniTimeOut = 0.15f;
	public MAUEasingType highlightAniEaseOut = MAUEasingType.SineEaseOut;
	public float takeObjectAniTimeIn = 0.4f;
	public MAUEasingType takeObjectAniEaseIn = MAUEasingType.SineEaseOut;
	public float takeObjectAniWaitTime = 0.4f;
	public float takeObjectAniTimeOut = 0.3f;
	public MAUEasingType takeObjectAniEaseOut = MAUEasingType.SineEaseIn;

	public float hideToShowViewportTime = 0.4f;
	public float fadeSizePixels = 12;
	public float fadeSpeed = 2f;
	
	/// <summary>
	/// Target content x chosen by the last SetSnap. Moving the content further left gives a more
	/// negative value.
	/// </summary>
	public float snapTo;
	private bool dragging = false;
	private bool snapping = false;
	private MAUAnimatedFloat snapAni;
	
	private int _hiddenLeft = 0;
	private int _hiddenRight = 0;
	private int _totalItems = 0;
	private int _visibleItems = 0;

	public bool IsMoving { get {return dragging || snapping; } }
	public bool IsDragging { get {return dragging; } }

	public Vector2 ScrollPosition{get{return content.anchoredPosition;}}
	
	private RectTransform thisRect;
	public bool isInfoItem = false;
	
	protected override void Start() {
		base.Start();
		thisRect = GetComponent<RectTransform>();
	}
	
	/// <summary>
	/// Fade width as a fraction of the viewport width, for example 12 px over a 600 px viewport
	/// gives 0.02. thisRect is only set in Start, so this must be called after Start.
	/// </summary>
	public float GetFadeSizePerOne () {
		return fadeSizePixels / thisRect.GetWidth();
	}
	
	#region mouseEvents
	public override void OnBeginDrag (PointerEventData eventData)
	{
	    // While input is locked the drag never starts and dragging stays false, so OnDrag drops
	    // the moves of this gesture.
	    if (MAUWorld.Instance.LockInput)
	        return;

		base.OnBeginDrag(eventData);
		dragging = true;
		MAUInventoryManager.Instance.IsDragging = true;
		MAUMessaging.Send(GameEvent.HighlightInventoryItem,this);
	    Cursor.lockState = CursorLockMode.Confined;
        MAUWorld.Instance.UIController.Cursor.Hide();
    }

	public override void OnDrag (PointerEventData eventData)
	{
	    // Moves are forwarded to the base ScrollRect only after OnBeginDrag accepted the drag.
	    if (dragging) {
		    base.OnDrag (eventData);

		}
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		// Rounds to the nearest slot. With itemWidth 168 and x = -250, -250/168 ≈ -1.49 rounds to
		// -1, so the snap request is -168 before SetSnap clamps it.
		SetSnap(Mathf.Round(content.anchoredPosition.x / itemWidth) * itemWidth);
		dragging = false;
		MAUInventoryManager.Instance.IsDragging = false;
        Cursor.lockState = CursorLockMode.None;
        MAUWorld.Instance.UIController.Cursor.Show(false);

        // In touch mode the highlight is cleared by sending a null target.
        if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
            MAUMessaging.Send(GameEvent.HighlightInventoryItem, null);
		}
	
	/// <summary>
	/// extraWidth is counted as part of the content when deciding whether the content fits and
	/// where to centre it.
	/// </summary>
	public void SetSnap (float snap, float extraWidth = 0) {
		// dif is positive when the content is narrower than the viewport, and negative by the
		// overflow otherwise.
		float dif = thisRect.GetWidth() - content.GetWidth() - extraWidth;
		snapTo = snap;
		// If the content fits, it is centred and the requested snap is ignored. For example,
		// viewport 600 and content 336 give 300 - 168 = 132.
		if (dif>0) {
			snapTo = thisRect.GetWidth()*0.5f - (content.GetWidth()+extraWidth)*0.5f;
		} else {			
			// If the content overflows, the target is clamped to [dif, 0]. For example, viewport
			// 600 and content 1008 give dif -408, so a request of -504 becomes -408 and a request
			// of 168 becomes 0.
			if (snapTo >=0) {
				snapTo = 0f;
			} else if (snapTo <dif) {
				// In this branch dif is not positive, so the target becomes dif: the position
				// where the content's right edge meets the viewport's right edge.
				snapTo = dif >= 0?0:dif;
			}
		}
		snapping = true;
		// The animation starts from the current x, so calling SetSnap again mid-snap continues
		// without a jump.
		snapAni = new MAUAnimatedFloat(content.anchoredPosition.x,snapTo,snapAniTime,snapAniEase);
		// Visibility is computed for the destination, not for the current frame.
		ManageHiddenItems(snapTo);
	}
	
	public void ForceScrollPosition (Vector2 pos) {
		content.anchoredPosition = pos;
	}
	
	/// <summary>
	/// Counts whole slots cut off on each side of the viewport and broadcasts one bool per slot.
	/// For example, itemWidth 168, content 1008, viewport 504 and pos -336 give hiddenLeft 2 and
	/// hiddenRight 1 ((-336+1008-504)/168). That leaves total 6, visible 3 and the list
	/// [F,F,T,T,T,F].
	/// </summary>
	private void ManageHiddenItems (float pos) {
		int hiddenLeft = 0;
		if (pos<0) {
			hiddenLeft = Mathf.Abs(Mathf.RoundToInt (pos / itemWidth));
		}
		int hiddenRight = 0;
		if (pos+content.GetWidth()>thisRect.GetWidth()) {
			hiddenRight = Mathf.Abs(Mathf.RoundToInt ((pos+content.GetWidth()-thisRect.GetWidth()) / itemWidth));
		}
		int total = Mathf.RoundToInt(content.GetWidth() / itemWidth);
		int visible = total -hiddenLeft-hiddenRight;
		// Nothing is sent when all four counts match the last broadcast, so dragging within one
		// slot does not repeat the message.
		if (_hiddenLeft == hiddenLeft && _hiddenRight == hiddenRight && _totalItems == total && _visibleItems == visible) {
			return;
		}
		
		_hiddenLeft = hiddenLeft;
		_hiddenRight = hiddenRight;
		_totalItems = total;
		_visibleItems = visible;
		
		List<bool> state = new List<bool>();
		for (int i =0;i<_totalItems;i++) {
			state.Add(false);
		}
		// Visible slots form one contiguous run starting after the hidden-left ones.
		for (int i= _hiddenLeft;i<_hiddenLeft+_visibleItems;i++) {
			state[i] = true;
		}
		MAUMessaging.Send(GameEvent.ScrollItemsVisibleStateChange,this,state);
	}
	#endregion mouseEvents

	private void Update () {
		if (dragging) {
			// During a drag, visibility follows the live position rounded to a slot. No animation
			// runs here.
			ManageHiddenItems(Mathf.Round(content.anchoredPosition.x / itemWidth) * itemWidth);
		} else if (snapping) {
			// Once the animation reports done, snapping clears and IsMoving becomes false.
			if (snapAni!=null && !snapAni.IsDone) {
				content.anchoredPosition = new Vector2(snapAni.Value,content.anchoredPosition.y);
			} else {
				snapping = false;
			}
		}
	}
	
	/// <summary>
	/// Losing focus mid-drag in touch mode runs the release path, so the content snaps and the
	/// cursor is restored. OnEndDrag never reads its argument, so null is accepted.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus) {
			if (MAUWorld.Instance.InputMode == MAUInputMode.Touch) {
				if (dragging) {
					OnEndDrag(null);
				}
			}
		}
	}
}
