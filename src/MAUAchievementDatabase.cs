using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Base de datos que contiene todos los logros e indicadores.
/// Dichos valores se guardan en el inspector.
/// </summary>
[Serializable]
public class MAUAchievementDatabase : ScriptableObject {
	
	//--------------------------------------------------------------------------
	// MEMBER VARIABLES
	//--------------------------------------------------------------------------
	[SerializeField]
	public List<MAUAchievement> m_achievementsList = new List<MAUAchievement>();
	[SerializeField]
	public List<MAUAchievementVariable> m_variablesList = new List<MAUAchievementVariable>();
	
	//--------------------------------------------------------------------------
	// METHODS
	//--------------------------------------------------------------------------
	
	/// <summary>
	/// Obtiene un logro con el identificador indicado.
	/// </summary>
	/// <returns>Instancia del logro obtenido.</returns>
	/// <param name="id">Identificador del logro.</param>
	public MAUAchievement GetAchievement(string id) {
		// Returns null when no achievement has that id.
		return this.m_achievementsList.Find (x => x.id == id);
	}

	/// <summary>
	/// Obtiene una variable con el identificador indicado.
	/// </summary>
	/// <returns>Instancia de la variable obtenida.</returns>
	/// <param name="id">Identificador de la variable.</param>
	public MAUAchievementVariable GetVariable(string id) {

		// Returns null when the id is unknown. Callers then treat the value as 0.
		return this.m_variablesList.Find (x => x.m_id == id);
	}
}
