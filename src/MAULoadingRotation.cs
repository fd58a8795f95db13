/*
 * Spins a loading icon in steps, turning m_angle degrees about the forward axis every
 * m_refreshTime seconds.
 */
using UnityEngine;

public class MAULoadingRotation : MonoBehaviour {

	public float m_refreshTime = 0.05f;
	public float m_angle = 30;

	private float m_counter;

	// Update is called once per frame
	void Update () {
		if (m_counter > 0)
			m_counter -= Time.deltaTime;
		else
		{
			// The counter resets to the full period and does not carry over any overshoot.
			m_counter = m_refreshTime;
			transform.Rotate(Vector3.forward, m_angle);
		}
	}
}
