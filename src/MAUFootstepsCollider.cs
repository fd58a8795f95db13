using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class MAUFootstepsCollider : MonoBehaviour
{
    // El tipo de paso que se comienza a hacer, al entrar en este trigger
    public StepType m_steptType;

    public void OnTriggerEnter(Collider collider)
    {
        // Only objects that carry MAUFootsteps on the collider's own GameObject are affected.
        if (collider.GetComponent<MAUFootsteps>())
        {
            collider.GetComponent<MAUFootsteps>().m_currentStepType = m_steptType;
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.GetComponent<MAUFootsteps>())
        {
            // Leaving any step zone goes back to the first listed type, even when still inside
            // another overlapping zone.
            collider.GetComponent<MAUFootsteps>().SetDefault();
        }
    }
}
