/*
 * Records the positions and rotations of a chain's slaves so they can be saved as an incident.
 * UpdateChain replaces both arrays with the chain's current values; Clone copies the array
 * references, so a clone and its original share the same arrays until one of them gets new ones
 * from UpdateChain.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MAUIncidentChain : MAUIncidentObject
{
	public MAUUtils.Vector3Serializer[] _slavesPosition;
	public MAUUtils.QuaternionSerializer[] _slavesRotation;

	public MAUIncidentChain()
	{
	}

   public MAUIncidentChain(String _strKey, MAUChain chain)
		: base(_strKey, new List<String>())
    {
		UpdateChain(chain);
    }

   public override ETypeIncident IncidentType
   {
	   get
	   {
		   return ETypeIncident.CHAIN;
	   }
   }

   public override MAUIncidentObject Clone() 
   {
	   MAUIncidentChain _clone = (MAUIncidentChain)base.Clone();

	   _clone._slavesPosition = _slavesPosition;
	   _clone._slavesRotation = _slavesRotation;

	   return _clone;
   }
		
   protected override MAUIncidentObject CreateInstanceForClone() 
   {
	   return new MAUIncidentChain();
   } 

	public void UpdateChain(MAUChain chain)
	{
		_slavesPosition = chain.GetPositions();
		_slavesRotation = chain.GetRotations();
   }
}
