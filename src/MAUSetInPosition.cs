/*
 * Keeps this object on m_Target. With m_SetAsChild, Start reparents it under the target and zeroes
 * its local transform, then every LateUpdate reapplies the position and rotation offsets in the
 * target's local space. Otherwise Update copies only the target's world position each frame,
 * without offsets.
 */
using UnityEngine;

public class MAUSetInPosition : MonoBehaviour {

	public Transform m_Target;
	public bool m_SetAsChild = false;
	public bool m_drawGizmo = false;
	public bool m_DisableOnStart = false;

	public Vector3 m_PositionOffset = Vector3.zero;
	public Vector3 m_RotationOffset = Vector3.zero;

	// Use this for initialization
	void Start () {

		if(m_SetAsChild && m_Target != null)
		{
			// 1 nos ponemos como hijo del destino
			this.transform.SetParent(m_Target);
			// 2 ajustamos para que la transformacion sea 0..
			this.transform.position = Vector3.zero;
			this.transform.localPosition = Vector3.zero;
			this.transform.localRotation = Quaternion.identity;

			// A disabled component gets no LateUpdate, so the offsets are never applied and the
			// object stays at the target's origin.
			if(m_DisableOnStart)
			{
				this.enabled = false;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_SetAsChild && m_Target != null)
		{
			this.transform.position = m_Target.position;
		}
	}

	void LateUpdate() {
		if(m_SetAsChild)
		{
			this.transform.localPosition = m_PositionOffset;
			this.transform.localRotation = Quaternion.Euler(m_RotationOffset);
		}
	}

	public void OnDrawGizmos ()
	{
		if (m_Target && m_drawGizmo) 
		{
			Gizmos.color = Color.green;
			// The gizmo adds the offset in world space.
			Gizmos.DrawWireSphere (m_Target.transform.position + m_PositionOffset, 0.1f);
		}
	}
}
