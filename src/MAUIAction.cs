/// <summary>
/// An action component on a hotspot. When the hotspot opens, MAUHotspotManager runs OnAction on
/// every action whose WaitForScript is false; the others wait for the hotspot's script.
/// </summary>
public interface MAUIAction
{
    bool WaitForScript { get; }

    void OnAction();
}
