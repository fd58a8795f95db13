/// <summary>
/// Show and hide cycle of inventory, viewports, veils and other UI elements. Default is only
/// named by MAUUIHotspotsController.
/// </summary>
public enum UIElementState
{
    Hidden,
    Showing,
    Visible,
    Hidding,
    Default,
}
