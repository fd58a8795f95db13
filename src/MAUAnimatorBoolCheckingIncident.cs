/*
 * Drives an Animator bool from a list of incident conditions. An entry passes when MAUSL reports
 * that the incident exists and is in the listed state, and the entries are combined with AND or
 * OR. Check runs on Start, on every enable, and whenever an IncidentChanged message names one of
 * the listed incidents. The listener is added in Awake and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class MAUAnimatorBoolCheckingIncident : MonoBehaviour
{
    public enum Conditions
    {
        AND,
        OR
    }

    public string parameterName;
    public List<MAUEnableDisableIncident> m_IncidentsToCheck; //Esta clase está en MAUEnableDisableCheckingIncidentImproved.cs
    public Conditions condition = Conditions.OR;

    /// <summary>
    /// Taken from the same GameObject in Awake; when it is missing, both the handler and Check
    /// return without doing anything.
    /// </summary>
    UnityEngine.Animator animator;

    //--//

    private void Awake()
    {
        animator = GetComponent<UnityEngine.Animator>();

        MAUMessaging.AddListener(GameEvent.IncidentChanged, OnIncidentChanged, false);
    }

    private void Start()
    {
        Check();
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.IncidentChanged, OnIncidentChanged);
    }

    private void OnEnable()
    {
        Check();
    }

    private bool OnIncidentChanged(GameEvent gameEvent, object[] param)
    {
        if (animator == null)
        {
            return false;
        }

        if (param != null && param.Length > 0)
        {
            MAUIncidentObject incidentNotification = param[0] as MAUIncidentObject;
            if (incidentNotification == null)
            {
                return false;
            }

            // Only one Check runs per message, even if several entries share the changed key.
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
    private void Check()
    {
        if (animator == null)
        {
            return;
        }

        // Starts at the neutral value for the operator: false for OR, true for AND. An empty list
        // therefore sets the parameter to false under OR and true under AND.
        bool checkValue = condition == Conditions.OR ? false : true;
        foreach (MAUEnableDisableIncident incident in m_IncidentsToCheck)
        {
            if (condition == Conditions.AND)
            {
                checkValue = checkValue && (MAUSL.HasIncident(incident.incident) && MAUSL.CheckIncidentState(incident.incident, incident.state));
                // The loop stops at the first entry that decides the outcome; e.g. under AND, a
                // first unmet entry leaves the rest unchecked.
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

        animator.SetBool(parameterName, checkValue);
    }
}
