/// <summary>
/// Drag cycle of a 3D viewport (MAUViewport3D).
/// </summary>
public enum ViewControllerState
{
    Idle,
    WaitingForDrag,
    Dragging,
    Releasing,
}
