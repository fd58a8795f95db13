/*
 * Sets the PS4 pad light colour from coloured points in the scene. While the player walks or the
 * stick moves, it targets the point nearest a spot three units ahead and fades toward that point's
 * colour as the player approaches.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MAUPlayer))]
public class MAUPadLightColor : MonoBehaviour
{
	private MAUPlayer player;
	public List<MAUPadLightPoint> m_colorPoints = new List<MAUPadLightPoint>();
	public Color m_color;
	private Color m_refColor;
	/// <summary>
	/// Current target and the player's distance to it when it was chosen, which sets the scale for
	/// the fade.
	/// </summary>
	private MAUPadLightPoint m_currentTargetPoint;
	private float m_refDistance;
	
	public void Start()
	{
		if (Application.platform != RuntimePlatform.PS4)
		{
			enabled = false;
			return;
		}
		
		player = GetComponent<MAUPlayer>();
		
		UpdateColor();
	}
	
	public void Update()
	{
		if (Application.platform != RuntimePlatform.PS4 ||
			player == null ||
			m_colorPoints.Count < 2)
		{
			enabled = false;
			return;
		}
		
		if (player.playerState == PlayerState.Walking ||
			(MAUGamePad.Instance.GamepadEnabled &&
			 MAUGamePad.Instance.moveThrottle.magnitude > 0.01f))
		{
			UpdateColor();
		}
	}
	
	private void UpdateColor()
	{
		MAUPadLightPoint targetPoint = GetPredictiveTargetPoint();
		if (targetPoint != null)
		{
			// A new target fades from the colour already shown, so the light does not jump; the
			// first target starts at its own colour.
			if (targetPoint != m_currentTargetPoint || m_currentTargetPoint == null)
			{
				m_refColor = (m_currentTargetPoint == null) ? targetPoint.m_color : m_color;
				m_currentTargetPoint = targetPoint;
				m_refDistance = Vector3.Distance(transform.position, m_currentTargetPoint.transform.position);
			}
			
			float currentDistance = Vector3.Distance(transform.position, m_currentTargetPoint.transform.position);
			
			// Lerp clamps t to 0..1: chosen from 10 units away, at 4 units t is 0.4, giving 60%
			// target colour.
			m_color = Color.Lerp(m_currentTargetPoint.m_color, m_refColor, currentDistance / m_refDistance);
			
			if (MAUGamePad.Instance != null)
			{
				MAUGamePad.Instance.PadColor(0, m_color, 0.0f);
			}
		}
	}
	
	private MAUPadLightPoint GetPredictiveTargetPoint()
	{
		MAUPadLightPoint nearestPoint = null;
		float nearestDistance = 100.0f;
		foreach(MAUPadLightPoint point in m_colorPoints)
		{
			if (point != null)
			{
				float distance = Vector3.Distance(transform.position + transform.forward*3.0f , point.transform.position);
				// The null check lets the first point win even beyond the 100 cap.
				if (distance < nearestDistance || nearestPoint == null)
				{
					nearestDistance = distance;
					nearestPoint = point;
				}
			}
		}
		return nearestPoint;
	}
}
