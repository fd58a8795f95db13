/// <summary>
/// Player a hotspot or scene object belongs to. PlayerOne and PlayerTwo equal the player numbers
/// of MAUWorld.CurrentPlayerControl. All is the same value as Both, the default of a hotspot.
/// </summary>
public enum MAUSceneObjectOwner
{
    Both = 0,
    PlayerOne = 1,
    PlayerTwo = 2,
    All = Both,
}
