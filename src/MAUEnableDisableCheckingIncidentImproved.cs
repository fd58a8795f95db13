/*
 * Shows or hides an object based on a list of incident conditions combined with AND or OR. An
 * entry passes when MAUSL reports the incident exists and is in the given state. A plain object is
 * toggled with SetActive. One flagged as a hotspot is instead enabled or disabled through MAUSL by
 * its MAUHotspot name. Check runs on IncidentChanged messages that name a listed incident and, for
 * non-hotspots, also on Start and on each enable.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MAUEnableDisableIncident
{
    public string incident;
    public string state;
}
public class MAUEnableDisableCheckingIncidentImproved : MonoBehaviour
{
    public enum Conditions
    {
        AND,
        OR
    }

    public bool isHotspot;
    public List<MAUEnableDisableIncident> m_IncidentsToCheck;
    public Conditions condition = Conditions.OR;

    private void Awake()
    {
        MAUMessaging.AddListener(GameEvent.IncidentChanged, OnIncidentChanged, false);
    }

    private void Start()
    {
        // Hotspots skip the start and enable checks; they change only on incident messages or on
        // outside calls to the public Check.
        if (!isHotspot)
        {
            Check();
        }
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.IncidentChanged, OnIncidentChanged);
    }

    private void OnEnable()
    {
        if (!isHotspot)
        {
            Check();
        }
    }

    private bool OnIncidentChanged(GameEvent gameEvent, object[] param)
    {
        // The first parameter must be an MAUIncidentObject; its key decides whether this component
        // reacts.
        if (param != null && param.Length > 0)
        {
            MAUIncidentObject incidentNotification = param[0] as MAUIncidentObject;
            if (incidentNotification == null)
            {
                return false;
            }

            foreach (MAUEnableDisableIncident incidentForAction in m_IncidentsToCheck)
            {
                if (incidentForAction.incident == incidentNotification.m_Key)
                {
                    Check();
                    break;
                }
            }
        }
        else
        {
            Debug.LogError("[MAUEnableDisableCheckingIncidentImproved] OnIncidentChanged requiere un parámetro");
        }

        return false;
    }

    //-----------------------------------------------------------------------------------------------------------------
    public void Check()
    {
        // Starts at false for OR and true for AND, so an empty list hides a plain object under OR
        // and shows it under AND.
        bool checkValue = condition == Conditions.OR ? false : true;
        foreach (MAUEnableDisableIncident incident in m_IncidentsToCheck)
        {
            if (condition == Conditions.AND)
            {
                checkValue = checkValue && (MAUSL.HasIncident(incident.incident) && MAUSL.CheckIncidentState(incident.incident, incident.state));
                if (!checkValue)
                {
                    break;
                }
            }
            else
            {
                checkValue = checkValue || (MAUSL.HasIncident(incident.incident) && MAUSL.CheckIncidentState(incident.incident, incident.state));
                if (checkValue)
                {
                    break;
                }
            }
        }

        // Deactivating the object does not remove its IncidentChanged listener, which is added in
        // Awake and removed only in OnDestroy. A later change can therefore activate the object
        // again.
        if (isHotspot == false)
        {
            // Activamos o desactivamos el GameObject
            gameObject.SetActive(checkValue);
        }
        else
        {
            MAUHotspot referenceHotspot = GetComponent<MAUHotspot>();
            if (referenceHotspot == null)
            {
                Debug.LogError($"[MAUEnableDisableCheckingIncidentImproved] El componente del objeto {gameObject.name} se ha marcado como que es un hotspot, pero no se ha podido encontrar dicho hotspot");
                // Without a MAUHotspot, the flag is ignored and the object falls back to
                // SetActive.
                gameObject.SetActive(checkValue);
                return;
            }

            // A hotspot that the manager no longer knows is left untouched.
            if (!MAUHotspotManager.Instance.HasHotspot(referenceHotspot.Name))
            {
                Debug.Log($"[MAUEnableDisableCheckingIncidentImproved][Check_Hotspot] El hotspot se ha debido borrar, pues no se ha encontrado (esto no tiene por qué ser un error)");
                return;
            }

            if (checkValue)
            {
                MAUSL.EnableHotspot(referenceHotspot.Name);
            }
            else
            {
                MAUSL.DisableHotspot(referenceHotspot.Name);
            }
        }
    }
}
