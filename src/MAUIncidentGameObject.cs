using System;
using System.Collections.Generic;

/// <summary>
/// Follows a scene object switched on and off through MAUWorld.EnableGameObject/DisableGameObject.
/// The key is "&lt;screen&gt;_&lt;name&gt;GO"; MAUWorld.AdjustIncidents applies the status
/// ("Enabled", "Disabled" or "Removed") to the object named GameObjectName when a scene of
/// ScreenCode loads.
/// </summary>
[Serializable]
public class MAUIncidentGameObject : MAUIncidentObject
{
    public string GameObjectName { get; set; }
    public string ScreenCode { get; set; }

    public MAUIncidentGameObject()
    {
    }

    /// <summary>
    /// Registers the incident of the object with this name on this screen, starting "Enabled".
    /// </summary>
    public MAUIncidentGameObject(string _strGameObjectName, string _strScreenCode)
        : base(_strScreenCode + "_" + _strGameObjectName + "GO", new List<string> { "Enabled", "Disabled", "Removed" })
    {
        GameObjectName = _strGameObjectName;
        ScreenCode = _strScreenCode;
    }

    public void OnEnable()
    {
        SetCurrentStatus("Enabled");
    }

    public void OnDisable()
    {
        SetCurrentStatus("Disabled");
    }

    public override MAUIncidentObject Clone()
    {
        MAUIncidentGameObject _clone = (MAUIncidentGameObject)base.Clone();

        _clone.GameObjectName = GameObjectName;
        _clone.ScreenCode = ScreenCode;

        return _clone;
    }

    protected override MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentGameObject();
    }
}
