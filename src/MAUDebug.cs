/*
 * Editor-driven debugging hooks, exposed through a static instance that each Awake overwrites.
 * Start disables the component, so Update and OnGUI run only if it is re-enabled. The first Update
 * forces the listed incident statuses. Later frames handle keyboard toggling of inventory items
 * and cycling the antialiasing mode. The key-to-item map is built once and is also read by OnGUI
 * to show the key legend.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.ImageEffects;

public class MAUDebug : MonoBehaviour
{
	private static MAUDebug _instance = null;
	public static MAUDebug Instance
	{
		get
		{
			return _instance;
		}
	}
	
	/// <summary>
	/// Enables the key map. Items are toggled by keys while playing, and the legend window is
	/// shown.
	/// </summary>
	public bool enableInGameInventoryHack;

    public bool PickUpItemsWithoutAnimation = false;

	public List<MAUHotspot> m_SkipHotspots = new List<MAUHotspot>();

    public bool ApplyDebugIncidents = true;

    /// <summary>
    /// Entries take the form "incidentName|status". The part before the bar selects or creates the
    /// incident, and the part after is set as its status.
    /// </summary>
    public List<string> ForceSetIncidentStatusOnStart = new List<string>();

	void Awake()
	{
		// A duplicate only logs an error. The newest instance still replaces the static reference.
		if(_instance != null)
		{
			Debug.LogError("[MAUDebug][Awake] Hay mas de un objeto MAUDebug");
		}
		_instance = this;
	}

	void Start()
	{
		// Disable script for better performance, remove this to debug...
		this.enabled = false;
	}

	bool bFirstRun = true;
	void Update()
	{
        // The first frame only applies the incident list and then returns, so the other debug
        // features start on the next frame.
        if (bFirstRun)
        {
            if (ApplyDebugIncidents)
            {
                foreach (string str in ForceSetIncidentStatusOnStart)
                {
                    string[] parts = str.Split('|');
                    MAUIIncident incident = MAUWorld.Instance.GetIncident(parts[0]);
                    if (incident != null)
                    {
                        incident.SetCurrentStatus(parts[1]);
                    }
                    else
                    {
                        // Create incident
                        incident = new MAUIncidentObject(parts[0], new List<string>());
                        incident.SetCurrentStatus(parts[1]);
                    }
                }
            }
            bFirstRun = false;
            return;
        }

		if(enableInGameInventoryHack)
		{
            ManageInventoryKeyboard();
		}
		
		// Antialiasing debug
		if(MAUAntialiasing.antialiasDebugEnabled)
		{
			if(Input.GetKeyDown(KeyCode.RightArrow)) {
				// Right arrow steps forward: null becomes FXAA2, and stepping past the last
				// defined AAMode value wraps to null.
				if (MAUAntialiasing.antialiasMode == null)
				{
					MAUAntialiasing.antialiasMode = AAMode.FXAA2;
				}
				else
				{
		        	MAUAntialiasing.antialiasMode = Enum.IsDefined(typeof(AAMode), MAUAntialiasing.antialiasMode + 1) ? MAUAntialiasing.antialiasMode + 1 : null;
				}
		        // Every change is broadcast so listeners can switch the antialiasing effect.
		        MAUMessaging.Send(GameEvent.AntialiasingType, MAUAntialiasing.antialiasMode);
		    }
			else if(Input.GetKeyDown(KeyCode.LeftArrow)) {
				if (MAUAntialiasing.antialiasMode == null)
				{
					// Left arrow steps backward: null becomes the value equal to the number of
					// AAMode names minus one, and stepping below the first defined value gives
					// null.
					MAUAntialiasing.antialiasMode = (AAMode)(Enum.GetNames(typeof(AAMode)).Length - 1);
				}
				else
				{
		        	MAUAntialiasing.antialiasMode = Enum.IsDefined(typeof(AAMode), MAUAntialiasing.antialiasMode - 1) ? MAUAntialiasing.antialiasMode - 1 : null;
				}
		        MAUMessaging.Send(GameEvent.AntialiasingType, MAUAntialiasing.antialiasMode);
		    }
		}
	}
    private Dictionary<KeyCode, MAUInventoryItem> map = null;
    void MapInventoryInKeyboard()
    {
        // The map is built once and never rebuilt, so inventory changes after that are not
        // remapped.
        if (map != null)
        {
            return;
        }
        // Up to ten non-info items are bound to Q–P and up to ten info items to Z–J. Extra items
        // stay unbound.
        KeyCode[] storyKeysArray = new KeyCode[10] { KeyCode.Q, KeyCode.W, KeyCode.E, KeyCode.R, KeyCode.T, KeyCode.Y, KeyCode.U, KeyCode.I, KeyCode.O, KeyCode.P };
        KeyCode[] combinationKeysArray = new KeyCode[10] { KeyCode.Z, KeyCode.X, KeyCode.C, KeyCode.V, KeyCode.B, KeyCode.N, KeyCode.M, KeyCode.F, KeyCode.G, KeyCode.J };
        int iStoryIndex = 0;
        int iCombinationIndex = 0;

        // While there is no inventory manager, map stays null and the build is retried on the next
        // call.
        if (MAUInventoryManager.Instance != null)
        {
            map = new Dictionary<KeyCode, MAUInventoryItem>();
            // Only the inventory at index 1 is mapped.
            foreach (KeyValuePair<string, MAUInventoryItem> inventoryItem in MAUInventoryManager.Instance.inventories[1].GetItems())
            {
                if (inventoryItem.Value.IsInfoItem == false)
                {
                    if (iStoryIndex < storyKeysArray.Length)
                    {
                        map.Add(storyKeysArray[iStoryIndex++], inventoryItem.Value);
                    }
                }
                else
                {
                    if (iCombinationIndex < combinationKeysArray.Length)
                    {
                        map.Add(combinationKeysArray[iCombinationIndex++], inventoryItem.Value);
                    }
                }
            }
        }
    }

    bool showKeyMapInfo = true;
    void ManageInventoryKeyboard()
    {
        MapInventoryInKeyboard();

        // Without a map, no keys are handled.
        if (map == null)
        {
            // Map init failed, skip the rest of the function
            return;
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            showKeyMapInfo = !showKeyMapInfo;
        }

        if (MAUInventoryManager.Instance != null)
        {
            foreach (KeyValuePair<KeyCode, MAUInventoryItem> mapping in map)
            {
                // On press a key, we try to find the item marked in the designer
                // An item marked with HideInInventory: (Mobile) Mark, umark it
                // An item unmarked with HideInInventory: (PC) Mark, mark it
                if (Input.GetKeyDown(mapping.Key) && mapping.Value.GetCurrentStatus() != null)
                {
                    // Mobile
                    if(mapping.Value.GetCurrentStatus().HideInInventory == true) 
                    {
                        // An item currently hidden switches to the first available status that is
                        // not hidden.
                        foreach (KeyValuePair<string, MAUInventoryItemStatus> status in mapping.Value.GetAvailableStatus())
                        {
                            if (status.Value.HideInInventory == false)
                            {
                                mapping.Value.Incident.SetCurrentStatus(status.Key);
                                break;
                            }
                        }
                    }
                    // PC
                    else 
                    {
                        // An item currently shown switches to the first available status that is
                        // hidden. If no status has the opposite flag, nothing changes.
                        foreach (KeyValuePair<string, MAUInventoryItemStatus> status in mapping.Value.GetAvailableStatus())
                        {
                            if (status.Value.HideInInventory == true)
                            {
                                mapping.Value.Incident.SetCurrentStatus(status.Key);
                                break;
                            }
                        }
                    }                         
                }
            }
        }
    }

    void OnGUI()
    {
        if (map != null && showKeyMapInfo && enableInGameInventoryHack)
        {
            // Window id 0 spans the full screen width at a fixed height of 70 px. Its contents
            // come from DoMyWindow.
            GUI.Window(0, new Rect(0, 0, Screen.width, 70), DoMyWindow, "KeyMap Info (H: Muestra/Oculta esta ventanuca)");
        }        
    }
    void DoMyWindow(int windowID)
    {
        if (map != null)
        {
            // Two rows: non-info items with their keys on the first, info items on the second.
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            foreach (KeyValuePair<KeyCode, MAUInventoryItem> mapping in map)
            {
                if (mapping.Value.IsInfoItem == false)
                {
                    GUILayout.Label(mapping.Value.Key + ": " + mapping.Key.ToString() + "   ");
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            foreach (KeyValuePair<KeyCode, MAUInventoryItem> mapping in map)
            {
                if (mapping.Value.IsInfoItem == true)
                {
                    GUILayout.Label(mapping.Value.Key + ": " + mapping.Key.ToString() + "   ");
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
        }
    }
}
