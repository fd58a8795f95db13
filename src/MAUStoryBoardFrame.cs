/*
 * Draws a four-bar border around a target RectTransform. AttachTo stores the target's
 * RectTransform, or null, and Dettach clears it. While the target is active in the hierarchy, each
 * LateUpdate converts its screen position into reference-resolution units, copies its sizeDelta
 * and resizes the bars to scale with its width. SetColor makes the bars opaque while showing and
 * transparent otherwise, and FadeIn and FadeOut start alpha tweens on all four bars.
 */
using UnityEngine;
using UnityEngine.UI;

public class MAUStoryBoardFrame : MonoBehaviour
{
	public Image up;
	public Image down;
	public Image left;
	public Image right;
	public Canvas canvas;

	private RectTransform parent;
	private RectTransform rect;

	public RectTransform frameMask;
	public Color color = Color.white;
	
	/// <summary>
	/// While false, AttachTo leaves the current target unchanged.
	/// </summary>
	bool ENABLED = true;

	/// <summary>
	/// Also false when the target is inactive, which pauses UpdateSize and makes SetColor use alpha
	/// 0.
	/// </summary>
	public bool IsShowing { get { return (parent != null && parent.gameObject.activeInHierarchy); }}

	void Awake ()
	{
		rect = GetComponent<RectTransform>();

		SetColor(color);
	}
	
	public void LateUpdate ( )
	{
		if (IsShowing)
			UpdateSize();
	}

	void UpdateSize()
	{
		// Canvas
		Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, parent.position);
		// Converts screen pixels to reference units, so a point at half the screen width maps to
		// half the reference width.
		screenPosition.x = screenPosition.x * MAUConstants.REFERENCE_RESOLUTION_WIDTH / Screen.width;
		screenPosition.y = screenPosition.y * MAUConstants.REFERENCE_RESOLUTION_HEIGHT / Screen.height;
		
		screenPosition.x *= MAUResolutionManager.aspectRatioFromReferenceResolution.x;
		screenPosition.y *= MAUResolutionManager.aspectRatioFromReferenceResolution.y;
		
		// Vertical position is measured above BottomSpace.
		screenPosition.y -= MAUResolutionManager.BottomSpace;

		rect.anchoredPosition = screenPosition;
		rect.sizeDelta = parent.sizeDelta;
		
		// Border width : ( 12 * REAL_WIDTH ) / 1056
		float borderWidth = 12 * parent.sizeDelta.x / 1056f;
		float borderOffset = borderWidth / 2;
		
		// Top and bottom bars span the full width with their x offsets zeroed, have a height of
		// borderWidth, and are pushed inward by half of it.
		up.rectTransform.offsetMin = new Vector2(0, up.rectTransform.offsetMin.y);
		up.rectTransform.offsetMax = new Vector2(0, up.rectTransform.offsetMax.y);
		up.rectTransform.sizeDelta = new Vector2(up.rectTransform.sizeDelta.x, borderWidth);
		up.rectTransform.anchoredPosition = new Vector2(up.rectTransform.anchoredPosition.x, -borderOffset);
		
		down.rectTransform.offsetMin = new Vector2(0, down.rectTransform.offsetMin.y);
		down.rectTransform.offsetMax = new Vector2(0, down.rectTransform.offsetMax.y);
		down.rectTransform.sizeDelta = new Vector2(down.rectTransform.sizeDelta.x, borderWidth);
		down.rectTransform.anchoredPosition = new Vector2(down.rectTransform.anchoredPosition.x, borderOffset);
		
		// Left and right bars span the full height in the same way.
		left.rectTransform.offsetMin = new Vector2(left.rectTransform.offsetMin.x, 0);
		left.rectTransform.offsetMax = new Vector2(left.rectTransform.offsetMax.x, 0);			
		left.rectTransform.sizeDelta = new Vector2(borderWidth, left.rectTransform.sizeDelta.y);
		left.rectTransform.anchoredPosition = new Vector2(borderOffset, left.rectTransform.anchoredPosition.y);
		
		right.rectTransform.offsetMin = new Vector2(right.rectTransform.offsetMin.x, 0);
		right.rectTransform.offsetMax = new Vector2(right.rectTransform.offsetMax.x, 0);	
		right.rectTransform.sizeDelta = new Vector2(borderWidth, right.rectTransform.sizeDelta.y);
		right.rectTransform.anchoredPosition = new Vector2(-borderOffset, right.rectTransform.anchoredPosition.y);
		
		if (frameMask != null)
		{
			// With a mask, the frame is shifted by the mask's anchored position less
			// HalfExtraBottomSpace.
			rect.anchoredPosition -= frameMask.anchoredPosition - new Vector2(0, MAUResolutionManager.HalfExtraBottomSpace);
		}
	}

	public void SetColor(Color? c = null)
	{
		Color newColor = c == null ? color : (Color) c;
		// Alpha comes only from IsShowing, so calling this right after attaching or detaching
		// shows or hides the frame at once.
		newColor.a = IsShowing ? 1 : 0;

		up.color = newColor;
		down.color = newColor;
		left.color = newColor;
		right.color = newColor;
	}
	
	public void AttachTo(GameObject parent)
	{
		if (!ENABLED)
			return;
		if(parent == null || parent.GetComponent<RectTransform>() == null)
			this.parent = null;
		else
			this.parent = parent.GetComponent<RectTransform>();

		SetColor();
	}

	/// <summary>
	/// Unlike the GameObject overload, this also starts an alpha tween towards 1 with zero
	/// duration.
	/// </summary>
	public void AttachTo(Component component)
	{
		AttachTo(component.gameObject);
		FadeOut (0f);
	}
	
	public void Dettach()
	{
		// The cast selects the GameObject overload, which accepts null.
		AttachTo((GameObject)null);
	}
	
	public void FadeIn(float time)
	{
		TweenAlphaUI.Begin (up.gameObject, time, 0f);
		TweenAlphaUI.Begin (down.gameObject, time, 0f);
		TweenAlphaUI.Begin (left.gameObject, time, 0f);
		TweenAlphaUI.Begin (right.gameObject, time, 0f);
	}

	public void FadeOut(float time)
	{
		TweenAlphaUI.Begin (up.gameObject, time, 1f);
		TweenAlphaUI.Begin (down.gameObject, time, 1f);
		TweenAlphaUI.Begin (left.gameObject, time, 1f);
		TweenAlphaUI.Begin (right.gameObject, time, 1f);
	}
}
