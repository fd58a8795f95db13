using System;
using System.Collections.Generic;

/// <summary>
/// Follows a hotspot: its status is "Enabled", "Disabled", "Removed" or "ParentRemoved" (its main
/// hotspot was removed), and MAUWorld.AdjustIncidents applies the first three to the hotspot named
/// HotspotFullName (plus "_Item" for item hotspots) when a scene of ScreenCode loads. It also
/// counts how many times the hotspot was opened.
/// </summary>
[Serializable]
public class MAUIncidentHotspot : MAUIncidentObject
{
    public bool IsItemHotspot { get; set; }
    public string HotspotFullName { get; set; }
    public string ScreenCode { get; set; }

    /// <summary>
    /// Times the hotspot was opened while it had this incident.
    /// </summary>
    public int ActivatedTimes { get; private set; }

    public MAUIncidentHotspot()
    {
    }

    /// <summary>
    /// Registers the incident of the given hotspot under its IncidentKey. The status starts as
    /// "Enabled", or "Disabled" when the hotspot's object is switched off.
    /// </summary>
    public MAUIncidentHotspot(MAUHotspot _hotspot)
        : base(_hotspot.IncidentKey, new List<string> { "Enabled", "Disabled", "Removed", "ParentRemoved" })
    {
        IsItemHotspot = _hotspot.IsItemHotspot;
        HotspotFullName = _hotspot.FullName;
        ScreenCode = _hotspot.ScreenCode;

        if (!_hotspot.gameObject.activeSelf)
        {
            m_CurrentStatus = "Disabled";
        }
    }

    public void OnHotspotOpen()
    {
        ActivatedTimes++;
        MAUAchievementsManager.IncidentActivatedTimesChanged(this);
    }

    public void OnHotspotEnable()
    {
        SetCurrentStatus("Enabled");
    }

    public void OnHotspotDisable()
    {
        SetCurrentStatus("Disabled");
    }

    public void OnHotspotRemoved()
    {
        SetCurrentStatus("Removed");
    }

    public void OnParentRemoved()
    {
        SetCurrentStatus("ParentRemoved");
    }

    public override MAUIncidentObject Clone()
    {
        MAUIncidentHotspot _clone = (MAUIncidentHotspot)base.Clone();

        _clone.IsItemHotspot = IsItemHotspot;
        _clone.HotspotFullName = HotspotFullName;
        _clone.ScreenCode = ScreenCode;
        _clone.ActivatedTimes = ActivatedTimes;

        return _clone;
    }

    protected override MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentHotspot();
    }

    public override ETypeIncident IncidentType
    {
        get
        {
            return ETypeIncident.ACTIVATEDTIMES;
        }
    }
}
