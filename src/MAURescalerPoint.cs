/*
 * Scale marker, drawn as a blue cube sized by its scale.
 */
using UnityEngine;

public class MAURescalerPoint : MonoBehaviour {

	 // Escala del punto
	public float m_scale = 1f;

	void OnDrawGizmos(){
		Gizmos.color = Color.blue;
		Gizmos.DrawCube( transform.position, Vector3.one * m_scale * 0.25f);
	}

}
