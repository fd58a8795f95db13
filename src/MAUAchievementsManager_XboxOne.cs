/*
 * Initialize attaches this empty subclass on Xbox One; hooks keep base behaviour.
 */
using UnityEngine;

public class MAUAchievementsManager_XboxOne : MAUAchievementsManager
{
}
