using System;
using System.Collections.Generic;

/// <summary>
/// State of an inventory item. MAUInventoryItem shows the status whose key matches CurrentStatus
/// and follows IncidentRegistered/IncidentChanged for this incident.
/// </summary>
[Serializable]
public class MAUIncidentItem : MAUIncidentObject
{
    public MAUIncidentItem()
    {
    }

    public MAUIncidentItem(string _strKey, List<string> _vStatus)
        : base(_strKey, _vStatus)
    {
    }

    /// <summary>
    /// No fields of its own: the base Clone copies all the state into this new instance.
    /// </summary>
    protected override MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentItem();
    }
}
