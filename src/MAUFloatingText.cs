/*
 * Places a pooled floating text at a point in the reference resolution, relative to a chosen
 * pivot, and keeps it inside a safety margin. Each ShowText overload picks a colour and forwards
 * to _ShowText, which sets the margin for the input mode, stores the point and pivot, and hands
 * SetPosition to the text component's ShowText so placement uses the rect's size at the moment
 * that callback runs. HideText hides the text and by default gives this object back to the
 * floating text manager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MAUFloatingText : MonoBehaviour
{
    /// <summary>
    /// Margin kept from the screen edges; _ShowText overwrites it on every show.
    /// </summary>
    public Vector2 safetyZone = new Vector2(20, 10);

    RectTransform rect;
    public RectTransform Rect { get { return rect; } }

    Coroutine showCoroutine;

    public bool IsShowing { get { return Text.IsShowing; } }

    public enum TextPivot { LeftUp, LeftDown, RightUp, RightDown, Center};

    MAUUITextWithButtons text;
    public Color color { get { return Text.color; } }
    public MAUUITextWithButtons Text { get { return text; } }

    /// <summary>
    /// Stored because SetPosition takes no arguments when it runs as the text's callback; y grows
    /// downward here and is negated only at the end.
    /// </summary>
    int posX; 
    int posY; 
    TextPivot pivot = TextPivot.Center;

    /// <summary>
    /// Both components are read from this GameObject, so it needs a RectTransform and a
    /// MAUUITextWithButtons.
    /// </summary>
    void Awake()
    {
        rect = GetComponent<RectTransform>();
        text = GetComponent<MAUUITextWithButtons>();
    }
	
    /// <summary>
    /// Clamps the pivoted corner into the margin. With margin (20,10) and a 200-wide rect, an x
    /// beyond REFERENCE_RESOLUTION_WIDTH - 20 - 200 is pulled back to that value, and a y below 10
    /// becomes safetyZone.y - 10, which is 0 with the default margin.
    /// </summary>
    void SetPosition()
    {
        Vector2 pivotPosition = GetPivotPosition(posX, posY, pivot);
        
        if (pivotPosition.x < safetyZone.x)
            pivotPosition.x = (int)safetyZone.x;
        else if (pivotPosition.x > MAUConstants.REFERENCE_RESOLUTION_WIDTH - safetyZone.x - rect.sizeDelta.x)
            pivotPosition.x = (int)(MAUConstants.REFERENCE_RESOLUTION_WIDTH - safetyZone.x - rect.sizeDelta.x);
        
        if (pivotPosition.y < safetyZone.y)
            pivotPosition.y = (int)safetyZone.y - 10;
        else if (pivotPosition.y > MAUConstants.REFERENCE_RESOLUTION_HEIGHT - safetyZone.y - rect.sizeDelta.y)
            pivotPosition.y = (int)(MAUConstants.REFERENCE_RESOLUTION_HEIGHT - safetyZone.y - rect.sizeDelta.y);

        // A positive anchoredPosition y points up, so the downward y is negated.
        pivotPosition.y = -pivotPosition.y;
        rect.anchoredPosition = pivotPosition;
    }

	/// <summary>
	/// Converts the point into the rect's top-left corner, and Center means bottom centre: point
	/// (500,400) with a 200×50 rect gives (400,350).
	/// </summary>
	Vector2 GetPivotPosition(int x, int y, TextPivot pivot)
	{
        switch (pivot)
        {
            case TextPivot.LeftUp:
                return new Vector2(x, y);
            case TextPivot.LeftDown:
                return new Vector2(x, y - (int)rect.sizeDelta.y);
            case TextPivot.RightUp:
                return new Vector2(x - (int)rect.sizeDelta.x, y);
            case TextPivot.RightDown:
                return new Vector2(x - (int)rect.sizeDelta.x, y - (int)rect.sizeDelta.y);
            default://Center = Center DOWN
                return new Vector2(x - (int)(rect.sizeDelta.x / 2), y - (int)rect.sizeDelta.y);
        }
	}

	public void ShowText(string text,
                         int posX, 
                         int posY,
                         TextPivot pivot = TextPivot.LeftUp,
                         TextAlignment alignment = TextAlignment.Center,
                         float aniTime = .05f,
                         Nullable<int> fontSize = default(Nullable<int>),
                         Nullable<float> lineSpacing = default(Nullable<float>))
	{
        _ShowText(text, Color.white, posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing);
	}

    public void ShowText(string text,
                         float alpha,
                         int posX,
                         int posY,
                         TextPivot pivot = TextPivot.LeftUp,
                         TextAlignment alignment = TextAlignment.Center,
                         float aniTime = .05f,
                         Nullable<int> fontSize = default(Nullable<int>),
                         Nullable<float> lineSpacing = default(Nullable<float>))
    {
        _ShowText(text, new Color(1f, 1f, 1f, alpha), posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing);
    }

    public void ShowText(string text,
                         Color color,
                         int posX,
                         int posY,
                         TextPivot pivot = TextPivot.LeftUp,
                         TextAlignment alignment = TextAlignment.Center,
                         float aniTime = .05f,
                         Nullable<int> fontSize = default(Nullable<int>),
                         Nullable<float> lineSpacing = default(Nullable<float>))
    {
        _ShowText(text, color, posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing);
    }

    void _ShowText(string text,
                   Color color,
                   int posX,
                   int posY,
                   TextPivot pivot = TextPivot.LeftUp,
                   TextAlignment alignment = TextAlignment.Center,
                   float aniTime = .05f,
                   Nullable<int> fontSize = default(Nullable<int>),
                   Nullable<float> lineSpacing = default(Nullable<float>))
    {
        // In gamepad mode the margin is half the gap between the reference resolution and the safe
        // area on each axis; otherwise it goes back to (20,10).
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
            safetyZone = (new Vector2(MAUConstants.REFERENCE_RESOLUTION_WIDTH, MAUConstants.REFERENCE_RESOLUTION_HEIGHT) - MAUResolutionManager.safeAreaSize) / 2f;
        else
            safetyZone = new Vector2(20, 10);

        this.posX = posX;
        // posY is shifted up by HalfExtraBottomSpace before SetPosition clamps it.
        this.posY = posY - MAUResolutionManager.HalfExtraBottomSpace;
        this.pivot = pivot;

        // When no font size is given, the language's floating-text size is used.
        Text.ShowText(text, color, alignment, aniTime, SetPosition, fontSize == null ? MAUWorld.Instance.UIController.GetLanguageFontSizeFloatingText() : fontSize, lineSpacing);
	}

	/// <summary>
	/// Pass returnToPool as false to hide the text without handing this object back to the manager.
	/// </summary>
	public void HideText(float aniTime = .05f, bool returnToPool = true)
    {
        Text.HideText(aniTime);

        if (returnToPool)
            MAUFloatingTextManager.Instance.ReturnFloatingText(this);
    }
}
