/// <summary>
/// Platforms of the per-platform variables (MAUPlatformVarEnabled).
/// </summary>
public enum MAUPlatform
{
    EDITOR,
    PC,
    OSX,
    PS4,
    XBOXONE,
    IOS,
    ANDROID,
    SWITCH,
}
