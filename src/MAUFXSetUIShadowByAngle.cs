using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script forces an UI shadow to rotate around a pivot (like a lit torch would do).
/// </summary>
[RequireComponent(typeof(Shadow))]
[ExecuteInEditMode]
public class MAUFXSetUIShadowByAngle : MonoBehaviour 
{
	public float						m_MaxEffectDistanceY = 1.0f;

	private Shadow 						m_Shadow;
	private RectTransform 				m_RectTransform;

	void Start()
	{
		m_Shadow = GetComponent<Shadow>();
		m_RectTransform = GetComponent<RectTransform>();
	}
	void Update () 
	{
		// Degrees to radians: 90 degrees becomes PI/2.
		float angleInRadians = m_RectTransform.localRotation.eulerAngles.z * 2.0f * Mathf.PI / 360.0f;

		// Invert left/right
		float x = -1.0f * m_MaxEffectDistanceY * Mathf.Sin (angleInRadians);

		// Always down
		float y = -Mathf.Abs (m_MaxEffectDistanceY * Mathf.Cos (angleInRadians));

		m_Shadow.effectDistance = new Vector2(x, y);
	}
}
