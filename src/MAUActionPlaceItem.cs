/*
 * Makes an item appear in the scene with one of three effects: scale up, fade in, or a cutout that
 * drops from 1 to 0. OnAction checks the incidents and, unless WaitForEvent is set, calls
 * DoPlaceItem. DoPlaceItem picks the effect, falling back when the item has no renderer, and
 * activates the item. Update then calls OnPlaceItem each frame until the effect finishes. On that
 * frame it removes the parent hotspot and closes the viewport if asked.
 */
using UnityEngine;

public class MAUActionPlaceItem : MonoBehaviour, MAUIAction
{
    public GameObject m_ItemGameObject;
    public bool m_UseScale = false;
    public float m_PlaceScaleSpeed = 2.5f;
    public bool m_UseTransparency = false;
    public float m_TransparencySpeed = 2.5f;
    public bool m_UseCutout = true;
    public float m_CutoutSpeed = 1.5f;
    public bool m_RemoveParentHotspotAfter;
    public bool m_CloseViewportAfter;

    public string[] m_IncidentsToCheck;

    private bool m_bPlaceItem = false;
    private Renderer m_MeshRenderer;
    /// <summary>
    /// Current cutoff value. It starts at 1 in DoPlaceItem and goes down to 0 in OnPlaceItem.
    /// </summary>
    private float m_fCutoutValue;

    public bool WaitForEvent { get; set; }
    public string[] IncidentsToCheck { get { return m_IncidentsToCheck; } }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bPlaceItem)
        {
            if (m_ItemGameObject != null)
            {
                OnPlaceItem(m_ItemGameObject);
            }
            else
            {
                OnPlaceItem(gameObject);
            }
        }
    }

    private void DoPlaceItem()
    {
        GameObject item = m_ItemGameObject != null ? m_ItemGameObject : gameObject;

        // Cutout needs a renderer, so without one it falls back to transparency. Transparency also
        // needs one, so in the end a missing renderer means scaling. These changes are written to
        // the fields and stay for later calls.
        if (m_UseCutout || m_UseTransparency)
        {
            m_MeshRenderer = item.GetComponent<MeshRenderer>();
            if (m_MeshRenderer == null)
            {
                m_MeshRenderer = item.GetComponent<SkinnedMeshRenderer>();
            }

            if (m_UseCutout)
            {
                if (m_MeshRenderer != null)
                {
                    m_fCutoutValue = 1.0f;
                    // A cutoff of 1 starts the item fully cut away, and lowering it reveals the
                    // item. Renderer.materials returns instanced copies, so only this renderer
                    // changes.
                    m_MeshRenderer.materials[0].SetFloat("_Cutoff", m_fCutoutValue);
                }
                else
                {
                    m_UseCutout = false;
                    m_UseTransparency = true;
                }
            }

            if (m_UseTransparency && m_MeshRenderer == null)
            {
                m_UseTransparency = false;
                m_UseScale = true;
            }
        }

        if (!item.activeSelf)
        {
            item.SetActive(true);
        }

        m_bPlaceItem = true;
    }

    private void OnPlaceItem(GameObject _go)
    {
        // Only one effect runs. Scale comes first, then transparency, then cutout. So if
        // m_UseScale is true, scale wins even though m_UseCutout defaults to true.
        if (m_UseScale)
        { // Se usa efecto de EXPANSIÓN
            // Only the x axis is tested. For example, at speed 2.5 and a 0.02 s frame, scale grows
            // by 0.05 per frame, so going from 0 takes 20 frames. It then snaps to one.
            if (_go.transform.localScale.x < 1.0f)
            {
                _go.transform.localScale = new Vector3(_go.transform.localScale.x + m_PlaceScaleSpeed * Time.deltaTime,
                                                       _go.transform.localScale.y + m_PlaceScaleSpeed * Time.deltaTime,
                                                       _go.transform.localScale.z + m_PlaceScaleSpeed * Time.deltaTime);
            }
            else
            { // FIN
                _go.transform.localScale = Vector3.one;
                m_bPlaceItem = false;
            }
        }
        else if (m_UseTransparency)
        { // Se usa efecto de FADE
            // The fade starts from the material's current alpha, which is not set in DoPlaceItem.
            Color fadeAlpha = m_MeshRenderer.materials[0].color;
            fadeAlpha.a += m_TransparencySpeed * Time.deltaTime;
            fadeAlpha.a = Mathf.Clamp(fadeAlpha.a, 0.0f, 1.0f);
            m_MeshRenderer.materials[0].color = fadeAlpha;

            if (fadeAlpha.a >= 0.99f)
            {// FIN
                m_bPlaceItem = false;
            }
        }
        else if (m_UseCutout)
        { // Se usa efecto de CORTE progresivo
            // For example, at speed 1.5 the cutoff goes from 1 to 0 in about 0.67 seconds.
            m_fCutoutValue -= (m_CutoutSpeed * Time.deltaTime);
            m_fCutoutValue = Mathf.Clamp(m_fCutoutValue, 0.0f, 1.0f);
            m_MeshRenderer.materials[0].SetFloat("_Cutoff", m_fCutoutValue);

            if (m_fCutoutValue <= 0.0f)
            {// FIN
                m_bPlaceItem = false;
            }
        }
        else
        {
            Debug.LogError("[MAUActionPlaceItem][OnPlaceItem] ERROR! Scale nor cutout are choosen!");
        }

        // Tras la animación
        if (!m_bPlaceItem)
        {
            // Removing the parent hotspot AFTER all the animations have played
            if (m_RemoveParentHotspotAfter)
            {
                // GetComponentInParent checks this GameObject first, then its parents. The hotspot
                // is removed by FullName alone.
                MAUHotspot mau_hs = gameObject.GetComponentInParent<MAUHotspot>();
                if (mau_hs)
                    MAUHotspotManager.Instance.RemoveHotspot(mau_hs.FullName);
            }

            // Closing the viewport
            if (m_CloseViewportAfter)
            {
                MAUViewportManager.Instance.CloseCurrentViewport();
            }
        }
    }

    /// <summary>
    /// Callers wait for this action exactly when WaitForEvent is set.
    /// </summary>
    public bool WaitForScript { get { return WaitForEvent; } }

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

        // With WaitForEvent set, the incident checks run but the item is not placed.
        if (!WaitForEvent)
        {
            DoPlaceItem();
        }
    }
}
