/*
 * Sets its object's uniform scale from MAURescalerPoint markers. The two markers nearest the
 * object form a segment, and the scale is interpolated between their m_scale values by where the
 * object sits on it. Update recomputes this only while the player walks, ForceUpdate is set or the
 * gamepad stick moves, and it eases toward the result. ForceUpdateScale jumps straight to it. With
 * fewer than two points the component disables itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(MAUPlayer))]
public class MAURescaler : MonoBehaviour {

	// Puntos de escala
	public List<MAURescalerPoint> m_scalePoints = new List<MAURescalerPoint>();
	
	/// <summary>
	/// The pair last returned by GetNearestPoints, nearest first, kept so the gizmos can draw it.
	/// </summary>
	MAURescalerPoint[] points;

	MAUPlayer player;

	bool forceUpdate;
	public bool ForceUpdate{ get{ return forceUpdate;} set{ forceUpdate = value;}}

	/// <summary>
	/// Target scale from the last UpdateScale or ForceUpdateScale call, before any smoothing.
	/// </summary>
	public float m_value;

	// Use this for initialization
	public void Start () {
		player = this.GetComponent<MAUPlayer>();
		// A delta of 1 makes the lerp in UpdateScale land exactly on the target, so the object
		// starts at its computed scale.
		if( m_scalePoints.Count > 1) UpdateScale (1f);
	}

	// Update is called once per frame
	public void Update () {
		if( m_scalePoints.Count > 1){

			if( (player.playerState == PlayerState.Walking) || forceUpdate || (MAUGamePad.Instance.GamepadEnabled && (MAUGamePad.Instance.moveThrottle.magnitude > 0.01f))){
				// Scaling deltaTime by 10 eases localScale toward the target over several frames
				// instead of jumping.
				UpdateScale( Time.deltaTime * 10);
			}
		}else{
			this.enabled = false;
		}
	}

	void UpdateScale( float delta){
		points = GetNearestPoints();
		var A = Vector3.Distance( points[0].transform.position, points[1].transform.position);
		var B = Vector3.Distance( transform.position, points[1].transform.position);

		// Mathf.Lerp clamps t, so the result runs from points[1].m_scale when the object sits on
		// the second-nearest marker to points[0].m_scale once B reaches A; e.g. scales 2 (nearest)
		// and 1, A = 10, B = 5 gives 1.5.
		m_value = Mathf.Lerp( points[1].m_scale,points[0].m_scale, B/A);
		
		transform.localScale = Vector3.Lerp( transform.localScale,Vector3.one * m_value, delta);
	}

	public void ForceUpdateScale(){
		if( m_scalePoints.Count < 2) return;
		points = GetNearestPoints();
		var A = Vector3.Distance( points[0].transform.position, points[1].transform.position);
		var B = Vector3.Distance( transform.position, points[1].transform.position);
		
		m_value = Mathf.Lerp( points[1].m_scale,points[0].m_scale, B/A);
		
		transform.localScale  =  Vector3.one * m_value;
	}

	MAURescalerPoint[] GetNearestPoints(){
		// Sorts the public list in place by distance to this object, so its order changes at
		// runtime.
		m_scalePoints.Sort(delegate(MAURescalerPoint a, MAURescalerPoint b) {
			return( Vector3.Distance( transform.position, a.transform.position).CompareTo( Vector3.Distance( transform.position, b.transform.position)));
		});
		
		return new MAURescalerPoint[]{
			m_scalePoints[0],
			m_scalePoints[1]
		};
	}

	void OnDrawGizmos(){
		Gizmos.color = Color.red;
		if( points == null || points.Length<2) return;
		Gizmos.DrawCube( points[0].transform.position, Vector3.one * points[0].m_scale * 0.3f);
		Gizmos.DrawCube( points[1].transform.position, Vector3.one * points[1].m_scale * 0.3f);
	}
}
