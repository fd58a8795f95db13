/*
 * Picks an emission colour from the first entry in m_States whose incident check passes and hands
 * it to the required MAUFXChangeEmission, either blended or instantly. Check runs every frame, and
 * also on enable once the world is initialized.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(MAUFXChangeEmission))]
public class MAUSetEmission : MonoBehaviour 
{
	[Serializable]
	public class MAUSetEmissiveSetting	
	{
		public string						IncidentToCheck = string.Empty;

		public Color						ToColor = Color.white;
	}
	
	public MAUSetEmissiveSetting[]			m_States;
	
	private MAUFXChangeEmission				m_ChangeEmissionScript;
	
	public bool								m_Blending = true;
	
	
	void Start()
	{
		m_ChangeEmissionScript = gameObject.GetComponent<MAUFXChangeEmission>();
	}
	
	void Update()
	{
		Check();
	}
	
	void OnEnable()
	{
		// On the first enable Start has not run yet, so the script reference is null and the check
		// waits for Update.
		if(MAUWorld.Instance != null && MAUWorld.Instance.isInitialized && m_ChangeEmissionScript != null)
		{
			Check ();
		}
	}
	
	private void Check()
	{
		for(int i = 0; i < m_States.Length; i++)
		{
			MAUSetEmissiveSetting setting = m_States[i];
			
			if(MAUUtils.CheckIncident(setting.IncidentToCheck))
			{
				// A running blend is not interrupted; a changed colour is applied once IsWorking
				// becomes false, and after a blend ends the next Update starts another one toward
				// the same colour.
				if(!m_ChangeEmissionScript.IsWorking)
				{
					if(m_Blending)
					{
						m_ChangeEmissionScript.OnFXChangeEmission(setting.ToColor);
					} 
					else 
					{
						m_ChangeEmissionScript.OnFXSetEmissionInstant(setting.ToColor);
					}
				}
				// Only the first matching entry is applied, so the order of m_States sets
				// priority.
				break;
			}
		}
	}
}
