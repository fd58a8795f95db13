/// <summary>
/// Declares no members of its own, so it behaves like MAUSavedGamesManager.
/// </summary>
public class MAUSavedGamesManager_PS4 : MAUSavedGamesManager
{
}
