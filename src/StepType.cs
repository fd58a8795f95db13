/// <summary>
/// Kind of footstep sound. The names come from the walk animations' NewStep events and the values
/// from the footstep zones (MAUFootstepsCollider) and MAUFootsteps.stepsByType, all of them assets;
/// the code names none.
/// </summary>
public enum StepType
{
}
