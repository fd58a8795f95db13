/// <summary>
/// Fade cycle of a MAUInterfaceButton.
/// </summary>
public enum InterfaceButtonState
{
    Off,
    GoingOn,
    On,
    GoingOff,
}
