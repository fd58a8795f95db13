using System;
using System.Collections.Generic;

/// <summary>
/// A counter. Its current status is the value as text, so "key|3" criteria and
/// GetCurrentIncidentState read it too.
/// </summary>
[Serializable]
public class MAUIncidentInteger : MAUIncidentObject
{
    public int Value { get; private set; }

    public MAUIncidentInteger()
    {
    }

    public MAUIncidentInteger(string _strKey, int _iValue)
        : base(_strKey, new List<string>())
    {
        Value = _iValue;
        m_CurrentStatus = Value.ToString();
    }

    /// <summary>
    /// Adds the increment (1 when none is given) and returns the new value. The change is sent as
    /// IncidentChanged, which also updates the achievements that count this incident.
    /// </summary>
    public int IncrementValue(int? _iIncrement = 1)
    {
        Value += _iIncrement ?? 1;
        SetCurrentStatus(Value.ToString());

        return Value;
    }

    public override MAUIncidentObject Clone()
    {
        MAUIncidentInteger _clone = (MAUIncidentInteger)base.Clone();

        _clone.Value = Value;

        return _clone;
    }

    protected override MAUIncidentObject CreateInstanceForClone()
    {
        return new MAUIncidentInteger();
    }

    public override ETypeIncident IncidentType
    {
        get
        {
            return ETypeIncident.INTEGER;
        }
    }
}
