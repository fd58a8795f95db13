/// <summary>
/// How the player drives the game. The names are saved as text in the config (MAUSaveConfig) and
/// used as keys of the InfoMsg rows and of the menu buttons ("MouseButton"), so they must not
/// change. The first three follow the columns of the controls menu.
/// </summary>
public enum MAUInputMode
{
    GamePad,
    Mouse,
    Touch,
    Emulated,
}
