using UnityEngine;

/// <summary>
/// Size, scale and anchor helpers for RectTransform. Sizes are the actual rect size (rect), and
/// setting one keeps the anchors and the pivot's place (SetSizeWithCurrentAnchors).
/// </summary>
public static class RectTransformExtensions
{
    public static void SetDefaultScale(this RectTransform trans)
    {
        trans.localScale = Vector3.one;
    }

    /// <summary>
    /// Puts the pivot and both anchors on the same point, e.g. (0.5, 0.5) for the centre.
    /// </summary>
    public static void SetPivotAndAnchors(this RectTransform trans, Vector2 aVec)
    {
        trans.pivot = aVec;
        trans.anchorMin = aVec;
        trans.anchorMax = aVec;
    }

    public static Vector2 GetSize(this RectTransform trans)
    {
        return trans.rect.size;
    }

    public static float GetWidth(this RectTransform trans)
    {
        return trans.rect.width;
    }

    public static float GetHeight(this RectTransform trans)
    {
        return trans.rect.height;
    }

    public static void SetSize(this RectTransform trans, Vector2 newSize)
    {
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newSize.x);
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newSize.y);
    }

    public static void SetWidth(this RectTransform trans, float newSize)
    {
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newSize);
    }

    public static void SetHeight(this RectTransform trans, float newSize)
    {
        trans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newSize);
    }
}
