/// <summary>
/// Kind of 3D viewport; it picks the viewport tip (MAUViewportTip) and the viewport UI.
/// </summary>
public enum Viewport3DType
{
    Basic,
    Items,
    Character,
    CameraPathHorizontal,
    CameraPathVertical,
    Panning2D,
    Blank,
}
