/*
 * Extends the UI scroll rect so that drag start, drag end, and the moment inertia settles after a
 * drag are each reported through inspector-assignable trigger events. While a drag is in progress
 * with endlessMouse on, Update watches the pointer. When the pointer leaves the rect by more than
 * a margin, EndlessDrag warps the cursor to the opposite edge, shifts the content and replays an
 * end drag and a begin drag. The endlessMouseEvent flag, read by the drag handlers, pins content
 * to cachedPosition and skips the callbacks while that replay runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using UnityEngine.Events;

public class MAUScrollRectExtended : ScrollRect {
	private bool dragging;
	private bool checkingMovement;
	public bool endlessMouse;
	/// <summary>
	/// Set from the start of EndlessDrag until one frame after its synthetic drag restart.
	/// </summary>
	private bool endlessMouseEvent;
	private Vector2 cachedPosition;
	public float velocityThreshold = 0.1f;
	/// <summary>
	/// Margin, in reference-resolution units, that the pointer must pass beyond a rect edge before
	/// a wrap starts.
	/// </summary>
	private int endlessMouseThreshold = 2;

	public EventTrigger.TriggerEvent onBeginDrag = null;
	public EventTrigger.TriggerEvent onEndDrag = null;
	public EventTrigger.TriggerEvent onEndDragAndMovementEnds = null;

	public bool IsDragging {
		get {
			return dragging;
		}
	}
	protected override void OnEnable() {
		base.OnEnable();
		this.dragging = false;
		this.checkingMovement = false;
		this.endlessMouseEvent = false;
	}

	// Update is called once per frame
	void Update() {
		if (dragging && this.endlessMouse) {
			ManageEndlessMouse();
		}
	}

	void FixedUpdate() {
		// After a real drag ends, this fires once when inertia slows to velocityThreshold or
		// below; with 0.1, a velocity of (0.06, 0.08) has magnitude 0.1 and ends the check.
		if (!this.dragging && this.checkingMovement) {
			if (velocity.magnitude <= this.velocityThreshold) {
				this.checkingMovement = false;
				this.OnEndDragAndMovementEnds();
			}
		}
	}

	public override void OnDrag(PointerEventData eventData) {
		if (this.endlessMouseEvent) {
			this.content.anchoredPosition = this.cachedPosition;
			return;
		}
		base.OnDrag(eventData);
	}

	public override void OnBeginDrag(PointerEventData eventData) {
		// Base runs before the wrap check, so ScrollRect still handles the synthetic begin event
		// during a wrap; only the flag and callback are skipped.
		base.OnBeginDrag(eventData);
		
		if (this.endlessMouseEvent) {
			this.content.anchoredPosition = this.cachedPosition;
			return;
		}

		this.dragging = true;
		if (this.onBeginDrag != null) {
			this.onBeginDrag.Invoke(null);
		}
	}

	public override void OnEndDrag(PointerEventData eventData) {
		base.OnEndDrag(eventData);

		if (this.endlessMouseEvent) {
			this.content.anchoredPosition = this.cachedPosition;
			return;
		}

		this.dragging = false;
		// Hands off to FixedUpdate, which polls velocity until the movement settles.
		this.checkingMovement = true;
		if (this.onEndDrag != null) {
			this.onEndDrag.Invoke(null);
		}
	}

	public void OnEndDragAndMovementEnds() {
		if (this.endlessMouseEvent) {
			return;
		}

		if (this.onEndDragAndMovementEnds != null) {
			this.onEndDragAndMovementEnds.Invoke(null);
		}
	}

	private void ManageEndlessMouse() {
		if (this.endlessMouseEvent) {
			return;
		}

		Vector3 mousePosition = MAUResolutionManager.GetMousePositionFromTopLeftUsingReferenceResolution();
		Vector3 newPosition = mousePosition;
		RectTransform scrollRectTransform = this.GetComponent<RectTransform>();

		// Bounds assume the rect is centred in the reference resolution and are measured from the
		// top-left like the mouse position; if the reference width were 1920, a width of 800 would
		// give left 560 and right 1360.
		float scrollRectLeft = (MAUConstants.REFERENCE_RESOLUTION_WIDTH - scrollRectTransform.sizeDelta.x) * 0.5f;
		float scrollRectTop = (MAUConstants.REFERENCE_RESOLUTION_HEIGHT - scrollRectTransform.sizeDelta.y) * 0.5f;
		float scrollRectWidth = scrollRectTransform.sizeDelta.x;
		float scrollRectHeight = scrollRectTransform.sizeDelta.y;

		Vector2 contentOffset = Vector2.zero;

		// Wraps horizontally only while the normalized position is within 0..1, not overscrolled;
		// leaving past the left edge puts the cursor just past the right edge and moves content by
		// half the width.
		if (this.horizontalNormalizedPosition >= 0 && this.horizontalNormalizedPosition <= 1) {
			if (mousePosition.x < scrollRectLeft - this.endlessMouseThreshold) {
				newPosition.x = scrollRectLeft + scrollRectWidth + this.endlessMouseThreshold;
				contentOffset.x = scrollRectWidth * 0.5f;
			} else if (mousePosition.x > scrollRectLeft + scrollRectWidth + this.endlessMouseThreshold) { // right
				newPosition.x = scrollRectLeft - this.endlessMouseThreshold;
				contentOffset.x = -scrollRectWidth * 0.5f;
			}
		}

		if (this.verticalNormalizedPosition >= 0 && this.verticalNormalizedPosition <= 1) {
			if (mousePosition.y < scrollRectTop - this.endlessMouseThreshold) { // top
				newPosition.y = scrollRectTop + scrollRectHeight - this.endlessMouseThreshold;
				contentOffset.y = scrollRectHeight * 0.5f;
			} else if (mousePosition.y > scrollRectTop + scrollRectHeight + this.endlessMouseThreshold) { // bottom
				newPosition.y = scrollRectTop + this.endlessMouseThreshold;
				contentOffset.y = -scrollRectHeight * 0.5f;
			}
		}

		// Acts only in mouse mode and only when some axis wrapped; converts the top-left reference
		// target to screen pixels with y flipped.
		if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse && newPosition != mousePosition) {
			Vector2 destinationPosition = new Vector2(
					(int)(newPosition.x * Screen.width / MAUConstants.REFERENCE_RESOLUTION_WIDTH),
					(int)((MAUConstants.REFERENCE_RESOLUTION_HEIGHT - newPosition.y) * Screen.height / MAUConstants.REFERENCE_RESOLUTION_HEIGHT));

			StartCoroutine(this.EndlessDrag(destinationPosition, contentOffset));
		}
	}

	private IEnumerator EndlessDrag(Vector2 position, Vector2 offset) {
		this.endlessMouseEvent = true;
		// Stops inertia and records the content position, then waits a frame before the synthetic
		// end and restart.
		this.StopMovement();
		this.cachedPosition = this.content.anchoredPosition;
		yield return null;

		PointerEventData data = new PointerEventData(EventSystem.current);
		data.dragging = false;
		data.scrollDelta = Vector2.zero;
		data.delta = Vector2.zero;
		this.OnEndDrag(data);

		// The cursor and content move between the two synthetic events, so the new drag begins
		// from the wrapped position.
		MAUWorld.Instance.UIController.Cursor.SetPosition(position);
		this.content.anchoredPosition += offset;

		PointerEventData data2 = new PointerEventData(EventSystem.current);
		data2.dragging = true;
		data2.position = position;
		data2.scrollDelta = Vector2.zero;
		data2.delta = Vector2.zero;
		this.OnBeginDrag(data2);

		// The flag stays set for one more frame, so drag events arriving right after the warp are
		// absorbed.
		yield return null;

		this.endlessMouseEvent = false;
	}
}
