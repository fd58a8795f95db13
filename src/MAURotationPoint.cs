/*
 * Rotation marker exposing its world position, drawn as a sphere scaled by its transform.
 */
using UnityEngine;

public class MAURotationPoint : MonoBehaviour {

	public Vector3 Position { get{ return transform.position;}}
	
	void OnDrawGizmos(){
		Gizmos.color = Color.magenta;
		Gizmos.DrawSphere (transform.position, transform.localScale.magnitude * 0.1f);
	}

}
