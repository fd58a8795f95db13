/*
 * Takes an item out of the scene: after the incident checks pass, it updates the listed incident
 * statuses, records save-game changes as pending, and then shrinks the item over several frames.
 * OnAction calls DoGetItem unless WaitForEvent is set. DoGetItem updates the incidents, flags the
 * hotspots, registers the pending incidents and sets m_bGetItem. From then on Update calls
 * OnGetItem each frame until the scale reaches zero. That last frame drops the pending keys,
 * removes the hotspots through the manager, optionally closes the viewport and disables the
 * objects. pendingIncidentsSubscribed carries the pending keys from the start of the animation to
 * its end.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MAUActionGetItem : MonoBehaviour, MAUIAction
{
    public bool m_WaitForScript = true;
    /// <summary>
    /// Each entry is read as "key|status" and split on '|'. An entry with no '|' throws at
    /// incidentInfo[1].
    /// </summary>
    public List<string> m_ModifyIncident;
    public GameObject m_ItemGameObject;
    public bool m_RemoveThisHotspotAfter = false;
    public bool m_RemoveParentHotspotAfter = false;
    public bool m_CloseViewportAfter = false;
    public GameObject[] m_RemoveObjectsAfter;
    /// <summary>
    /// Amount taken off each scale axis per second. For example, with scale 1, speed 4 and a 0.02 s
    /// frame, each frame removes 0.08, so the item vanishes in about 13 frames.
    /// </summary>
    public float m_GetScaleSpeed = 4.0f;

    public string[] m_IncidentsToCheck;

    /// <summary>
    /// Drives the shrink animation in Update. DoGetItem sets it and OnGetItem clears it on the
    /// frame the scale reaches zero.
    /// </summary>
    private bool m_bGetItem = false;
    /// <summary>
    /// Keys of incidents handed to the save manager as pending. The Create methods fill it and
    /// UnsubscribePendingIncidents reads it.
    /// </summary>
    private List<string> pendingIncidentsSubscribed = new List<string>();

    /// <summary>
    /// When true, OnAction stops after the incident checks and does not start the pickup.
    /// </summary>
    public bool WaitForEvent { get; set; }
    public string[] IncidentsToCheck { get { return m_IncidentsToCheck; } }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Animates m_ItemGameObject when it is assigned, otherwise this component's own
        // GameObject.
        if (m_bGetItem)
        {
            if (m_ItemGameObject != null)
            {
                OnGetItem(m_ItemGameObject);
            }
            else
            {
                OnGetItem(gameObject);
            }
        }
    }


    private void DoGetItem()
    {
        // Se actualizan las incidencias indicadas
        for (int i = 0; i < m_ModifyIncident.Count; i++)
        {
            // For example, "Key1|Open" gives the key "Key1" at index 0 and the status "Open" at
            // index 1.
            string[] incidentInfo = m_ModifyIncident[i].Split('|');

            if (MAUWorld.Instance.HasIncident(incidentInfo[0]))
            {
                MAUWorld.Instance.GetIncident(incidentInfo[0]).SetCurrentStatus(incidentInfo[1]);
            }
            else
            {
                Debug.LogError("[MAUActionGetItem][DoGetItem] IncidentKey " + incidentInfo[0] + " doesn't exist! NOTE: Item could not appear inside inventory!");
                // An unknown key is registered as a new item incident whose status list holds only
                // the requested status.
                MAUIncidentItem incident = new MAUIncidentItem(incidentInfo[0], new List<string>{ incidentInfo[1] });
                if (incident != null)
                {
                    MAUWorld.Instance.RegisterIncident(incident);
                }
            }
        }

        // Set before the hotspot handling, so shrinking starts on the next Update.
        m_bGetItem = true;

        // Removing the hotspot where this item's placed
        MAUHotspot hotspot = gameObject.GetComponent<MAUHotspot>();
        if (hotspot != null && m_RemoveThisHotspotAfter)
        {
            // Here the hotspot is only flagged. The manager removes it in OnGetItem once the
            // animation ends.
            hotspot.removing = true;
        }

        // Removing this hotspot from the ViewportUI
        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.RemoveUIHotspot(hotspot);

        // Removing the parent hotspot
        if (m_RemoveParentHotspotAfter)
        {
            MAUHotspot mau_hotspot = null;

            // The parent hotspot is the component parent of the hotspot where this script is placed at
            if (hotspot != null)
                mau_hotspot = hotspot.ParentHotspot;
            else
                mau_hotspot = hotspot;

            if (mau_hotspot)
                mau_hotspot.removing = true;
        }

        // Registramos los cambios como pendientes en el gestor de partidas guardadas.
        SubscribePendingIncidents();
    }

    private void OnGetItem(GameObject _go)
    {
        // Reducing the item's scale
        float scalespeed = m_GetScaleSpeed;
        // Shrinking goes on while any axis is above 0.01. The clamps below stop an axis from going
        // negative when one frame's step is larger than what remains.
        if (_go.transform.localScale.x > 0.01f || _go.transform.localScale.y > 0.01f || _go.transform.localScale.z > 0.01f)
        {
            Vector3 scale = new Vector3(_go.transform.localScale.x - scalespeed * Time.deltaTime,
                                        _go.transform.localScale.y - scalespeed * Time.deltaTime,
                                        _go.transform.localScale.z - scalespeed * Time.deltaTime);

            scale.x = Mathf.Clamp(scale.x, 0.0f, float.MaxValue);
            scale.y = Mathf.Clamp(scale.y, 0.0f, float.MaxValue);
            scale.z = Mathf.Clamp(scale.z, 0.0f, float.MaxValue);

            _go.transform.localScale = scale;
        }
        else
        {
            // Scale ready
            _go.transform.localScale = Vector3.zero;
            // Clearing the flag stops Update, so this branch runs only once per pickup.
            m_bGetItem = false;

            // Los cambios confirmados se hacen efectivos eliminándolos de la lista temporal.
            UnsubscribePendingIncidents();

            // Removing the hotspot where this item's placed AFTER all the animations have played.
            MAUHotspot hotspot = gameObject.GetComponent<MAUHotspot>();
            if (m_RemoveThisHotspotAfter && hotspot != null)
            {
                // The name is FullName plus "_Item" for item hotspots, which is the same name
                // SubscribePendingIncidents builds.
                MAUHotspotManager.Instance.RemoveHotspot(hotspot.FullName + (hotspot.IsItemHotspot ? "_Item" : string.Empty));
            }

            // Removing the parent hotspot AFTER all the animations have played
            if (m_RemoveParentHotspotAfter)
            {
                MAUHotspot mau_hotspot = null;

                // The parent hotspot is the component parent of the hotspot where this script is placed at
                if (hotspot != null)
                    mau_hotspot = hotspot.ParentHotspot;
                else
                    mau_hotspot = hotspot;

                if (mau_hotspot)
                    MAUHotspotManager.Instance.RemoveHotspot(mau_hotspot.FullName + (mau_hotspot.IsItemHotspot ? "_Item" : string.Empty));
            }

            // Closing the viewport
            if (m_CloseViewportAfter)
            {
                // The viewport closes after a 1.5 second delay, not at once.
                MAUViewportManager.Instance.CloseCurrentViewportDelayed(1.5f);
            }

            // Disabling the additional GameObjects
            if (m_RemoveObjectsAfter != null)
            {
                for (int i = 0; i < m_RemoveObjectsAfter.Length; i++)
                {
                    MAUWorld.Instance.DisableGameObject(m_RemoveObjectsAfter[i]);
                }
            }

            // The item itself is disabled last, after the extra objects.
            MAUWorld.Instance.DisableGameObject(_go);
        }
    }

    public bool WaitForScript { get { return m_WaitForScript; } }

    public void OnAction()
    {
        Debug.Log("[MAUActionGetItem] EJECUTA ACCIÓN");

        // A null array means no conditions. Otherwise each incident must pass CheckIncident, and
        // the first one that fails ends the call with nothing done.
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

        if (!WaitForEvent)
        {
            DoGetItem();
        }
    }

    /// <summary>
    /// Builds one pending incident for each outcome: this hotspot removed, the parent hotspot
    /// removed, each extra object disabled, and the item disabled. Each one is added under its
    /// IncidentKey.
    /// </summary>
    private void SubscribePendingIncidents()
    {
        MAUHotspot hotspot = gameObject.GetComponent<MAUHotspot>();
        MAUIncidentObject incident;

        // El hotspot correspondiente es eliminado de la escena
        if (m_RemoveThisHotspotAfter && hotspot != null)
        {
            incident = CreateIncidentHotspotRemoved(hotspot.FullName + (hotspot.IsItemHotspot ? "_Item" : string.Empty));
            MAUSavedGamesManager.Instance.AddPendingIncident(incident.IncidentKey, incident);
        }
            
        // Eliminar el hotspot padre
        if (m_RemoveParentHotspotAfter)
        {
            MAUHotspot mau_hotspot = hotspot != null ? hotspot.ParentHotspot : hotspot;

            if (mau_hotspot)
            {
                incident = CreateIncidentHotspotRemoved(mau_hotspot.FullName + (mau_hotspot.IsItemHotspot ? "_Item" : string.Empty));
                MAUSavedGamesManager.Instance.AddPendingIncident(incident.IncidentKey, incident);
            }
        }

        // Eliminar los GameObjects adicionales asociados a la acción
        if (m_RemoveObjectsAfter != null)
        {
            for (int i = 0; i < m_RemoveObjectsAfter.Length; i++)
            {
                incident = CreateIncidentGameObjectDisabled(m_RemoveObjectsAfter[i]);
                MAUSavedGamesManager.Instance.AddPendingIncident(incident.IncidentKey, incident);
            }
        }

        // Marcar como "Disabled" el objeto principal en la escena
        incident = CreateIncidentGameObjectDisabled(m_ItemGameObject != null ? m_ItemGameObject : gameObject);
        MAUSavedGamesManager.Instance.AddPendingIncident(incident.IncidentKey, incident);
    }

    /// <summary>
    /// Removes from the save manager every key recorded by the Create methods during this pickup.
    /// </summary>
    private void UnsubscribePendingIncidents()
    {
        foreach (string _key in pendingIncidentsSubscribed)
        {
            MAUSavedGamesManager.Instance.RemovePendingIncident(_key);
        }
    }

    /// <summary>
    /// Finds the hotspot by name. It builds a new four-status incident, or clones the registered
    /// one, then sets it to "Removed" and records the key. It returns null when the hotspot is not
    /// found.
    /// </summary>
    private MAUIncidentHotspot CreateIncidentHotspotRemoved(string hotspotName)
    {
        MAUIncidentHotspot hotspotIncident = null;
        MAUHotspot mau_hotspot = MAUHotspotManager.Instance.GetHotspot(hotspotName);

        if (mau_hotspot != null)
        {
            if (!MAUWorld.Instance.HasIncident(mau_hotspot.IncidentKey))
            { 
                hotspotIncident = new MAUIncidentHotspot();
                hotspotIncident.m_Key = mau_hotspot.IncidentKey;
                hotspotIncident.m_Status = new List<string> { "Enabled", "Disabled", "Removed", "ParentRemoved" };
                hotspotIncident.IsItemHotspot = mau_hotspot.IsItemHotspot;
                hotspotIncident.HotspotFullName = mau_hotspot.FullName;
                hotspotIncident.ScreenCode = mau_hotspot.ScreenCode;
            }
            else // Si la incidencia del hotspot ya existía... la clonamos de no partir de cero
            {
                // Works on the result of Clone rather than the registered instance, so the new
                // status is set on the copy.
                hotspotIncident = (MAUIncidentHotspot)(MAUWorld.Instance.GetIncident(mau_hotspot.IncidentKey) as MAUIncidentHotspot).Clone();
            }

            hotspotIncident.m_CurrentStatus = "Removed";
            pendingIncidentsSubscribed.Add(hotspotIncident.IncidentKey);
        }
        else
        {
            Debug.LogError("[MAUActionGetItem][CreateIncidentHotspotRemoved] Hotspot no encontrado: " + hotspotName);
        }

        return hotspotIncident;
    }

    private MAUIncidentGameObject CreateIncidentGameObjectDisabled(GameObject go)
    {
        // The scene code is the first three characters of the active scene name. For example,
        // scene "S01Forest" with object "Lamp" gives the key "S01_LampGO".
        string currentSceneCode = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0, 3);
        string incidentKeyGO = currentSceneCode + "_" + go.name + "GO";
        MAUIncidentGameObject incidentGO = null;

        if (MAUWorld.Instance.HasIncident(incidentKeyGO))
        {
            incidentGO = (MAUIncidentGameObject)(MAUWorld.Instance.GetIncident(incidentKeyGO) as MAUIncidentGameObject).Clone();
        }
        else
        {
            incidentGO = new MAUIncidentGameObject();
            incidentGO.m_Key = incidentKeyGO;
            incidentGO.m_Status = new List<string> { "Enabled", "Disabled", "Removed" };
            incidentGO.GameObjectName = go.name;
            incidentGO.ScreenCode = currentSceneCode;
        }

        // Both the cloned incident and the new one leave here with the status "Disabled", and
        // their key is recorded for later removal.
        incidentGO.m_CurrentStatus = "Disabled";
        pendingIncidentsSubscribed.Add(incidentGO.IncidentKey);

        return incidentGO;
    }
}
