/// <summary>
/// Kind of incident (MAUIIncident.IncidentType), also chosen for achievement targets.
/// </summary>
public enum ETypeIncident
{
    UNDEFINED,
    CONVERSATION,
    INTEGER,
    ACTIVATEDTIMES,
    CHAIN,
    ANIMATION,
    CHARACTER,
}
