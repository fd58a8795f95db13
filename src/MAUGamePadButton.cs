/// <summary>
/// Gamepad buttons sent with GameEvent.GamepadButtonPressed and GamepadButtonReleased. None is 0
/// (MAUViewport3D compares the trigger with 0). The d-pad and the sticks used as a d-pad report
/// Top, Bottom, Left and Right, which are the same buttons as DPadUp, DPadDown, DPadLeft and
/// DPadRight that the listeners check.
/// </summary>
public enum MAUGamePadButton
{
    None = 0,
    Accept,
    Cancel,
    ViewCharacter,
    ChangeCharacter,
    DPadUp,
    DPadRight,
    DPadDown,
    DPadLeft,
    LT,
    RT,
    Start,
    StoryBoard,
    LB,
    RB,
    LeftJoystick,
    RightJoystick,
    Top = DPadUp,
    Right = DPadRight,
    Bottom = DPadDown,
    Left = DPadLeft,
}
