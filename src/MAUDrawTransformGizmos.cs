/*
 * In the editor, draws the object's right, up and forward axes in red, green and blue. Each line
 * is half the magnitude of the local scale.
 */
using UnityEngine;


public class MAUDrawTransformGizmos : MonoBehaviour
{

	void OnDrawGizmos()
	{
		// E.g. scale (1,1,1) has magnitude about 1.73, so each axis line is about 0.87 long.
		float size = transform.localScale.magnitude * 0.5f;

		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.position + transform.right * size);
		Gizmos.color = Color.green;
		Gizmos.DrawLine (transform.position, transform.position + transform.up    * size);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine (transform.position, transform.position + transform.forward * size);
	}

}
