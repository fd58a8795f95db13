/*
 * Initialize attaches this empty subclass on PS4; every hook keeps base behaviour.
 */
using UnityEngine;

public class MAUAchievementsManager_PS4 : MAUAchievementsManager
{
}
