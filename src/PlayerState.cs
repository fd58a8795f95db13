/// <summary>
/// States of the MAUPlayer state machine, in the order of MAUPlayer.ControlPlayerState.
/// </summary>
public enum PlayerState
{
    Idle,
    WaitingForPath1,
    WaitingForPath2,
    Walking,
    LookingAtAfterWalking,
    LookingAt,
    TeleportFadeOut,
    TeleportFadeIn,
}
