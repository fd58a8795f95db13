/*
 * Unity component for one clickable hotspot, or for a subhotspot when a parent hotspot is
 * assigned. Initialize works out the hotspot's kind, name, keys, collider and player-position
 * marker, then registers it with MAUHotspotManager. The per-action script rows are fetched lazily
 * from MAUWorld's script, either on demand or when a ScriptLoadedOrUpdated message arrives. OnOpen
 * runs the script code that matches the hotspot, opens and focuses a main hotspot's "_OnOpen"
 * subhotspot, and plays its "Enable" rows. OnFocus and OnUnfocus switch subhotspot colliders and
 * inventory visibility, and SaveToDisk and LoadFromDisk store editable fields in one fixed binary
 * order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable 618

[AddComponentMenu("MAUv1/Hotspots/Hotspot")]
public class MAUHotspot : MonoBehaviour
{
    /// <summary>
    /// Initialize overwrites this from whether m_ParentHotspot is set, so any Inspector value is
    /// replaced at startup.
    /// </summary>
    public bool m_SubHotspot;
    public MAUHotspot m_ParentHotspot;
    public bool m_EnableWithCamera;

    public bool m_ItemHotspot;
    
    /// <summary>
    /// OnOpen stops after sending its messages when any of these incidents fails
    /// MAUUtils.CheckIncident.
    /// </summary>
    public string[] m_IncidentsToCheck;
    
    public Vector3 m_FinalScale = Vector3.one;
    public Color m_LightColor = Color.white;

    public bool m_HiddenOnUI = false;

    public float m_DelayOpenInSeconds = 0.0f;

    public string[] m_UpdatePlayerAnimParameters = null;

    public bool m_ResetAnimParameters = false;
    public string m_ResetAnimToState = string.Empty;

    public bool m_FreezeScreenAfterDelay = true;
    
    public bool walkToThisHotspot = true;
    public bool ForceHeightInPath = true;

    public MAUHotspot m_overridedByHotspot = null;

    public MonoBehaviour m_callbackOnClick;
    public string m_onClickSendMessage;

    public MonoBehaviour m_callbackOnOpen;
    public string m_onOpenSendMessage;

    /// <summary>
    /// Guards Initialize against running twice; GetRows also does nothing while this is false.
    /// </summary>
    private bool m_bInitialized = false;
    private bool m_bIsFocused = false;

    public Collider m_Collider;

    private Transform m_PlayerPositionTransform;

    private Vector3 m_PlayerPosition = Vector3.zero;
    private Quaternion m_PlayerRotation = Quaternion.identity;

    private MAUNeedsItems m_ItemsNeededScript = null;

    private bool m_bDoNotDestroyOnLoad = false;
    
    public bool removing;

    /// <summary>
    /// Maps an action row key, which may combine actions with "&amp;" or "|", to its script rows.
    /// It stays null until GetRows finds the parent's script hotspot.
    /// </summary>
    public Dictionary<string, List<MAUScriptRow>> rowsPerAction;

    /// <summary>
    /// Caches the entry HasAction last matched, so an action string equal to its key returns true
    /// without searching. It starts with an empty key and a null list.
    /// </summary>
    private KeyValuePair<string, List<MAUScriptRow>> lastAction = new KeyValuePair<string, List<MAUScriptRow>>(string.Empty, null);

    public float gamePadActivateMaxDistance = 10.0f;
    /// <summary>
    /// The activation angle shrinks from the max angle at the min distance to the min angle at the
    /// max distance; see CalculateAngleAndDistance.
    /// </summary>
    public float gamePadActivateMaxAngle = 120.0f; // This angle is when the player is near the hotspot
    public float gamePadActivateMinAngle = 40.0f;
    float gamePadActivateMinDistance = 0.0f;
    public float gamePadRotateIfAngleBiggerThan = 30.0f;

    /// <summary>
    /// These three are outputs of CalculateAngleAndDistance and hold the values from its last call.
    /// </summary>
    public float CurrentDistance;
    public float CurrentAngle;
    public float CurrentActivateAngle;

    public bool gamepadGoToHotspot;

    public MAUSceneObjectOwner hotspotOwner;

    public bool IsExit = false;

    public Vector2 exitArrowPosition = Vector2.zero;

    public bool OverrideButtonHotspotPosition = false;
    public Vector2 customButtonHotspotPosition = Vector2.zero;

    public float exitArrowAngle;

    public bool TrackButtonHotspotPosition = false;

    public Vector2 trackingButtonOffset = Vector2.zero;

    public bool canTeleport = true;

    public MAUHotZone hotZone;

    /// <summary>
    /// A three-character code taken from the start of the active scene name. Awake sets it unless
    /// m_overrideScreenCode is true, and IncidentKey recomputes it if its length is not 3.
    /// </summary>
    public string ScreenCode = string.Empty;

    public bool m_overrideShowInventoryFromScript = false;
    public bool m_overridedShowInventory = false;

    public bool m_overrideScreenCode = false;
    
    public bool ForceCreateIncident = false;

    /// <summary>
    /// Both keys stay "NONE" until Initialize. A main hotspot gets its own name in both; a
    /// subhotspot gets its parent's name as HotspotKey.
    /// </summary>
    public string HotspotKey = "NONE";
    public string SubhotspotKey = "NONE";

    public float shadowFocusDiameter = 0.2f;

    public string FullName
    {
        get
        {
            return gameObject.name;
        }
    }

    public string IncidentKey
    {
        get
        {
            // The Substring here needs an active scene name of at least three characters.
            if (string.IsNullOrEmpty(this.ScreenCode) || this.ScreenCode.Length != 3)
            {
                ScreenCode = SceneManager.GetActiveScene().name.Substring(0, 3);
            }

            // Example: ScreenCode "K21" on object "Door" gives "K21_DoorHS". An item hotspot keeps
            // only the first letter and gives "K00_DoorHS".
            return (IsItemHotspot ? ScreenCode[0].ToString() + "00" : ScreenCode) + "_" + FullName + "HS";
        }
    }

    public string Name
    {
        get
        {
            // Returns the segment after the first underscore, so "Door_Knob_2" yields "Knob". A
            // name with no underscore is returned whole.
            if (gameObject.name.Contains("_"))
            {
                return this.gameObject.name.Split('_')[1];
            }

            return gameObject.name;
        }
    }


    public bool ShowInventory
    {
        get
        {
            // Override
            if (m_overrideShowInventoryFromScript)
            {
                return m_overridedShowInventory;
            }

            // MustShowInventory reads m_ParentHotspot, so without the script override this is
            // meant for subhotspots only.
            return MustShowInventory();
        }
    }


    public bool IsSubHotspot
    {
        get
        {
            return m_SubHotspot;
        }
    }

    public bool IsItemHotspot
    {
        get
        {
            return m_ItemHotspot;
        }
    }

    public bool IsColliderEnabled
    {
        get
        {
            if (m_Collider == null)
            {
                return false;
            }
            return m_Collider.enabled;
        }
    }

    /// <summary>
    /// Set by EnableDisableCollider; Update keeps a subhotspot collider enabled while this is true,
    /// even when the hotspot is unfocused.
    /// </summary>
    public bool ForceColliderEnabled
    {
        get;
        set;
    }

    public bool EnableWithCamera
    {
        get
        {
            return m_EnableWithCamera;
        }
    }

    public Vector3 FinalScale
    {
        get
        {
            return m_FinalScale;
        }
    }

    public Color LightColor
    {
        get
        {
            return m_LightColor;
        }
    }

    public bool IsHiddenOnUI
    {
        get
        {
            return m_HiddenOnUI;
        }

        set
        {
            m_HiddenOnUI = value;
        }
    }

    public float DelayOpenInSeconds
    {
        get
        {
            return m_DelayOpenInSeconds;
        }

        set
        {
            m_DelayOpenInSeconds = value;
        }
    }

    public string[] UpdatePlayerAnimParameters
    {
        get
        {
            return m_UpdatePlayerAnimParameters;
        }
    }


    public bool IsFocused
    {
        get
        {
            return m_bIsFocused;
        }
    }

    public Vector3 PlayerPosition
    {
        get
        {
            return m_PlayerPosition;
        }
    }

    public Quaternion PlayerRotation
    {
        get
        {
            return m_PlayerRotation;
        }
    }

    public Transform PlayerPositionTransform
    {
        get
        {
            return m_PlayerPositionTransform;
        }
    }

    public bool FreezeScreenAfterDelay
    {
        get
        {
            return m_FreezeScreenAfterDelay;
        }
    }

    public MAUHotspot ParentHotspot
    {
        get
        {
            return m_ParentHotspot;
        }
    }

    public string[] IncidentsToCheck
    {
        get
        {
            return m_IncidentsToCheck;
        }
    }

    public string[] ItemsNeeded
    {
        get
        {
            // m_ItemsNeededScript is looked up in Initialize, so this is null before Initialize or
            // when no MAUNeedsItems component is present.
            if (m_ItemsNeededScript != null)
            {
                return m_ItemsNeededScript.ItemsName;
            }

            return null;
        }
    }

    public int ItemsNeededCount
    {
        get
        {
            return ItemsNeeded != null ? ItemsNeeded.Length : 0;
        }
    }

    public bool DoNotDestroyOnLoad
    {
        get
        {
            return m_bDoNotDestroyOnLoad;
        }
    }

    private void Awake()
    {
        // Runs before Start, so ScreenCode is already set when Initialize or IncidentKey reads it.
        if(!m_overrideScreenCode)
            ScreenCode = SceneManager.GetActiveScene().name.Substring(0, 3);

        gameObject.tag = "Hotspot";

        hotZone = GetComponent<MAUHotZone>();

        // The listener is added here and removed in OnDestroy, so each hotspot listens for script
        // reloads for its whole lifetime.
        MAUMessaging.AddListener(GameEvent.ScriptLoadedOrUpdated, OnScriptLoadedOrUpdated);
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ScriptLoadedOrUpdated, OnScriptLoadedOrUpdated);

        if (MAUHotspotManager.Instance != null)
        {
            MAUHotspotManager.Instance.UnregisterHotspot(this);
        }
    }

    /// <summary>
    /// Fetches the rows only if they are still missing, so a reload does not replace rows already
    /// found.
    /// </summary>
    private bool OnScriptLoadedOrUpdated(GameEvent gameEvent, params object[] param)
    {
        if (rowsPerAction == null)
        {
            GetRows();
        }

        return false;
    }

    private void Start()
    {
        if (!m_bInitialized)
        {
            Initialize();
        }
    }

    /// <summary>
    /// Public and idempotent, so other code can initialise a hotspot before its own Start runs.
    /// </summary>
    public void Initialize()
    {
        if (m_bInitialized)
            return;

        if (m_ParentHotspot != null)
        {
            m_SubHotspot = true;
        }
        else
        {
            m_SubHotspot = false;
        }

        if (IsSubHotspot)
        {
            // Renames the object to "Parent_Child" using both Name values. For a parent "Door" and
            // a child "Knob" the object becomes "Door_Knob", which is also the form Name later
            // splits.
            string strNewName = m_ParentHotspot.Name + "_" + this.Name;

            if (!gameObject.name.Equals(strNewName))
                gameObject.name = strNewName;

            // Subhotspots whose names contain "onopen" (any case) are opened from code rather than
            // by the player, so they are hidden on the UI.
            if(strNewName.ToLower().Contains("onopen"))
                m_HiddenOnUI = true;
        }

        MAUEnableDisableAccordingToPlayer enableOrDisableScript = this.GetComponent<MAUEnableDisableAccordingToPlayer>();
        if (enableOrDisableScript != null)
        {
            hotspotOwner = enableOrDisableScript.owner;
        }

        // An optional child named "PlayerPosition" marks where the player should stand. When it is
        // missing, Update falls back to the hotspot's own transform.
        m_PlayerPositionTransform = transform.Find("PlayerPosition");

        if (m_Collider == null)
            m_Collider = GetComponent<Collider>();

        m_ItemsNeededScript = GetComponent<MAUNeedsItems>();

        if (!IsSubHotspot)
        {
            HotspotKey = FullName;
            SubhotspotKey = FullName;
        }
        else
        {
            HotspotKey = ParentHotspot.FullName;
            SubhotspotKey = FullName;
        }

        // A hotspot counts as an exit exactly when an MAUActionOpenScene component sits on the
        // same object.
        IsExit = GetComponent<MAUActionOpenScene>() != null;

        // MAUHotspotManager.Instance is used without a null check here, so the manager must exist
        // before any hotspot initialises.
        MAUHotspotManager.Instance.RegisterHotspot(this);

        if (rowsPerAction == null)
        {
            GetRows();
        }

        m_bInitialized = true;
    }

    private void Update()
    {
        // The player position and rotation are copied every frame, so a moving marker or hotspot
        // stays current for pathing and gizmos.
        if (m_PlayerPositionTransform != null)
        {
            m_PlayerPosition = m_PlayerPositionTransform.position;
            m_PlayerRotation = m_PlayerPositionTransform.rotation;
        }
        else
        {
            m_PlayerPosition = transform.position;
            m_PlayerRotation = transform.rotation;
        }

        // A subhotspot's collider is on only while it is focused or forced on. This overrides any
        // other code that toggles the collider directly.
        if (IsSubHotspot && m_Collider != null)
        {
            m_Collider.enabled = (IsFocused || ForceColliderEnabled);
        }
    }

    /// <summary>
    /// Matches the item's Key against each needed name exactly and case-sensitively. With no
    /// MAUNeedsItems component, the count is 0 and the result is false.
    /// </summary>
    public bool CheckNeedsItem(MAUInventoryItem _item)
    {
        if (ItemsNeededCount == 0)
        {
            return false;
        }

        for (int i = 0; i < ItemsNeededCount; i++)
        {
            if (ItemsNeeded[i].Equals(_item.Key))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Setting ForceColliderEnabled as well stops Update from switching the collider back off on
    /// the next frame. Nothing changes when there is no collider.
    /// </summary>
    public void EnableDisableCollider(bool _bEnable)
    {
        if (m_Collider != null)
        {
            m_Collider.enabled = _bEnable;

            ForceColliderEnabled = _bEnable;
        }
    }

    private void OnDisable()
    {
        // Unfocusing on disable clears the manager's current subhotspot and the inventory state
        // this hotspot set.
        OnUnfocus();
    }

    public void OnOpen()
    {
        // The message and the SendMessage callback fire before the incident check below, so they
        // run even when opening is then blocked.
        MAUMessaging.Send(GameEvent.HotspotOnOpen, this);

        if (m_callbackOnOpen != null && m_onOpenSendMessage != null)
        {
            m_callbackOnOpen.SendMessage(m_onOpenSendMessage, this);
        }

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

        // Checks if should save that this hotspot was used
        if (MAUWorld.Instance.HasIncident(IncidentKey))
        {
            MAUIncidentHotspot incident = MAUWorld.Instance.GetIncident(IncidentKey) as MAUIncidentHotspot;
            incident.OnHotspotOpen();
        }

        // Execute hotspot script
        MAUScriptHotspot scptHotspot = null;
        MAUScriptSubHotspot scptSubHotspot = null;

        if (IsSubHotspot)
        {
            MAUScriptHotspot hsparent = null;

            if (m_ItemHotspot)
            {
                hsparent = MAUWorld.Instance.Script.ItemsScript.GetHotspot(m_ParentHotspot.Name);
            }
            else
            {
                hsparent = MAUWorld.Instance.Script.GetHotspot(m_ParentHotspot.Name);
            }

            if (hsparent != null)
            {
                scptSubHotspot = hsparent.GetSubHotspot(Name);
                if (scptSubHotspot != null)
                {
                    // When the script screen is "Items", the screen code becomes the first letter
                    // of the active scene plus "00", e.g. scene "K21..." gives "K00". The action
                    // key is then "K00_Parent_Sub".
                    string screenCode = scptSubHotspot.Hotspot.Screen.ScreenName == "Items" ? SceneManager.GetActiveScene().name[0] + "00" : scptSubHotspot.Hotspot.Screen.ScreenName;
                    string actionKey1 = screenCode + "_" + scptSubHotspot.Hotspot.Name + "_" + scptSubHotspot.Name;

                    // Both the script text and the internal script for the action key are run.
                    // Having both present is allowed but logged.
                    bool executedOne = MAUScriptEngine.Instance.ExecuteScript(scptSubHotspot.ScriptCode, this);
                    bool executedTwo = MAUScriptEngine.Instance.ExecuteInternalScript(screenCode, actionKey1);

                    if (executedOne && executedTwo)
                        Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
                }
            }
            else
            {
                Debug.LogError("[MAUHotspot][OnOpen] ERROR! Parent hotspot " + m_ParentHotspot.Name + " not found!");
            }

            // An "onopen" subhotspot may make the current viewport always show the inventory. It
            // only shows or hides the inventory right away if it already has focus.
            if (this.name.ToLower().Contains("onopen"))
            {
                if (ShowInventory)
                {
                    if (MAUViewportManager.Instance.CurrentViewport != null)
                    {
                        MAUViewportManager.Instance.CurrentViewport.AlwaysShowInventory = true;
                    }
                }

                if (m_bIsFocused)
                {
                    if (ShowInventory)
                    {
                        MAUMessaging.Send(GameEvent.ShowInventory, true);
                    }
                    else if (!ShowInventory && MAUInventoryManager.Instance.IsShowing && MAUWorld.Instance.CurrentInventoryItem == null)
                    {
                        MAUMessaging.Send(GameEvent.ShowInventory, false);
                    }
                }
            }
        }
        else    // If this is a main hotspot
        {
           
                // Main hotspot path: the script hotspot is looked up by Name in the items script
                // or the main script, and both kinds of code run with the key "screen_Name".
                if (IsItemHotspot)
        {
            scptHotspot = MAUWorld.Instance.Script.ItemsScript.GetHotspot(Name);
        }
        else
        {
            scptHotspot = MAUWorld.Instance.Script.GetHotspot(Name);
        }

        if (scptHotspot != null)
        {
            string screenCode = scptHotspot.Screen.ScreenName == "Items" ? SceneManager.GetActiveScene().name[0] + "00" : scptHotspot.Screen.ScreenName;
            string actionKey1 = screenCode + "_" + scptHotspot.Name;

            bool executedOne = MAUScriptEngine.Instance.ExecuteScript(scptHotspot.ScriptCode, this);
            bool executedTwo = MAUScriptEngine.Instance.ExecuteInternalScript(screenCode, actionKey1);

            if (executedOne && executedTwo)
                Debug.Log("[MAUDialogManager] Se ha ejecutado código del guión y código interno para una misma acción");
        }
        }

        

        // A main hotspot then opens and focuses its "<Name>_OnOpen" subhotspot ("_OnOpen_Item" for
        // items). That subhotspot takes the subhotspot branch, so the chain stops after one step.
        if (!IsSubHotspot)
        {
            MAUHotspot OnOpenHotspot = null;

            if (IsItemHotspot)
            {
                OnOpenHotspot = MAUHotspotManager.Instance.GetHotspot(Name + "_OnOpen_Item");
            }
            else
            {
                OnOpenHotspot = MAUHotspotManager.Instance.GetHotspot(Name + "_OnOpen");
            }

            if (OnOpenHotspot != null)
            {
                OnOpenHotspot.OnOpen();
                OnOpenHotspot.OnFocus();
            }
        }


        // Main hotspots return false from OnScriptAction at once, so only subhotspots play
        // "Enable" rows here.
        OnScriptAction("Enable");
    }

    /// <summary>
    /// Returns quietly until the hotspot is initialised, the world and its scripts and current
    /// screen are loaded, and a parent exists. Callers therefore retry while rowsPerAction stays
    /// null.
    /// </summary>
    private void GetRows()
    {
        if (!m_bInitialized)
        {
            return;
        }

        if (!MAUWorld.isLoaded)
        {
            return;
        }

        if (MAUWorld.Instance.Script == null)
        {
            return;
        }

        if (MAUWorld.Instance.Script.ItemsScript == null)
        {
            return;
        }

        if (MAUWorld.Instance.Script.CurrentScreen == null)
        {
            return;
        }

        if (m_ParentHotspot == null)
        {
            return;
        }

        MAUScriptHotspot scpt_hs = IsItemHotspot ? MAUWorld.Instance.Script.ItemsScript.GetHotspot(m_ParentHotspot.Name) : MAUWorld.Instance.Script.GetHotspot(m_ParentHotspot.Name);

        if (scpt_hs != null)
        {
            if (IsItemHotspot)
            {
                rowsPerAction = MAUWorld.Instance.Script.ItemsScript.GetRowsPerAction(scpt_hs.Name, Name);
            }
            else
            {
                // Non-item rows come from the screen named by the parent's ScreenCode, not from
                // the current screen.
                rowsPerAction = MAUWorld.Instance.Script.GetScreen(m_ParentHotspot.ScreenCode, false).GetRowsPerAction(scpt_hs.Name, Name);
            }
        }
    }

    /// <summary>
    /// Returns false when the action has been disabled through ActionEnabled. Otherwise it returns
    /// true on a cache hit or on the first row key that ContainsAction matches, and caches that
    /// entry for OnScriptAction.
    /// </summary>
    public bool HasAction(string _strAction)
    {
        if (MAUWorld.Instance.HasIncident(IncidentKey + "_" + _strAction))
        {
            return false; // Action has been disabled
        }

        if (lastAction.Key == _strAction)
        {
            return true;
        }

        if (rowsPerAction == null)
        {
            GetRows();

            if (rowsPerAction == null)
            {
                return false;
            }
        }

        foreach (var item in rowsPerAction)
        {
            // Both sides are uppercased and stripped of spaces, so the row key "Use | Take"
            // becomes "USE|TAKE" and matches the action "take".
            if (ContainsAction(item.Key.ToUpper().Replace(" ", string.Empty), _strAction.ToUpper().Replace(" ", string.Empty)))
            {
                lastAction = item;
                return true;
            }
        }

        return false;
    }

    private bool ContainsAction(string actions, string action)
    {
        // A key mixing "&" and "|" is rejected. An "&" key matches only the identical whole
        // string, e.g. "USE&ITEM". Any other key is split on "|", and any single part can match.
        bool bANDActions = actions.Contains("&");
        bool bORActions = actions.Contains("|");

        if (bANDActions && bORActions)
        {
            Debug.LogError("[MAUHotspot] La fila de la accion contiene ANDs y ORs y no se puede procesar: " + actions);
            return false;
        }
        else if (bANDActions)
        {
            return actions.Equals(action);
        }
        else
        {
            string[] containedActions = bORActions ? actions.Split('|') : new string[] { actions };

            for (int i = 0; i < containedActions.Length; i++)
            {
                if (containedActions[i].Equals(action))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Disabling builds an incident keyed "IncidentKey_action" with the tag "ActionDisabled", only
    /// when none exists yet. Enabling unregisters that key, which HasAction checks first.
    /// </summary>
    public void ActionEnabled(string action, bool enabled)
    {
        if (!enabled)
        {
            if (!MAUWorld.Instance.HasIncident(IncidentKey + "_" + action))
            {
                MAUIncidentObject incident = new MAUIncidentObject(IncidentKey + "_" + action, new List<string>(){"ActionDisabled" });
            }
        }
        else
        {
            MAUWorld.Instance.UnregisterIncident(IncidentKey + "_" + action); 
        }
    }

    public bool OnScriptAction(string _strAction)
    {
        if (!IsSubHotspot)
        {
            return false; // Main Hotspots have no actions, only subhotspots have
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log("[MAUHotspot][OnScriptAction] " + FullName + "_" + _strAction);
        }

        // Each row of the matched entry is queued in order, then the dialog plays once. An entry
        // with no rows returns false without playing.
        if (HasAction(_strAction) && lastAction.Value.Count > 0)
        {
            foreach (var scptRow in lastAction.Value)
            {
                MAUDialogManager.Instance.AddRowToDialog(scptRow);
            }

            MAUDialogManager.Instance.PlayDialog();
            return true;
        }

        return false;
    }

    public void OnFocus()
    {
        if (m_bIsFocused)
            return;

        // Focus is refused while the viewport tip is showing, so a later OnFocus call is needed to
        // take focus.
        if (MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Showing)
        {
            return;
        }

        // In a 3D viewport with automatic subhotspot focus disabled, all other subhotspots are
        // unfocused first, so only this one stays focused.
        if (IsSubHotspot && MAUViewportManager.Instance.CurrentViewport != null && MAUViewportManager.Instance.CurrentViewport is MAUViewport3D && (MAUViewportManager.Instance.CurrentViewport as MAUViewport3D).IsAutomaticSubhotspotFocusDisabled )
        {
            MAUHotspotManager.Instance.UnfocusAllSubhotspots();
            MAUHotspotManager.Instance.currentSubHotspot = null;
        }

        m_bIsFocused = true;

        if (IsSubHotspot)
        {
            MAUHotspotManager.Instance.currentSubHotspot = this;

            if (m_Collider != null)
            {
                m_Collider.enabled = true;
            }

            // The inventory is hidden only when it is showing and no inventory item is selected,
            // so a selected item keeps it open.
            if (ShowInventory)
            {
                MAUMessaging.Send(GameEvent.ShowInventory, true);
            }
            else if (!ShowInventory && MAUInventoryManager.Instance.IsShowing && MAUWorld.Instance.CurrentInventoryItem == null)
            {
                MAUMessaging.Send(GameEvent.ShowInventory, false);
            }
        }
        
    }

    /// <summary>
    /// m_ParentHotspot must be non-null. The result is false when either script entry is missing.
    /// </summary>
    private bool MustShowInventory()
    {
        MAUScriptHotspot parent = null;

        if (m_ItemHotspot)
        {
            parent = MAUWorld.Instance.Script.ItemsScript.GetHotspot(m_ParentHotspot.Name);
        }
        else
        {
            parent = MAUWorld.Instance.Script.GetHotspot(m_ParentHotspot.Name);
        }

        if (parent != null)
        {
            MAUScriptSubHotspot subHotspot = parent.GetSubHotspot(Name);
            if (subHotspot != null)
            {
                return subHotspot.ShowInventory;
            }
        }

        return false;
    }

    public void OnUnfocus()
    {
        // Does nothing unless focused, so repeated calls and the call from OnDisable are harmless.
        if (!m_bIsFocused)
            return;

        if (IsSubHotspot)
        {
            if (MAUHotspotManager.Instance != null)
            {
                MAUHotspotManager.Instance.currentSubHotspot = null;
            }

            if (m_Collider != null)
            {
                m_Collider.enabled = false;
            }

            if (MAUInventoryManager.Instance.IsShowing && MAUWorld.Instance.CurrentInventoryItem == null)
            {
                // The && binds first, so the inventory hides when there is no viewport or when the
                // viewport does not always show it.
                if (MAUViewportManager.Instance.CurrentViewport != null && !MAUViewportManager.Instance.CurrentViewport.AlwaysShowInventory || MAUViewportManager.Instance.CurrentViewport == null)
                {
                    MAUMessaging.Send(GameEvent.ShowInventory, false);
                }
            }

            // Restores the inventory for a viewport that always shows it, in case it was hidden
            // elsewhere.
            if(MAUInventoryManager.Instance.IsShowing == false && MAUViewportManager.Instance.CurrentViewport != null && MAUViewportManager.Instance.CurrentViewport.AlwaysShowInventory) 
            {
                MAUMessaging.Send(GameEvent.ShowInventory, true);
            }
        }

        m_bIsFocused = false;
    }

    /// <summary>
    /// Toggles focus. A refused OnFocus leaves the hotspot unfocused, so the next call tries to
    /// focus again.
    /// </summary>
    public void OnManualFocus()
    {
        if (this.IsFocused)
            this.OnUnfocus();
        else
            this.OnFocus();
    }

    public void SetParentHotspot(MAUHotspot _hotspot)
    {
        m_ParentHotspot = _hotspot;
    }

    public void MarkAsItemHotspot()
    {
        m_ItemHotspot = true;
    }

    public void MarkAsDoNotDestroyOnLoad()
    {
        m_bDoNotDestroyOnLoad = true;
    }
    private void OnDrawGizmos()
    {
        // Draws a unit cube at the player standing point of main hotspots in the Scene view.
        if (!IsSubHotspot)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawCube(PlayerPosition, Vector3.one);
        }
    }

    public void CalculateAngleAndDistance(Vector3 playerPositionXZ)
    {
        if (MAUWorld.Instance.CurrentPlayer != null)
        {
            // The hotspot's Y is set to 0 but playerPositionXZ is used as given, so callers should
            // pass a point with Y already at 0.
            CurrentDistance = Vector3.Distance(playerPositionXZ, new Vector3(transform.position.x, 0f, transform.position.z)); // Calculo la distancia, ignorando el eje Y.

            Vector3 targetDir = transform.position - MAUWorld.Instance.CurrentPlayerGameObject.transform.position;
            targetDir.y = 0f;
            Vector3 forward = MAUWorld.Instance.CurrentPlayerGameObject.transform.forward;

            // Only the direction to the hotspot is flattened; the player's forward vector keeps
            // any tilt.
            CurrentAngle = Vector3.Angle(targetDir, forward); // Calculo el angulo entre mi rotacion y el hotspot

            // This is the angle we configure the hotspot activation will happen. Depends on distance. If near, then wider angle which means more chance to activate it (bigger area since we are near)
            float difAngle = gamePadActivateMaxAngle - gamePadActivateMinAngle;
            float difDist = gamePadActivateMaxDistance - gamePadActivateMinDistance;

            // With the defaults (angles 120 and 40, distances 0 and 10): 0 units gives 120°, 5
            // units gives 120 - 80*5/10 = 80°, and 10 or more is clamped to 40°.
            CurrentActivateAngle = Mathf.Clamp(
                                         gamePadActivateMaxAngle -
                                         (difAngle * (CurrentDistance - gamePadActivateMinDistance) / (difDist)),
                                         gamePadActivateMinAngle, gamePadActivateMaxAngle);
        }
    }

    public void SaveToDisk(string folder)
    {
        // The file name is the instance ID, so LoadFromDisk finds the file only for the same
        // object instance. FileMode.Create replaces any earlier file.
        string fileName = folder + "/" + GetInstanceID() + ".Hotspot";

        using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None))
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // The write order must match LoadFromDisk read for read, because the format has no
            // field tags.
            writer.WriteTransform(gameObject.transform);
            writer.Write(m_EnableWithCamera);
            writer.Write(m_HiddenOnUI);
            writer.Write(m_DelayOpenInSeconds);
            writer.Write(m_ResetAnimParameters);
            writer.Write(m_ResetAnimToState);
            writer.Write(m_FreezeScreenAfterDelay);
            writer.Write(walkToThisHotspot);
            writer.Write(ForceHeightInPath);
            writer.Write(m_bDoNotDestroyOnLoad);
            writer.Write(gamePadActivateMaxDistance);
            writer.Write(gamePadActivateMinDistance);
            writer.Write(gamePadActivateMaxAngle);
            writer.Write(gamePadActivateMinAngle);
            writer.Write(gamePadRotateIfAngleBiggerThan);
            writer.WriteVector2(exitArrowPosition);
            writer.Write(OverrideButtonHotspotPosition);
            writer.WriteVector2(customButtonHotspotPosition);
            writer.Write(exitArrowAngle);
            writer.Write(m_overrideShowInventoryFromScript);
            writer.Write(m_overridedShowInventory);
            writer.Write(this.ForceCreateIncident);
            writer.Write(this.shadowFocusDiameter);

            // The box size and center are written only for a BoxCollider. The loader reads them
            // under the same test.
            if (m_Collider != null && m_Collider is BoxCollider)
            {
                writer.WriteVector3((m_Collider as BoxCollider).size);
                writer.WriteVector3((m_Collider as BoxCollider).center);
            }
        }
    }

    public void LoadFromDisk(string folder)
    {
        string fileName = folder + "/" + GetInstanceID() + ".Hotspot";

        // A missing file is logged and skipped, leaving the current values unchanged.
        if (!File.Exists(fileName))
        {
            Debug.Log("No se ha salvado información para el hotspot " + this.name);
            return;
        }

        // Objects with MAUSetInPosition keep their current transform and fields and load nothing.
        if (GetComponent<MAUSetInPosition>() != null)
            return;

        using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
        {
            BinaryReader reader = new BinaryReader(stream);

            // Reads in exactly the order SaveToDisk wrote; adding or removing a field means
            // changing both methods together.
            reader.ReadTransform(gameObject.transform);
            m_EnableWithCamera = reader.ReadBoolean();
            m_HiddenOnUI = reader.ReadBoolean();
            m_DelayOpenInSeconds = reader.ReadSingle();
            m_ResetAnimParameters = reader.ReadBoolean();
            m_ResetAnimToState = reader.ReadString();
            m_FreezeScreenAfterDelay = reader.ReadBoolean();
            walkToThisHotspot = reader.ReadBoolean();
            ForceHeightInPath = reader.ReadBoolean();
            m_bDoNotDestroyOnLoad = reader.ReadBoolean();
            gamePadActivateMaxDistance = reader.ReadSingle();
            gamePadActivateMinDistance = reader.ReadSingle();
            gamePadActivateMaxAngle = reader.ReadSingle();
            gamePadActivateMinAngle = reader.ReadSingle();
            gamePadRotateIfAngleBiggerThan = reader.ReadSingle();
            exitArrowPosition = reader.ReadVector2();
            OverrideButtonHotspotPosition = reader.ReadBoolean();
            customButtonHotspotPosition = reader.ReadVector2();
            exitArrowAngle = reader.ReadSingle();
            m_overrideShowInventoryFromScript = reader.ReadBoolean();
            m_overridedShowInventory = reader.ReadBoolean();
            ForceCreateIncident = reader.ReadBoolean();
            this.shadowFocusDiameter = reader.ReadSingle();

            // If the collider has changed type since saving, the trailing box data is left unread.
            if (m_Collider != null && m_Collider is BoxCollider)
            {
                (m_Collider as BoxCollider).size = reader.ReadVector3();
                (m_Collider as BoxCollider).center = reader.ReadVector3();
            }


        }
    }
}
