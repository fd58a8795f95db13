/*
 * Tracks how many named progress incidents have been reached, keeping a current count and the
 * highest count seen. Both are also given as fractions and percentage strings of the registered
 * incident total. Start clears the incident table and loads a ScriptableObject from Resources,
 * which calls RegisterIncident for each entry through the static Instance, so Awake must have set
 * it first. SetIncidentProgress marks an incident reached, updates the counts and broadcasts
 * ProgressIncidentChanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class MAUProgress : MonoBehaviour
{
    private static MAUProgress instance = null;

    public Dictionary<string, bool> incidentsToCheck = new Dictionary<string, bool>();

    public static MAUProgress Instance
    {
        get { return instance; }
    }

    public int CurrentProgress { get; set; }

    public float CurrentProgressNormalized
    {
        get
        {
            // Float division by the incident count: 3 of 8 gives 0.375. With no incidents
            // registered, a count of 0 gives NaN and a positive count gives infinity.
            return (float) CurrentProgress / incidentsToCheck.Count;
        }
    }

    public string CurrentProgressPercentage
    {
        get
        {
            // Format "n2" keeps two decimals, so 0.375 becomes "37.50%", with digit separators
            // from the current culture.
            return (CurrentProgressNormalized * 100f).ToString("n2") + "%";
        }
    }

    public int HighestProgress { get; set; }

    public float HighestProgressNormalized
    {
        get
        {
            return (float) HighestProgress / incidentsToCheck.Count;
        }
    }

    public string HighestProgressPercentage
    {
        get
        {
            return (HighestProgressNormalized * 100f).ToString("n2") + "%";
        }
    }

    public bool IsCurrentProgressTheHighest
    {
        get { return CurrentProgress >= HighestProgress; }
    }

    public bool GameWasCompleted
    {
        get { return HighestProgress >= incidentsToCheck.Count; }
    }

    private void Awake()
    {
        // A later duplicate neither replaces the instance nor is destroyed here.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        LoadProgressEventsFromDisk();
    }

    private void LoadProgressEventsFromDisk()
    {
        // Replacing the dictionary discards earlier registrations before the asset registers its
        // incidents again.
        incidentsToCheck = new Dictionary<string, bool>();

        MAUProgressScriptableIncidents progressIncidents =
    Resources.Load("Progress/ProgressEvents", typeof(MAUProgressScriptableIncidents)) as
    MAUProgressScriptableIncidents;

        if (progressIncidents != null)
        {
            progressIncidents.LoadIncidents();
        }
        else
        {
            Debug.LogWarning(
        "[MAUProgress] No se han podido encontrar los eventos para calcular el progreso en el juego en Resources/Progress/ProgressEvents");
        }
    }

    /// <summary>
    /// When you reload your progress incidents from file, you have to reset the progress incidents you don't
    /// have at Resources/Progress/ProgressEvents
    /// </summary>
    public System.Collections.IEnumerator ResetAllProgressIncidents()
    {
        List<string> keys = new List<string>(incidentsToCheck.Keys);
        yield return null;//This yield fixes a problem where dictionary changes when enumerated

        int counter = 20;
        // Iterates the copied key list, so the indexer writes never enumerate the dictionary
        // itself. 20 keys are reset per frame, so 45 keys take three frames (20, 20, 5). Only the
        // flags change; CurrentProgress and HighestProgress keep their values.
        foreach (string key in keys)
        {
            incidentsToCheck[key] = false;
            counter--;
            if (counter <= 0)
            {
                counter = 20;
                yield return null;
            }
        }
    }

    public void SetIncidentProgress(string incidentName)
    {
        if (incidentsToCheck.ContainsKey(incidentName))
        {
            // An incident already marked reached changes nothing and sends no event.
            if (!incidentsToCheck[incidentName])
            {
                incidentsToCheck[incidentName] = true;
                CurrentProgress++;
                bool progressChanged = false;
                // Example: with Highest at 5, Current going from 4 to 5 ties it, so Highest is set
                // and the event carries true. Going from 2 to 3 leaves progressChanged false
                // unless the highest count already covers every incident.
                if (IsCurrentProgressTheHighest)
                {
                    HighestProgress = CurrentProgress;
                    progressChanged = true;
                }
                if (GameWasCompleted)
                {
                    progressChanged = true;//Always send the progress, even if it it's not an advancement
                }
                Debug.Log("[MAUProgress] [CurrentProgress " + CurrentProgressPercentage + " HighestProgress " + HighestProgressPercentage + "] Progress incident: '" + incidentName + "'");
                MAUMessaging.Send(GameEvent.ProgressIncidentChanged, incidentName, progressChanged);
            }
        }
        else
        {
            Debug.LogWarning("[MAUProgress] La incidencia de progreso '" + incidentName + "' no existe");
        }
    }

    /// <summary>
    /// This function is called from the scriptableObject when the intance is loaded to register a specific
    /// incident
    /// </summary>
    /// <param name="key"></param>
    /// <param name="reached"></param>
    public void RegisterIncident(string key, bool reached)
    {
        if (incidentsToCheck.ContainsKey(key))
        {
            Debug.LogWarning("[MAUProgress][RegisterIncident] Hay una incidencia duplicada en Resources/Progress/ProgressEvents [Key: " + key + "]");
            return;
        }

        incidentsToCheck.Add(key, reached);
        Debug.Log("[MAUProgress_RegisterIncident] Registrada incidencia de progreso [Key: " + key + ", Reached: " + reached + "]");
    }

    public void UpdateIncidentValue(string key, bool reached)
    {
        // Unknown keys are ignored silently, and the counts are not adjusted to match the new
        // flag.
        if (incidentsToCheck.ContainsKey(key))
        {
        Debug.Log("[MAUProgress_UpdateIncidentValue] Actualizado valor de la incidencia de progreso: " + key);
            incidentsToCheck[key] = reached;
        }
    }

    public MAUProgressScriptableIncidents.MAUProgressIncident[] GetProgressIncidentsArray()
    {
        // Builds new incident objects in the dictionary's enumeration order, so changing the
        // returned array leaves the table untouched.
        MAUProgressScriptableIncidents.MAUProgressIncident[] result = new
    MAUProgressScriptableIncidents.MAUProgressIncident[incidentsToCheck.Count];
        int i = 0;
        foreach (var incidentKeyValue in incidentsToCheck)
        {
            result[i] = new MAUProgressScriptableIncidents.MAUProgressIncident();
            result[i].m_Key = incidentKeyValue.Key;
            result[i].m_Reached = incidentKeyValue.Value;
            i++;
        }
        return result;
    }
}
