/*
 * Opens another scene from a hotspot. Start copies the arrow angle to the hotspot on the same
 * object. OnAction does nothing when no scene is set. If m_IncidentKey is set, that incident must
 * match m_IncidentStatus. When it does, OnAction plays the optional sound effect, hands control to
 * the chosen player and opens the scene, resetting it if m_ResetAll is set.
 */
using UnityEngine;

public class MAUActionOpenScene : MonoBehaviour, MAUIAction
{
    public string m_OpenScene = string.Empty;
    public bool m_ResetAll = false;

    public string m_IncidentKey = string.Empty;
    public string m_IncidentStatus = string.Empty;

    public string m_onOpenPlaySFX = string.Empty;

    [Range(0.0f, 360.0f)]
    public float m_ArrowAngle;

    public string[] m_IncidentsToCheck;

    public string OpenScene { get { return m_OpenScene; } }
    public float ArrowAngle { get { return m_ArrowAngle; } }
    public string[] IncidentsToCheck { get { return m_IncidentsToCheck; } }

    /// <summary>
    /// Player number passed to the world before the scene opens. It defaults to 1.
    /// </summary>
    public int m_GiveControlToPlayerNumber = 1;

    // Use this for initialization
    void Start()
    {
        MAUHotspot hs = gameObject.GetComponent<MAUHotspot>();
        if (hs != null)
        {
            // Lets the hotspot draw its exit arrow at the same angle as this action.
            hs.exitArrowAngle = ArrowAngle;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public bool WaitForScript { get { return false; } }
    public void OnAction()
    {
        if (string.IsNullOrEmpty(m_OpenScene))
        {
            return;
        }

        bool incidentAllowsSceneOpening = true;

        if (!string.IsNullOrEmpty(m_IncidentKey))
        {
            if (MAUWorld.Instance.CheckIncident(m_IncidentKey, m_IncidentStatus))
            {
                incidentAllowsSceneOpening = true;
            }
            else
            {
                incidentAllowsSceneOpening = false;
            }
        }

        if (incidentAllowsSceneOpening)
        {
            if (!string.IsNullOrEmpty(m_onOpenPlaySFX))
                MAUSL.PlaySoundOnce(MAUSoundType.FX, m_onOpenPlaySFX);

            // Called before OpenScene so the player number is already set when the next scene
            // loads.
            MAUWorld.Instance.GiveNextLevelControlToPlayerNumber(m_GiveControlToPlayerNumber);
            MAUWorld.Instance.OpenScene(m_OpenScene, m_ResetAll);

        } // El incidente SÍ permite abrir la escena.
    }
}
