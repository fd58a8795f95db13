/// <summary>
/// A persistent game-state flag. MAUWorld keeps them by key (MAUWorld.IncidentsDictionary) and
/// saved games store clones of them. Scripts and criteria strings ("key|status") compare
/// CurrentStatus with a status name.
/// </summary>
public interface MAUIIncident
{
    string IncidentKey { get; }

    string CurrentStatus { get; }

    ETypeIncident IncidentType { get; }

    void SetCurrentStatus(string _strStatus);
}
