/*
 * Every frame, checks that all listed incidents pass MAUUtils.CheckIncident. Only then does it ask
 * MAUWorld to enable one set of objects and disable the other, so the switch is reapplied each
 * frame while the condition holds.
 */
using UnityEngine;

public class MAUEnableDisableCheckingIncident : MonoBehaviour
{
    public string[]     m_IncidentsToCheck;
    public GameObject[] m_EnableObjects;
    public GameObject[] m_DisableObjects;

    public string[] IncidentsToCheck { get { return m_IncidentsToCheck; } }

    //------------------------------------------------
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (IncidentsToCheck != null)
        {
            // Comprobamos incidentes.
            foreach (string incident in IncidentsToCheck)
            {
                // One failing incident ends this frame's work, so no object changes. A null list
                // counts as all passing.
                if (MAUUtils.CheckIncident(incident) == false)
                {
                    return;
                }
            }
        }

        // Todos los incidentes están desbloqueados.
        if (m_EnableObjects != null)
        {
            for (int i = 0; i < m_EnableObjects.Length; ++i)
            {
                MAUWorld.Instance.EnableGameObject(m_EnableObjects[i]);
            }
        }
        if (m_DisableObjects != null)
        {
            for (int i = 0; i < m_DisableObjects.Length; ++i)
            {
                MAUWorld.Instance.DisableGameObject(m_DisableObjects[i]);
            }
        }
    }
}
