using System;
using UnityEngine;

/// <summary>
/// Representa una variable de un logro.
/// </summary>
[Serializable]
public class MAUAchievementVariable {

	//--------------------------------------------------------------------------
	// MEMBER VARIABLES
	//--------------------------------------------------------------------------
	[SerializeField]
	public string m_id;

	[SerializeField]
	private int m_value;

	/// <summary>
	/// Valor de la variable.
	/// </summary>
	public int Value {
		get {
			return m_value;
		}
		// The notification fires even when the value is unchanged.
		set {
			m_value = value;
			MAUAchievementsManager.OnUpdateVariable(this);
		}	
	}

	//--------------------------------------------------------------------------
	// METHODS
	//--------------------------------------------------------------------------

	/// <summary>
	/// Clona una instancia de MAUAchievementVariable.
	/// </summary>
	/// <returns>Duplicado de la instancia de variable proporcionada.</returns>
	public virtual MAUAchievementVariable Clone()
	{
		// Copies the backing field directly, so building the clone does not send an update
		// notification.
		return new MAUAchievementVariable () { m_id = m_id, m_value = m_value };
	}

	/// <summary>
	/// Comprueba la verdadera igualdad (no la de referencia) entre dos instancias de MAUAchievementVariable.
	/// </summary>
	/// <returns><c>true</c> if object values are equal; otherwise, <c>false</c>.</returns>
	/// <param name="a">Variable A.</param>
	/// <param name="b">Variable B.</param>
	public static bool Equals(MAUAchievementVariable a, MAUAchievementVariable b) {
		
		return a.m_id == b.m_id;
	}
}
