/*
 * Serializable asset listing progress incident keys in blocks. LoadIncidents passes each key and
 * its reached flag to MAUProgress, block by block in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class MAUProgressScriptableIncidents : ScriptableObject
{
    [System.Serializable]
    public class MAUProgressBlockIncidents
    {
        public string m_BlockID;
        public List<MAUProgressIncident> m_incidents = new List<MAUProgressIncident>();
    }

    [System.Serializable]
    public class MAUProgressIncident
    {
        public string m_Key;
        [HideInInspector]
        public bool m_Reached;
    }

    public List<MAUProgressBlockIncidents> m_blockIncidents = new List<MAUProgressBlockIncidents>();

    public void LoadIncidents()
    {
        foreach (var block in m_blockIncidents)
        {
            foreach (var incident in block.m_incidents)
            {
                // Needs MAUProgress.Instance to be set; a key repeated in any block is rejected by
                // RegisterIncident.
                MAUProgress.Instance.RegisterIncident(incident.m_Key, incident.m_Reached);
            }
        }
    }
}
