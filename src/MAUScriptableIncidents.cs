using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset Resources/Incidents/Incidents_&lt;block&gt; with the incidents a block starts with.
/// MAUSceneSettings calls ExecuteAll when each scene of the block starts.
/// </summary>
public class MAUScriptableIncidents : ScriptableObject
{
    public enum MAUScriptableIncidentType
    {
        Object,
        Item,
        Integer
    }

    [System.Serializable]
    public class MAUScriptableIncident
    {
        public string m_Key;
        public MAUScriptableIncidentType m_Type;
        /// <summary>
        /// Statuses of an Object or Item incident; the first one is its starting status.
        /// </summary>
        public List<string> m_Status = new List<string>();
        /// <summary>
        /// Starting value of an Integer incident.
        /// </summary>
        public int m_Value;
    }

    public List<MAUScriptableIncident> m_incidents = new List<MAUScriptableIncident>();

    /// <summary>
    /// Registers every incident of the list that the world does not have yet. Incidents already
    /// registered (earlier visits, loaded games) keep their state.
    /// </summary>
    public void ExecuteAll()
    {
        foreach (MAUScriptableIncident incident in m_incidents)
        {
            if (string.IsNullOrEmpty(incident.m_Key) || MAUWorld.Instance.HasIncident(incident.m_Key))
            {
                continue;
            }

            // The constructors register the incidents in MAUWorld.
            switch (incident.m_Type)
            {
                case MAUScriptableIncidentType.Item:
                    new MAUIncidentItem(incident.m_Key, incident.m_Status);
                    break;
                case MAUScriptableIncidentType.Integer:
                    new MAUIncidentInteger(incident.m_Key, incident.m_Value);
                    break;
                default:
                    new MAUIncidentObject(incident.m_Key, incident.m_Status);
                    break;
            }
        }

        Debug.Log("[MAUScriptableIncidents] " + name + ": " + m_incidents.Count + " incidents checked");
    }
}
