/*
 * Marks a scene position with the colour the pad light fades toward.
 */
using UnityEngine;

public class MAUPadLightPoint : MonoBehaviour
{
	public Color m_color;
}
