/// <summary>
/// Layout of the player buttons of the inventory: one player, two players, or the selected one
/// only.
/// </summary>
public enum PlayerButtonsMode
{
    Single,
    Double,
    Simple,
}
