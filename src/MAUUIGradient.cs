using UnityEngine;

/// <summary>
/// Colour gradient over a UI graphic, added at run time to inventory item images (horizontal
/// fade-out at the sides) and credits texts (radial). Unity's mesh effect tints the graphic's
/// vertices from StartColor to EndColor; callers toggle enabled to refresh it. Nothing is drawn
/// here, so the component only holds the settings.
/// </summary>
public class MAUUIGradient : MonoBehaviour
{
    public enum Type
    {
        Horizontal,
        Radial,
    }

    public Type GradientType = Type.Horizontal;

    /// <summary>
    /// When true the graphic keeps its own alpha and only the colour channels are tinted.
    /// </summary>
    public bool m_keepAlpha = true;

    public Color StartColor = Color.white;
    public Color EndColor = Color.white;

    /// <summary>
    /// Moves the middle of the gradient along its axis (0 is centred). The inventory items sweep
    /// it from -1.5 to 1.5.
    /// </summary>
    public float Offset = 0.0f;
}
