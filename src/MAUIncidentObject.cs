using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base incident: a key, the list of its statuses and the current one. Saved games hold clones of
/// it and of its subclasses through BinaryFormatter, so every class in the graph is [Serializable].
/// </summary>
[Serializable]
public class MAUIncidentObject : MAUIIncident
{
    public string m_Key;
    public List<string> m_Status;
    public string m_CurrentStatus;

    #region Properties

    public string IncidentKey
    {
        get
        {
            return m_Key;
        }
    }

    public string CurrentStatus
    {
        get
        {
            return m_CurrentStatus;
        }
    }

    /// <summary>
    /// Number of statuses in the list; AddStatus grows it (N03_Baxter counts branches this way).
    /// </summary>
    public int Count
    {
        get
        {
            return m_Status.Count;
        }
    }

    public virtual ETypeIncident IncidentType
    {
        get
        {
            return ETypeIncident.UNDEFINED;
        }
    }

    #endregion

    /// <summary>
    /// Used by Clone and by code that fills the public fields itself (MAUActionGetItem). The
    /// incident is not registered in the world.
    /// </summary>
    public MAUIncidentObject()
    {
        m_Key = string.Empty;
        m_Status = new List<string>();
        m_CurrentStatus = string.Empty;
    }

    /// <summary>
    /// The current status starts as the first one in the list (empty when the list is empty). The
    /// incident registers itself in MAUWorld, so callers only have to create it; a key that is
    /// already registered is refused and logged by MAUWorld.
    /// </summary>
    public MAUIncidentObject(string _strKey, List<string> _vStatus)
    {
        m_Key = _strKey;
        m_Status = _vStatus != null ? new List<string>(_vStatus) : new List<string>();
        m_CurrentStatus = m_Status.Count > 0 ? m_Status[0] : string.Empty;

        if (MAUWorld.Instance != null)
        {
            if (MAUWorld.Instance.RegisterIncident(this))
            {
                MAUMessaging.Send(GameEvent.IncidentRegistered, this);
            }
        }
        else
        {
            Debug.LogError("[MAUIncidentObject] No MAUWorld to register incident " + _strKey);
        }
    }

    /// <summary>
    /// Sets the status, even one that is not in the list, and sends IncidentChanged with this
    /// incident and whether an item that appears should play its pick-up animation (false while
    /// MAUDebug.PickUpItemsWithoutAnimation is set).
    /// </summary>
    public void SetCurrentStatus(string _strStatus)
    {
        m_CurrentStatus = _strStatus;

        bool animated = MAUDebug.Instance == null || !MAUDebug.Instance.PickUpItemsWithoutAnimation;
        MAUMessaging.Send(GameEvent.IncidentChanged, this, animated);
    }

    /// <summary>
    /// Adds a status to the list once; the current status does not change.
    /// </summary>
    public void AddStatus(string _strStatus)
    {
        if (!m_Status.Contains(_strStatus))
        {
            m_Status.Add(_strStatus);
        }
    }

    /// <summary>
    /// Copies the key, the statuses and the current status into a new, unregistered instance of
    /// the same concrete type. Subclasses add their own fields after calling this.
    /// </summary>
    public virtual MAUIncidentObject Clone()
    {
        MAUIncidentObject _clone = CreateInstanceForClone();

        _clone.m_Key = m_Key;
        _clone.m_Status = m_Status != null ? new List<string>(m_Status) : new List<string>();
        _clone.m_CurrentStatus = m_CurrentStatus;

        return _clone;
    }

    protected virtual MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentObject();
    }
}
