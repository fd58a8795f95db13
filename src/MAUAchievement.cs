using UnityEngine;
using System;

/// <summary>
/// Representa un logro
/// </summary>
[Serializable]
public class MAUAchievement
{
	/// <summary>
	/// A single unlock condition. When m_incidentType is set and the incident exists, the value
	/// comes from story incidents; otherwise it comes from the achievement variable named m_name.
	/// </summary>
	[Serializable]
	public struct Target{
		public enum TargetType {
			Equal,
			EqualOrLess,
			EqualOrMore,
			LessThan,
			MoreThan,
		};
		[SerializeField]
		public bool m_incidentType;
		[SerializeField]
		public ETypeIncident m_incident;
		[SerializeField]
		public bool m_optional;
		[SerializeField]
		public string m_name;
		[SerializeField]
		public int m_value;
		[SerializeField]
		public string m_string;
		[SerializeField]
		public TargetType m_type;
	}

	//--------------------------------------------------------------------------
	// MEMBERS VARIABLES
	//--------------------------------------------------------------------------
	[SerializeField]
	public string m_id;
	[SerializeField]
	public bool m_hidden;
	[SerializeField]
	public Target[] m_targets;

	//--------------------------------------------------------------------------
	// GETTERS / SETTERS
	//--------------------------------------------------------------------------
	
	/// <summary>
	/// Indica si el logro está completado (adquirido).
	/// </summary>
	public bool isCompleted {
		// Exact float equality, so rounding in the average can keep this false.
		get { return percentCompleted == 1.0; }
	}
	
	/// <summary>
	/// Indica si el logro está oculto hasta que sea adquirido.
	/// </summary>
	public bool isHidden {
		get { return m_hidden; }
		set { m_hidden = value; }
	}
	
	/// <summary>
	/// Determina si el logro está adquirido.
	/// </summary>
	public bool isUnlocked {
		get { return MAUSavedGamesManager.Instance.config.GetAchievementIsUnlocked(id); }
		set { MAUSavedGamesManager.Instance.config.SetAchievementIsUnlocked(id, value); }
	}
	
	/// <summary>
	/// Identificador único del logro.
	/// </summary>
	public string id {
		get { return m_id; }
		set { m_id = value; }
	}
	
	/// <summary>
	/// Porcentaje completado.
	/// </summary>
	public float percentCompleted {
		// The mean of value/target over all targets, clamped to the range 0–1. A missing variable
		// counts as 0, and an m_value of 0 gives Infinity or NaN. For example, with targets 3/6
		// and 10/5: (0.5+2)/2 = 1.25, which clamps to 1.
		get { 
			float percent = 0f;
			if (m_targets != null && m_targets.Length > 0) { // campos funcionales
				foreach (Target t in m_targets)
				{
					MAUAchievementVariable variable = MAUAchievementsManager.GetVariable(t.m_name);
					if (variable != null)
					{
						percent += (float)variable.Value / (float)t.m_value;
					}
				}
				return Mathf.Clamp(percent / m_targets.Length, 0f, 1f);
			}
			
			return percent;
		}
		
	}
	
	//--------------------------------------------------------------------------
	// METHODS
	//--------------------------------------------------------------------------
	/// <summary>
	/// Marca el logro como conseguido.
	/// </summary>
	public void Unlock() {
		isUnlocked = true;
		MAUAchievementsManager.OnAchievementUnlocked(id);
	}

	/// <summary>
	/// Método llamado cuando se actualiza el progreso de una de las variables de este logro.
	/// (se comprueba y en caso de cumplirse los requisitos, se desbloquea) 
	/// </summary>
	public void OnProgressUpdate() {

		// Unlock only fires once, because the persisted unlocked flag is checked first.
		if (!isUnlocked && isReadyToUnlock) {
			Unlock();
		}
	}

	/// <summary>
	/// Comprueba si las variables del logro satisfacen las condiciones de desbloqueo del mismo.
	/// </summary>
	/// <value><c>true</c> if this logro is ready to unlock; otherwise, <c>false</c>.</value>
	public bool isReadyToUnlock {
		get { 
			if (m_targets == null || m_targets.Length == 0)
			{
				return false;			
			}

			foreach (Target t in m_targets){
				int value = 0;
				if(t.m_incidentType){
					// Conversation names carry a 4-character suffix that is stripped for this
					// lookup. The full name splits on '_' into incident parts 0–2 and two integer
					// indexes in parts 3–4.
					if(MAUSL.HasIncident( t.m_incident == ETypeIncident.CONVERSATION ? t.m_name.Substring(0, t.m_name.Length -4):t.m_name)){
						switch (t.m_incident) 
						{
						// For an UNDEFINED incident, the state comparison decides this target.
						case ETypeIncident.UNDEFINED:
							if (MAUSL.GetCurrentIncidentState (t.m_name) != t.m_string)
								return false;
							continue;
						case ETypeIncident.CONVERSATION:
							string[] substr = t.m_name.Split('_');
							string s = substr[0] + "_" + substr[1] + "_" + substr[2];
							value = ((MAUIncidentConversation)MAUWorld.Instance.GetIncident(s)).GetConversationOptionChosenTimes(int.Parse(substr[3]),int.Parse(substr[4]));
							break;
						case ETypeIncident.INTEGER:
							value = ((MAUIncidentInteger)MAUWorld.Instance.GetIncident(t.m_name)).Value;
							break;
						case ETypeIncident.ACTIVATEDTIMES:
							value = MAUSL.GetActivatedTimes(t.m_name);
							break;
						// CHAIN and unknown kinds leave the value at 0 for the comparison below.
						case ETypeIncident.CHAIN:
							break;
						default:
							break;
						}
						switch (t.m_type)
						{
						case Target.TargetType.Equal:
							if(value != t.m_value)
								return false;
							break;
						case Target.TargetType.EqualOrLess:
							if(value > t.m_value)
								return false;
							break;
						case Target.TargetType.EqualOrMore:
							if(value < t.m_value)
								return false;
							break;
						case Target.TargetType.LessThan:
							if(value >= t.m_value)
								return false;
							break;
						case Target.TargetType.MoreThan:
							if(value <= t.m_value)
								return false;
							break;
						default:
							break;
						}
						continue;
					}
				}
				// A missing variable is compared as 0.
				MAUAchievementVariable variable = MAUAchievementsManager.GetVariable(t.m_name);
				if(variable != null ){
					value = variable.Value;
				}
				switch (t.m_type)
				{
				case Target.TargetType.Equal:
					if(value != t.m_value)
						return false;
					break;
				case Target.TargetType.EqualOrLess:
					if(value > t.m_value)
						return false;
					break;
				case Target.TargetType.EqualOrMore:
					if(value < t.m_value)
						return false;
					break;
				case Target.TargetType.LessThan:
					if(value >= t.m_value)
						return false;
					break;
				case Target.TargetType.MoreThan:
					if(value <= t.m_value)
						return false;
					break;
				default:
					break;
				}
			}
			return true; 
		}
	}
	
	/// <summary>
	/// Comprueba si el logro contiene una cierta variable.
	/// </summary>
	/// <returns><c>true</c>, if variable was containsed, <c>false</c> otherwise.</returns>
	/// <param name="_id">Identificador de la variable a comprobar.</param>
	public bool ContainsVariable(String _id)
	{
		if (m_targets != null)
		{
			foreach (Target t in m_targets){
				// Conversation targets match on prefix, because their names extend the incident id
				// with option indexes.
				if(t.m_incident == ETypeIncident.CONVERSATION ? t.m_name.StartsWith(_id) : t.m_name == _id)
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Clona una instancia de MAUAchievement.
	/// </summary>
	/// <returns>Duplicado de la instancia de logro.</returns>
	public virtual MAUAchievement Clone()
	{
		MAUAchievement auxAchievement = new MAUAchievement ();
		auxAchievement.m_id = m_id;
		auxAchievement.m_hidden = m_hidden;
		auxAchievement.m_targets = new Target[m_targets.Length];
		for (int i = 0; i < m_targets.Length; i++) {
			Target auxTarget;
			auxTarget = new Target();
			auxTarget.m_name = m_targets[i].m_name;
			auxTarget.m_type = m_targets[i].m_type;
			auxTarget.m_value = m_targets[i].m_value;
			auxTarget.m_string = m_targets[i].m_string;
			auxTarget.m_incident = m_targets[i].m_incident;
			auxTarget.m_incidentType = m_targets[i].m_incidentType;
			auxTarget.m_optional = m_targets[i].m_optional;
			auxAchievement.m_targets[i] = auxTarget;
		}
		return auxAchievement;
	}
	
	/// <summary>
	/// Comprueba la verdadera igualdad (no la de referencia) entre dos instancias de MAUAchievement.
	/// </summary>
	/// <returns><c>true</c> if object values are equal; otherwise, <c>false</c>.</returns>
	/// <param name="a">Logro A.</param>
	/// <param name="b">Logro B.</param>
	public static bool Equals(MAUAchievement a, MAUAchievement b) {
		
		return a.m_id == b.m_id;
	}

}
