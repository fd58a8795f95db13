using System;
using UnityEngine;

// Gamepad Character settings
[Serializable]
public class MAUGamepadSettings
{
    public bool m_CheckWithNavMesh = true;          // Used to determine if NavMesh will be checked. 
    public float m_Acceleration = 0.1f;             // Walk speed of the character
    public float m_RotationSpeed = 6.0f;            // Roation speed / multiplier speed for character rotation
    public float m_Damping = 0.3f;                  // Smoothing of the movement
    public float m_SlopeLimit = 45.0f;              // Roughly defines the steepest slope the character can walk up
    public float m_StepOffset = 0.3f;               // Tells you how high up the character can step
    public float m_SkinWidth = 0.08f;               // Tells you how deep the character will nestle itself into the wall. This should never be zero.
    public float m_MinMoveDistance = 0.001f;        // Sets the minimum distance the character has to move before it can begin a movement calculation.
    public Vector3 m_Center = new Vector3(0.0f, 1, 0.0f);   // Tells you what the center of the character's collider is relative to its position.
    public float m_Radius = 0.5f;                               // Affects the width of the collider.
    public float m_Height = 2.0f;                               // Affects the height of the collider.

    public bool CheckWithNavMesh { get { return m_CheckWithNavMesh; }}      
    public float Acceleration { get { return m_Acceleration; }}
    public float RotationSpeed { get { return m_RotationSpeed; }}
    public float Damping { get { return m_Damping; }}
    public float SlopeLimit { get { return m_SlopeLimit; }}
    public float StepOffset { get { return m_StepOffset; }}
    public float SkinWidth { get { return m_SkinWidth; }}
    public float MinMoveDistance { get { return m_MinMoveDistance; }}
    public Vector3 Center { get { return m_Center; }}                               
    public float Radius { get { return m_Radius; }}
    public float Height { get { return m_Height; }}
}
