/*
 * Stores a margin vector for the inspector; Start and Update are empty.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MAUBalloonSizing : MonoBehaviour 
{
	public Vector2 m_Margin = Vector2.zero;
	
	void Start () 
	{
	}
	
	void Update () 
	{
	}	
}
