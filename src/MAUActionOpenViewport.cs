/*
 * Opens a viewport when a hotspot action fires. On the first Update it looks up the viewport by
 * name if none is assigned. OnAction checks the incidents, then opens the assigned viewport, or
 * the player viewport when openPlayerViewport is not -1, or logs an error. After each call
 * nextTimeDoAnimation goes back to true, so setting it to false affects only the next opening.
 */
using UnityEngine;

public class MAUActionOpenViewport : MonoBehaviour, MAUIAction
{
    public GameObject m_Viewport;
    public string[] m_IncidentsToCheck;

    public MAUIViewport CallerViewport = null;

    public string m_FindViewportByNameOnStart = string.Empty;

    /// <summary>
    /// Makes the name lookup run on the first Update rather than in Start.
    /// </summary>
    private bool bFirstRun = true;

    /// <summary>
    /// -1 means no player viewport. Any other value is passed to OpenPlayerViewport.
    /// </summary>
    public int openPlayerViewport = -1;

    public string[] IncidentsToCheck { get { return m_IncidentsToCheck; } }

    private bool nextTimeDoAnimation = true;

    public bool NextTimeDoAnimation
    {
        get
        {
            return nextTimeDoAnimation;
        }
        set
        {
            nextTimeDoAnimation = value;
        }
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (bFirstRun)
        {
            if (m_Viewport == null && !string.IsNullOrEmpty(m_FindViewportByNameOnStart))
            {
                m_Viewport = MAUWorld.Instance.GetGameObject(m_FindViewportByNameOnStart);
                if (m_Viewport == null)
                {
                    Debug.LogError("[MAUActionOpenViewport] Viewport GameObject not found! " + m_FindViewportByNameOnStart);
                }
            }

            bFirstRun = false;
        }
    }

    public bool WaitForScript { get { return false; } }
    public void OnAction()
    {
        if (IncidentsToCheck != null)
        {
            foreach (string incident in IncidentsToCheck)
            {
                if (!MAUUtils.CheckIncident(incident))
                {
                    return;
                }
            }
        }

        if (m_Viewport != null)
        {
            m_Viewport.SetActive(true);
            MAUIViewport viewport = m_Viewport.GetComponent<MAUIViewport>();
            if (viewport != null)
            {
                bool bPosteriorAnimation = false;

                // El viewport que se abre tiene en cuenta dónde está el hotspot "padre" que se visualiza (si es que hay alguno)
                viewport.HotspotPosition = gameObject.transform.position;

                if (CallerViewport != null)
                {
                    // Centers the new viewport horizontally over the caller. For example, a caller
                    // at X 100 and 800 wide, with a 400-wide viewport, gives 100 + 400 - 200 =
                    // 300. Y is the caller's Y plus the bottom space.
                    viewport.SetScreenPosition((int)(CallerViewport.OriginalX + (CallerViewport.OriginalWidth * 0.5f - (viewport.OriginalWidth * 0.5f))),
                                                 CallerViewport.OriginalY + (int)MAUResolutionManager.BottomSpace);
                    
                    // UI buttons are locked and the opening is marked as a posterior animation
                    // only when opened from a caller viewport.
                    MAUViewportManager.Instance.UIButtonsLocked = true;
                    bPosteriorAnimation = true;
                }

                // Passes nextTimeDoAnimation and its negation as the animation arguments.
                MAUViewportManager.Instance.OpenViewport(viewport, !nextTimeDoAnimation, bPosteriorAnimation, nextTimeDoAnimation);
                
            }
            else
            {
                Debug.LogError("ERROR - Viewport not found!");
            }
        }
        else if (openPlayerViewport != -1)
        {
            MAUWorld.Instance.OpenPlayerViewport(openPlayerViewport, true);
        }
        else
        {
            Debug.LogError("ERROR - No viewport assigned!");
        }

        nextTimeDoAnimation = true;
    }
}
