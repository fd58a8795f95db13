/// <summary>
/// Empty subclass, so its behavior is exactly that of MAUSavedGamesManager.
/// </summary>
public class MAUSavedGamesManager_XboxOne_Title : MAUSavedGamesManager
{
}
