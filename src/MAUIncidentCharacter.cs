/*
 * Incident for a character that adds no state of its own; Clone returns the base clone as this
 * type, using the instance from CreateInstanceForClone.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MAUIncidentCharacter : MAUIncidentObject
{
    public MAUIncidentCharacter()
    {

    }

    public MAUIncidentCharacter(String _strKey, List<String> _vStatus)
        : base(_strKey, _vStatus)
    {		
    }

   public override MAUIncidentObject Clone() 
   {
	   MAUIncidentCharacter _clone = (MAUIncidentCharacter)base.Clone();
		
	   return _clone;
   } 


    protected override MAUIncidentObject CreateInstanceForClone() 
    {
	   return new MAUIncidentCharacter();
   }


    public override ETypeIncident IncidentType
    {
        get
        {
            return ETypeIncident.CHARACTER;
        }
    }
}
