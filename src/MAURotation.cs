/*
 * Tilts the player's ground normal to follow a surface marked by MAURotationPoint objects. The
 * three markers nearest the object form a plane, and its upward-facing normal is passed to
 * MAUPlayer.OverrideNextNormal. It updates under the same walking, forced or gamepad conditions as
 * the rescaler. It needs at least three points or disables itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[RequireComponent(typeof(MAUPlayer))]
public class MAURotation : MonoBehaviour {

	// Puntos de rotación
	public List<MAURotationPoint> m_rotationPoints = new List<MAURotationPoint>();	
	Plane plane;
	MAUPlayer player;
	/// <summary>
	/// Starts true, so the normal is refreshed every frame until something sets it false.
	/// </summary>
	bool forceUpdate = true;
	public bool ForceUpdate{ get{ return forceUpdate;} set{ forceUpdate = value;}}
	public Vector3 currentDirection;
	
	// Use this for initialization
	public void Start () {
		player = this.GetComponent<MAUPlayer>();
		// A plane needs three points, so the initial normal is applied only when there are more
		// than two.
		if( m_rotationPoints.Count > 2)
			UpdateNormal( 1f);
	}
	
	/// <summary>
	/// Calling OverrideNextNormal with null when disabled, so the last override does not
	/// stay applied.
	/// </summary>
	public void OnDisable(){
		if( player != null){
			player.OverrideNextNormal (null);
		}
	}
	
	// Update is called once per frame
	public void Update () {
		if( m_rotationPoints.Count > 2){
			
			if( (player.playerState == PlayerState.Walking) || forceUpdate || (MAUGamePad.Instance.GamepadEnabled && (MAUGamePad.Instance.moveThrottle.magnitude > 0.01f))){
				UpdateNormal( Time.deltaTime * 10);
			}
		}else{
			this.enabled = false;
		}
	}
	
	void UpdateNormal( float delta){
		plane = GetPlane();
		currentDirection = plane.normal;
		
		// The plane's normal follows the winding of the three sorted points, and that changes with
		// their order. Flipping keeps it pointing up, while a normal with y exactly 0 is left as
		// is.
		if( currentDirection.y < 0)
			currentDirection *= -1;
		
		player.OverrideNextNormal( currentDirection);
	}

	Plane GetPlane(){
		
		m_rotationPoints.Sort(delegate(MAURotationPoint a, MAURotationPoint b) {
			return( Vector3.Distance( transform.position, a.Position).CompareTo( Vector3.Distance( transform.position, b.Position)));
		});
		
		return new Plane(
			m_rotationPoints[0].Position,
			m_rotationPoints[1].Position,
			m_rotationPoints[2].Position
			);
	}	

	void OnDrawGizmos(){
		Gizmos.color = Color.magenta;
		
		if( this.enabled && player != null)
			Gizmos.DrawLine( player.transform.position, player.transform.position + currentDirection * 5f);
	}

}
