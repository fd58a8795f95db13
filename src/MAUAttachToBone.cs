/*
 * At Start, reparents this object under a target Transform and places it at fixed local position
 * and rotation offsets. In the editor it can draw a green sphere near the target.
 */
using UnityEngine;

public class MAUAttachToBone : MonoBehaviour
{
    public Transform m_Target;
    public bool m_drawGizmo;
    public Vector3 m_PositionOffset = Vector3.zero;
    public Vector3 m_RotationOffset = Vector3.zero;

    //-----------------------------------------------------------------------------------------------------------------
    void Start()
    {
        if (m_Target != null)
        {
            // The parent is set first so that the two offsets below are relative to the target.
            transform.parent = m_Target;
            transform.localRotation = Quaternion.Euler(m_RotationOffset);
            transform.localPosition = m_PositionOffset;
        }
    }

    // The gameObject must be active for this to work
    public void OnDrawGizmos()
    {
        if (m_Target && m_drawGizmo)
        {
            Gizmos.color = Color.green;
            // The gizmo adds the offset along world axes, without the target's rotation or scale.
            Gizmos.DrawWireSphere(m_Target.transform.position + m_PositionOffset, 0.1f);
        }
    }
}
