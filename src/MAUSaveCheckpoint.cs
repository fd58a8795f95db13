/// <summary>
/// Holds a key string and an incident string, both set by the constructor.
/// </summary>
public class MAUSaveCheckpoint
{
    public string m_Key;
    public string m_Incident;

    public MAUSaveCheckpoint(string key, string incident)
    {
        this.m_Key = key;
        this.m_Incident = incident;
    }
}
