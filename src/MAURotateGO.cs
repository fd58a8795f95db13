/*
 * Smoothly turns a source object about its vertical axis toward a target each frame. It disables
 * itself once the yaw is within half a degree or, with m_bForceExit, after m_fExitTime seconds.
 */
using UnityEngine;

public class MAURotateGO : MonoBehaviour {

	public GameObject m_sourceGO = null;
	public GameObject m_targetGO = null; //la direccion de miramiento.

	public float m_fRotationSpeed = 10.0f;

	public bool m_bForceExit = true;
	public float m_fExitTime = 10.0f;
	private float m_fTimer = 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (m_sourceGO != null && m_targetGO != null)
		{
			Vector3 dirToLook;
			// The target is flattened to the source's height, so only yaw changes.
			Vector3 targetLookAt = new Vector3(m_targetGO.transform.position.x, m_sourceGO.transform.position.y, m_targetGO.transform.position.z);
			// Within 2 units, the source faces a point 50 units ahead of the target along the
			// target's forward axis instead.
			if(Vector3.Distance (m_sourceGO.transform.position, targetLookAt) > 2.0f)
				dirToLook = (targetLookAt - m_sourceGO.transform.position).normalized;
			else
			{
				Vector3 pointFrontPlayer = (targetLookAt + (m_targetGO.transform.forward.normalized * 50.0f));
				pointFrontPlayer = new Vector3(pointFrontPlayer.x, targetLookAt.y, pointFrontPlayer.z);
				dirToLook = (pointFrontPlayer - m_sourceGO.transform.position).normalized;
			}

			Quaternion targetRotation = Quaternion.LookRotation(dirToLook);
			Debug.DrawLine(targetLookAt, targetLookAt + dirToLook * 50, Color.green);

			// Each frame covers deltaTime times the speed of the remaining turn: about 17% at
			// speed 10 and 60 fps.
			m_sourceGO.transform.rotation = Quaternion.Slerp(m_sourceGO.transform.rotation, targetRotation, Time.deltaTime * m_fRotationSpeed);

			if (Mathf.Abs(targetRotation.eulerAngles.y - m_sourceGO.transform.rotation.eulerAngles.y) < 0.5f) // close enough
			{
				this.enabled = false;
			}
			
			// The timer advances only while both objects are set and is never reset.
			m_fTimer += Time.deltaTime;
			if (m_bForceExit && m_fTimer >= m_fExitTime)
			{
				this.enabled = false;
			}
		}
	}
}
