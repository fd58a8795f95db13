/// <summary>
/// Which interface button a MAUInterfaceButton is: the viewport frame's conversation and
/// view-character buttons (MAUViewportButtonsController) and the YES/NO buttons (MAUYesNoButtons).
/// Set in the inspector; nothing reads it at run time, so no value is named here.
/// </summary>
public enum InterfaceButton
{
}
