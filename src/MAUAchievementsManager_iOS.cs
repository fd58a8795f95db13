/*
 * Declares no members, so it behaves exactly like the base achievements manager.
 */
using UnityEngine;

public class MAUAchievementsManager_iOS : MAUAchievementsManager
{
}
