/*
 * Keeps the game's registry of hotspots and routes the player's actions to them. Hotspots register
 * themselves into one of two two-level dictionaries, screen hotspots or item hotspots, keyed first
 * by a group key and then by a sub-hotspot key; every lookup, open, enable, disable and remove
 * goes through TryToFindHotspot, which rebuilds both keys from a name string. Opening a hotspot
 * fires its immediate actions and, for a main hotspot, makes it the current one. UseItem picks a
 * target hotspot from the current hotspot, the focused sub-hotspots or the inventory viewer, and
 * UseItemInternal collects multi-item uses into the world's shared UsingItems list before a
 * coroutine runs the combined script action. Changes to a hotspot's state are mirrored into
 * MAUIncidentHotspot objects held by MAUWorld.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// GAMELOGIC HOTSPOT MANAGEMENT CLASS
public class MAUHotspotManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake only; Instance and isLoaded read it, so both report nothing until
	/// that Awake has run.
	/// </summary>
	private static MAUHotspotManager instance = null;	//STATIC INSTANCE

	/// <summary>
	/// Only OpenHotspot sets this, and only for hotspots that are not sub-hotspots, so opening a
	/// sub-hotspot keeps its parent as current; UseItem reads it to choose the target group.
	/// </summary>
	private MAUHotspot m_currentHotspot = null;
	public MAUHotspot currentHotspot {get { return m_currentHotspot; }}

	private MAUHotspot m_currentSubHotspot = null;
	public MAUHotspot currentSubHotspot { 
		get { 
			return m_currentSubHotspot; 
		}
		set {
			m_currentSubHotspot = value;
		}
	}

	public MAUHotspot CurrentHotspotUnderCursor = null;

	//HOTSPOT DICTIONARY, INDEXED BY NAME AND TYPE
	private Dictionary<string, Dictionary<string, MAUHotspot>> m_vHotspotsDictionary = new Dictionary<string, Dictionary<string, MAUHotspot>>();
	/// <summary>
	/// Outer key is the group key (for lookups, the part of the name before the first '_'), inner
	/// key is the full sub-hotspot key; a main hotspot sits in its own group under the same string,
	/// e.g. "Door" -&gt; "Door". ResetAll replaces this object, so a reference taken earlier keeps
	/// the old contents.
	/// </summary>
	public Dictionary<string, Dictionary<string, MAUHotspot>> HotspotsDictionary {
		get {
			return m_vHotspotsDictionary;
		}
	}

	/// <summary>
	/// Same two-level layout as the screen registry, but only for hotspots flagged as item
	/// hotspots; lookups reach it through names carrying "_Item".
	/// </summary>
	private Dictionary<string, Dictionary<string, MAUHotspot>> m_vItemsHotspotsDictionary = new Dictionary<string, Dictionary<string, MAUHotspot>>();
	public Dictionary<string, Dictionary<string, MAUHotspot>> ItemsHotspotsDictionary {
		get {
			return m_vItemsHotspotsDictionary;
		}
	}

	/// <summary>
	/// GameObjects grouped under a string key; in this class only ResetAll uses it, destroying
	/// every object still alive and then starting a new empty dictionary.
	/// </summary>
	public Dictionary<string, List<GameObject>> CurrentLoadedPlayerHotspotsAndViewports = new Dictionary<string, List<GameObject>>();
	public Dictionary<string, string> CurrentLoadedPlayerViewportPrefabs = new Dictionary<string, string>();

    public static bool isLoaded { get { return instance != null; } }
    public static MAUHotspotManager Instance { get { return instance; } }

    /// <summary>
    /// The first instance becomes the static singleton and survives scene loads; a later instance
    /// leaves the static reference unchanged.
    /// </summary>
    void Awake() {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(this);
		}
	}

	/// <summary>
	/// Adds the hotspot to the item or screen registry, creating its group on first use. A second
	/// hotspot with the same group and sub-hotspot keys is not stored: the first one stays and an
	/// error is logged.
	/// </summary>
	public void RegisterHotspot(MAUHotspot _hotspot) {
		if (_hotspot.IsItemHotspot) { // Item Hotspot
			if (! m_vItemsHotspotsDictionary.ContainsKey(_hotspot.HotspotKey) ) {
				m_vItemsHotspotsDictionary.Add(_hotspot.HotspotKey, new Dictionary<string, MAUHotspot>());
			}

			if (! m_vItemsHotspotsDictionary[_hotspot.HotspotKey].ContainsKey(_hotspot.SubhotspotKey) ) {
				m_vItemsHotspotsDictionary[_hotspot.HotspotKey].Add(_hotspot.SubhotspotKey, _hotspot);
			}
			else {
				Debug.LogError("[MAUHotspot] Item Hotspot already registered! " + _hotspot.FullName);
			}
		}
		else { // Main Hotspot
			if (! m_vHotspotsDictionary.ContainsKey(_hotspot.HotspotKey) ) {
				m_vHotspotsDictionary.Add(_hotspot.HotspotKey, new Dictionary<string, MAUHotspot>());
			}

			if (! m_vHotspotsDictionary[_hotspot.HotspotKey].ContainsKey(_hotspot.SubhotspotKey) ) {
				m_vHotspotsDictionary[_hotspot.HotspotKey].Add(_hotspot.SubhotspotKey, _hotspot);
			}
			else {
				Debug.LogError("[MAUHotspot] Screen Hotspot already registered! " + _hotspot.FullName + "[" + _hotspot.transform.parent.name + "." + _hotspot.name + " COPY_IN: " + m_vHotspotsDictionary[_hotspot.HotspotKey][_hotspot.SubhotspotKey].transform.parent.name + "]");
			}
		}

		// Runs even for a rejected duplicate; the HasIncident check keeps a flagged hotspot from
		// getting a second incident when one already exists under its key.
		if (_hotspot.ForceCreateIncident && !MAUWorld.Instance.HasIncident(_hotspot.IncidentKey)) {
			new MAUIncidentHotspot(_hotspot);
		}
	}

	/// <summary>
	/// Item and screen hotspots follow the same rule in their own registry; missing keys are
	/// ignored, so unregistering twice is harmless.
	/// </summary>
	public void UnregisterHotspot(MAUHotspot _hotspot) {
		if (_hotspot.IsItemHotspot) { // Item Hotspot
			// A hotspot that is not a sub-hotspot drops its whole group, which also removes every
			// sub-hotspot registered under the same key.
			if (! _hotspot.IsSubHotspot) {
				if (m_vItemsHotspotsDictionary.ContainsKey(_hotspot.HotspotKey) ) {
					m_vItemsHotspotsDictionary.Remove(_hotspot.HotspotKey);
				}
			}
			else {
				if (m_vItemsHotspotsDictionary.ContainsKey(_hotspot.HotspotKey) && 
				    m_vItemsHotspotsDictionary[_hotspot.HotspotKey].ContainsKey(_hotspot.SubhotspotKey)) {
					m_vItemsHotspotsDictionary[_hotspot.HotspotKey].Remove(_hotspot.SubhotspotKey);
				}
			}
		}
		else { // Main Hotspot
			if (! _hotspot.IsSubHotspot) {
				if (m_vHotspotsDictionary.ContainsKey(_hotspot.HotspotKey) ) {
					m_vHotspotsDictionary.Remove(_hotspot.HotspotKey);
				}
			}
			else {
				if (m_vHotspotsDictionary.ContainsKey(_hotspot.HotspotKey) && 
				    m_vHotspotsDictionary[_hotspot.HotspotKey].ContainsKey(_hotspot.SubhotspotKey)) {
						m_vHotspotsDictionary[_hotspot.HotspotKey].Remove(_hotspot.SubhotspotKey);
				}
			}
		}
	}

	public MAUHotspot[] GetAllHotspots() {
		return null;
	}

	/// <summary>
	/// Returns null on a miss without logging an error, which is why HasHotspot calls this instead
	/// of GetHotspot.
	/// </summary>
	public MAUHotspot TryToFindHotspot(string _strName) { //Buscar de una forma mas segura	
		MAUHotspot _return = null;
		bool bItem = false;

		Debug.Log("[MAUHotspot] Looking for Hotspot " + _strName);
		// Replace strips every occurrence of "_Item", not just a suffix, and the stripped name is
		// used as the inner key from here on.
		if (_strName.Contains("_Item")) {
			_strName = _strName.Replace("_Item", string.Empty);
			bItem = true;
		}
		string strHotspotKey = _strName;		//STORES USER STRING
		string strSubHotspotKey = _strName;	//STORES STRING FOLLOWING SELECTED GUIDELINES

		// Example: "Door_Handle_Item" becomes "Door_Handle", searched in the item registry under
		// group "Door", inner key "Door_Handle"; a plain "Door" is looked up as group "Door", key
		// "Door".
		if (_strName.Contains("_")) 
			strHotspotKey   = _strName.Split('_')[0];
		
		if (!bItem) { //STANDING HOTSPOT
			if (m_vHotspotsDictionary.ContainsKey(strHotspotKey)) {//INDEX EXISTS
				if (m_vHotspotsDictionary[strHotspotKey].ContainsKey(strSubHotspotKey)) {//SUBHOTSPOT EXISTS AT KEY
					Debug.Log("[MAUHotspot] Screen Hotspot found! " + _strName);
					_return = m_vHotspotsDictionary[strHotspotKey][strSubHotspotKey];
				}
			}
		}
		else { //ITEM HOTSPOT
			if (m_vItemsHotspotsDictionary.ContainsKey(strHotspotKey)) {//INDEX EXISTS
				if (m_vItemsHotspotsDictionary[strHotspotKey].ContainsKey(strSubHotspotKey)) {//SUBHOTSPOT EXISTS AT KEY
					Debug.Log("[MAUHotspot] Item Hotspot found! " + _strName);
					_return = m_vItemsHotspotsDictionary[strHotspotKey][strSubHotspotKey];
				}
			}
		}

		return _return;
	}

	/// <summary>
	/// Same lookup as TryToFindHotspot, but logs an error when nothing is found.
	/// </summary>
	public MAUHotspot GetHotspot(string _strName) {	//BUSCA UN HOTSPOT
		MAUHotspot _tempHotspot = TryToFindHotspot(_strName);

		if (_tempHotspot != null) return _tempHotspot;

		Debug.LogError("[MAUHotspot] Hotspot no encontrado " + _strName + " :( Si estás buscando un HS de inventario recuerda poner '_Item'");
		return null;
	}

	/// <summary>
	/// A null hotspot only logs an error. A sub-hotspot sets the tutorial flag and leaves
	/// currentHotspot unchanged; any other hotspot becomes current before its actions run.
	/// </summary>
	public void OpenHotspot(MAUHotspot _hotspot, Boolean viewportAnimated = true) {
		if (_hotspot == null) {
			Debug.LogError("[MAUHotspot] Hotspot doesn't exist!");
			return;
		}

		if (_hotspot.IsSubHotspot) {
			MAUTutorial.Instance.flags.sugusOpened = true;			
		}

		if (! _hotspot.IsSubHotspot) {
			m_currentHotspot = _hotspot;
		}

		if (Debug.isDebugBuild) {
			Debug.Log("[MAUHotspot] Open hotspot " + _hotspot.FullName);
		}

		// Every MonoBehaviour on the hotspot's GameObject is checked in component order; an action
		// marked WaitForScript is skipped here, so only immediate actions fire on open.
		foreach(MonoBehaviour comp in _hotspot.GetComponents<MonoBehaviour>()) {
			if (! viewportAnimated && comp is MAUActionOpenViewport) {
				(comp as MAUActionOpenViewport).NextTimeDoAnimation = false;
			}

			if (comp is MAUIAction && (! (comp as MAUIAction).WaitForScript)) {
				(comp as MAUIAction).OnAction();
			}
		}

		// Called after all immediate actions have run, so the hotspot's own open handling sees
		// their effects.
		_hotspot.OnOpen();
	}

	/// <summary>
	/// On a miss GetHotspot already logs one error, and this overload logs a second.
	/// </summary>
	public void OpenHotspot(string _strHotspotName, Boolean animated = true) {
		MAUHotspot _foundHotspot = GetHotspot(_strHotspotName);

		if (_foundHotspot != null) {
			OpenHotspot(_foundHotspot, animated);
		}
		else {
			Debug.LogError("[MAUHotspot] Screen Hotspot " + _strHotspotName + " doesn't exist!");
		}
	}


	/// <summary>
	/// Turns off the collider and hot zone of each main hotspot so it can no longer be hit, then
	/// hides the gamepad MiniA prompt; ReEnableMainHotspots turns the same two components back on.
	/// </summary>
	public void DisableAllMainHotspots() {
		foreach(KeyValuePair<string, Dictionary<string,MAUHotspot>> elem in m_vHotspotsDictionary) {
			// Only groups whose own key is present as an inner key count, i.e. a main hotspot
			// registered under group "Door" with key "Door".
			if (elem.Value.ContainsKey(elem.Key)) {
				MAUHotspot _h = elem.Value[elem.Key];
			
				if (!_h.IsSubHotspot) {				
					if (_h.m_Collider != null) {
						_h.m_Collider.enabled = false;
					}
					
					if (_h.hotZone != null) {
						_h.hotZone.enabled = false;
					}
				}
			}
		}

		MAUWorld.Instance.UIController.GamePadUI.MiniA.Show(false);
	}
	
	/// <summary>
	/// Uses TryToFindHotspot so a miss logs no error; the name follows the same "_Item" and
	/// group-prefix rules.
	/// </summary>
	public bool HasHotspot(string hotspotName){
		return TryToFindHotspot(hotspotName) != null;
	}

	public void ReEnableMainHotspots() {
		foreach(KeyValuePair<string, Dictionary<string,MAUHotspot>> elem in m_vHotspotsDictionary) {
			if (elem.Value.ContainsKey(elem.Key)) {
				MAUHotspot _h = elem.Value[elem.Key];
			
				if (! _h.IsSubHotspot) {
					if (_h.m_Collider != null) {
						_h.m_Collider.enabled = true;
					}

					if (_h.hotZone != null) {
						_h.hotZone.enabled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Destroys a hotspot, notifies related incidents and removes it from the registry, then
	/// records the removal on its own incident.
	/// </summary>
	public void RemoveHotspot(string _strHotspotFullName) {
		// The lookup needs the "_Item" suffix to choose the item registry; the stripped name is
		// then used as the dictionary key below.
		MAUHotspot _foundHotspot = TryToFindHotspot(_strHotspotFullName);
		_strHotspotFullName = _strHotspotFullName.Replace("_Item", string.Empty);
            
		if (_foundHotspot != null) {
            if (!_foundHotspot.IsSubHotspot) {

                // Builds a key prefix from the incident key by dropping its last two characters
                // and adding '_', e.g. "abcdXY" gives "abcd_"; every hotspot incident whose key
                // contains it is told its parent is gone.
                string IncidentHotspot = _foundHotspot.IncidentKey.Remove(_foundHotspot.IncidentKey.Length - 2) + "_";

                // While a save is being prepared the pending incident copies must be notified too,
                // otherwise the saved state would still show the children attached.
                if (MAUSavedGamesManager.Instance != null && MAUSavedGamesManager.Instance.isPreparingSave)
                {
                    foreach (var incident in MAUWorld.Instance.PendingIncidentsPrepareDictionary.Values)
                    {
                        if (incident is MAUIncidentHotspot && incident.IncidentKey.Contains(IncidentHotspot))
                        {
                            (incident as MAUIncidentHotspot).OnParentRemoved();
                        }
                    }
                }

                foreach (var incident in MAUWorld.Instance.IncidentsDictionary.Values)
                {
                    if (incident is MAUIncidentHotspot && incident.IncidentKey.Contains(IncidentHotspot))
                    {
                        (incident as MAUIncidentHotspot).OnParentRemoved();
                    }
                }
            }

            // Unity destroys the object at the end of the frame, so the hotspot's fields read
            // below are still available.
            UnityEngine.Object.Destroy (_foundHotspot.gameObject);
            // A sub-hotspot with a parent lives in its parent's group; otherwise the hotspot is
            // its own group, keyed by its stripped name.
            string hotspotKeyToUse = _foundHotspot.ParentHotspot != null ? _foundHotspot.ParentHotspot.FullName : _strHotspotFullName;

			if (_foundHotspot.IsItemHotspot) {
				// The indexer throws if no group exists under hotspotKeyToUse, so the parent's
				// FullName must equal the group key used when the hotspot registered.
				m_vItemsHotspotsDictionary[hotspotKeyToUse].Remove(_strHotspotFullName); 

				// When the hotspot was its own group, the now-empty group is dropped too, along
				// with any sub-hotspots still listed in it.
				if (hotspotKeyToUse == _strHotspotFullName) {
					m_vItemsHotspotsDictionary.Remove(hotspotKeyToUse); 
				}
			}
			else {                
                m_vHotspotsDictionary[hotspotKeyToUse].Remove(_strHotspotFullName); 

				if (hotspotKeyToUse == _strHotspotFullName) {
					m_vHotspotsDictionary.Remove(hotspotKeyToUse); 
				}
			}
			                 
            MAUIncidentHotspot incidentHotspot = null;
                

            // Creates the incident when the world has none under this key, so the removal is
            // recorded even for a hotspot that was never changed before.
            if (!MAUWorld.Instance.HasIncident(_foundHotspot.IncidentKey))
            {
                incidentHotspot = new MAUIncidentHotspot(_foundHotspot);
            }
            else
            {
                incidentHotspot = MAUWorld.Instance.GetIncident(_foundHotspot.IncidentKey) as MAUIncidentHotspot;
            }

            incidentHotspot.OnHotspotRemoved();                        

            Debug.Log("[MAUHotspot] RemoveHotspot: " + _strHotspotFullName);
		}
		else {
			Debug.LogError("[MAUHotspot] RemoveHotspot: " + _strHotspotFullName + " doesn't exist!");
		}

	}

	/// <summary>
	/// Deactivates the GameObject after telling its incident, creating the incident if missing; the
	/// registry entry stays, so later lookups still find the inactive hotspot.
	/// </summary>
	public void DisableHotspot(string _strHotspotFullName) {
		MAUHotspot _foundHotspot = TryToFindHotspot(_strHotspotFullName);

		if (_foundHotspot != null) {  
            MAUIncidentHotspot incidentHotspot = null;
            if (!MAUWorld.Instance.HasIncident(_foundHotspot.IncidentKey))
            {
                incidentHotspot = new MAUIncidentHotspot(_foundHotspot);
            }
            else
            {
                incidentHotspot = MAUWorld.Instance.GetIncident(_foundHotspot.IncidentKey) as MAUIncidentHotspot;
            }

            incidentHotspot.OnHotspotDisable();

			_foundHotspot.gameObject.SetActive(false);
		}
		else {
			Debug.LogError("[MAUHotspot] DisableHotspot: " + _strHotspotFullName + " doesn't exist!");
		}
	}

	/// <summary>
	/// Activates the hotspot after telling its incident, creating the incident if missing.
	/// </summary>
	public void EnableHotspot(string _strHotspotFullName) {
		MAUHotspot _foundHotspot = TryToFindHotspot(_strHotspotFullName);

        if (_foundHotspot != null)
        {
            MAUIncidentHotspot incidentHotspot = null;
            if (!MAUWorld.Instance.HasIncident(_foundHotspot.IncidentKey))
            {
                incidentHotspot = new MAUIncidentHotspot(_foundHotspot);                             
            }
            else
            {
                incidentHotspot = MAUWorld.Instance.GetIncident(_foundHotspot.IncidentKey) as MAUIncidentHotspot;               
            }

            incidentHotspot.OnHotspotEnable();
            

            _foundHotspot.gameObject.SetActive(true);

            // Runs after SetActive(true) so the refind of sub-hotspots in the open viewport can
            // include the one just activated.
            if (MAUViewportManager.Instance.CurrentViewport != null)
            {
                (MAUViewportManager.Instance.CurrentViewport as MAUViewport3D).RefindSubhotspots(false);
            }
        }
		else {
			Debug.LogError("[MAUHotspot] EnableHotspot: " + _strHotspotFullName + " doesn't exist!");
		}
	}

	public MAUHotspot[] GetFocusedHotspots() {
		return null;
	}

	/// <summary>
	/// Only the screen registry is scanned; focused item sub-hotspots are left as they are.
	/// </summary>
	public void UnfocusAllSubhotspots() {
		foreach(KeyValuePair<string, Dictionary<string, MAUHotspot>> elem in m_vHotspotsDictionary) {
			foreach(KeyValuePair<string, MAUHotspot> subelem in elem.Value) {
				if (subelem.Value.IsSubHotspot && subelem.Value.IsFocused) {
					subelem.Value.OnUnfocus();
				}
			}
		} 
	}

	/// <summary>
	/// A null item does nothing. With the inventory viewport closed the item goes to the current
	/// hotspot's group or, with no current hotspot, to any focused sub-hotspot; with it open the
	/// item is combined with the item in the viewer.
	/// </summary>
	public void UseItem(MAUInventoryItem _item) {
		if (_item == null) return;

		MAUHotspot _foundHotspot = null;
		MAUInventoryItemViewer _viewer = MAUWorld.Instance.InventoryViewer;

		
		if (! MAUWorld.Instance.IsInventoryViewportOpen) {	//VIEWPORT IS OPEN?
			
			if (m_currentHotspot != null) {	//THERE'S A CURRENT HOTSPOT?			
				// Preference order: "<Name>_OnOpen", then "<Name>_<Name>", each only if active and
				// holding an action for this item. Both indexers assume a group keyed by the
				// current hotspot's Name.
				if (m_vHotspotsDictionary[m_currentHotspot.Name].ContainsKey(m_currentHotspot.Name + "_OnOpen"))
					_foundHotspot = m_vHotspotsDictionary[m_currentHotspot.Name][m_currentHotspot.Name + "_OnOpen"];

				if (_foundHotspot == null || (_foundHotspot != null && (! _foundHotspot.gameObject.activeInHierarchy || (_foundHotspot != null && ! _foundHotspot.HasAction(_item.Key))))) { //NO TIENE UNA ACCION OnOpen  PARA ESTE ITEM
					if (m_vHotspotsDictionary[m_currentHotspot.Name].ContainsKey(m_currentHotspot.Name + "_" + m_currentHotspot.Name))
						_foundHotspot = m_vHotspotsDictionary[m_currentHotspot.Name][m_currentHotspot.Name + "_" + m_currentHotspot.Name];

					if (_foundHotspot == null || (_foundHotspot != null && (! _foundHotspot.gameObject.activeInHierarchy || (_foundHotspot != null && ! _foundHotspot.HasAction(_item.Key))))) { //NO TIENE UNA ACCION OnOpen  PARA ESTE ITEM
						// The scan stops at the first focused sub-hotspot that has the action; if
						// none has it, the last focused one seen is used, and if none is focused
						// the earlier candidate stays.
						foreach(MAUHotspot _hotspot in m_vHotspotsDictionary[m_currentHotspot.Name].Values) { 
							if (_hotspot.IsFocused && _hotspot.IsSubHotspot && !_hotspot.FullName.Contains("OnOpen") && !_hotspot.FullName.Equals(m_currentHotspot.Name + "_" + m_currentHotspot.Name)) {
								_foundHotspot = _hotspot;
								if (_foundHotspot.HasAction(_item.Key))
									break;
							}
						}
					}
				}
				
				UseItemInternal(_foundHotspot, _item);
			}
			else { //NO HAY UN HOTSPOT INTERACTUANDO CON EL JUGADOR EN ESE MOMENTO
				// Gives the item to the first active, focused, non-OnOpen sub-hotspot in
				// dictionary order and stops; if none qualifies nothing happens.
				foreach(Dictionary<string, MAUHotspot> _group in m_vHotspotsDictionary.Values) {
					foreach(MAUHotspot _hotspot in _group.Values) {
						if (_hotspot != null && _hotspot.gameObject.activeInHierarchy && _hotspot.IsSubHotspot && _hotspot.IsFocused && !_hotspot.FullName.Contains("OnOpen")) { // CUALQUIER SUBHOTSPOT QUE ESTÉ FOCUS Y NO SEA UN OnOpen
							if (Debug.isDebugBuild) Debug.Log("[MAUWorld][UseItem] Use item " + _item.Key + " with " + _hotspot.FullName);
							UseItemInternal(_hotspot, _item);
							return;
						}
					}
				}
			}
		}
		else { //EN EL INVENTARIO
			// Each item is told about the other, in both directions, before any hotspot is
			// searched.
			MAUInventoryItem _itemFullySelected = MAUInventoryManager.Instance.GetItem(_viewer.CurrentItem.name);

			_item.OnUseItem(_itemFullySelected);
			_itemFullySelected.OnUseItem(_item);

			// Through TryToFindHotspot, "X_OnOpen_Item" becomes key "X_OnOpen" in item group "X";
			// GetHotspot logs an error when it is missing.
			_foundHotspot = GetHotspot(_viewer.CurrentItem.name + "_OnOpen_Item");

			// Fallback to the first active, focused, non-OnOpen sub-hotspot of the viewed item's
			// group that has an action for this item.
			if ((_foundHotspot == null || ! _foundHotspot.HasAction(_item.Key)) && m_vItemsHotspotsDictionary.ContainsKey(_viewer.CurrentItem.name)) {
				foreach(MAUHotspot _hotspot in m_vItemsHotspotsDictionary[_viewer.CurrentItem.name].Values) {
					if (_hotspot != null && _hotspot.gameObject.activeInHierarchy && _hotspot.IsSubHotspot && _hotspot.IsFocused && !_hotspot.FullName.Contains("OnOpen") && _hotspot.HasAction(_item.Key)) { // CUALQUIER SUBHOTSPOT QUE ESTÉ FOCUS Y NO SEA UN OnOpen
						_foundHotspot = _hotspot;
						break;
					}
				}
			}


			if (Debug.isDebugBuild && _foundHotspot != null) Debug.Log("[MAUWorld][UseItem] Use item " + _item.Key + " with " + _foundHotspot.FullName);
			UseItemInternal(_foundHotspot, _item);
		}
	}


	/// <summary>
	/// Does nothing unless both the hotspot and the item are given. Items are gathered in
	/// MAUWorld.UsingItems, the list shared across calls, until the hotspot's needed count is
	/// reached.
	/// </summary>
	private void UseItemInternal(MAUHotspot _hotspot, MAUInventoryItem _item) {
		if (_hotspot != null && _item != null) {
            List<string> _usingItems = MAUWorld.Instance.UsingItems;
			// A hotspot needing no items, or one whose CheckNeedsItem rejects this item, takes the
			// single-item path below.
			Boolean bItemNeeds = _hotspot.ItemsNeededCount == 0 ? false : _hotspot.CheckNeedsItem(_item); //  HOTSPOT "_hotspot" IS OK?
			
			if (! bItemNeeds ) { //ITEM PARA EJECUTAR CON UNO Y SOLO UN ITEM
				// While other items are being collected, a single-item use is refused and the item
				// shows its forbidden feedback.
				if (_usingItems.Count > 0) { //SI HAY ITEMS SELECCIONADOS, SE CANCELA LA ACCIÓN 
					_item.ShowForbidden();
				}
				else {
					if (!_hotspot.OnScriptAction(_item.Key))
					{
						_item.ShowForbidden();
					}
					else
					{
						_item.OnUseItem(_hotspot);

						MAUInventoryManager.Instance.UseWindowController.OpenItemToUseWithWindow(_item, _hotspot.ItemsNeededCount);
					}
				}
			}
			else { //ITEM PARA EJECUTAR CON X ITEMS
                Boolean bDone = true;

                // An empty list with windows still shown means they are left over from an earlier
                // use, so they are closed before a new collection starts.
                if (_usingItems.Count == 0 && MAUInventoryManager.Instance.UseWindowController.ShowingItems)
                {
                    MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
                }

				// Offering an item that is already in the list does nothing.
				if (! _usingItems.Contains(_item.Key)) { //AÑADO ITEM SI NO EXISTE

                    //EXECUTE WINDOW
                    _usingItems.Add(_item.Key);

                    MAUInventoryManager.Instance.UseWindowController.OpenItemToUseWithWindow(_item, _hotspot.ItemsNeededCount);

                    // With one needed item, bDone stays true and the script action runs right away
                    // below.
                    if (_hotspot.ItemsNeededCount == 1) { // HOTSPOT SOLO ADMITE UN ITEM
					}
					else {
						// Example with three needed items: the first and second offers run the
						// action at once with the partial list; the third fills the list, so the
						// action runs after 2 seconds and the method returns.
						if (_hotspot.ItemsNeededCount == _usingItems.Count) { // HOTSPOT ADMITE HASTA "X" ITEMS && ESTAN COMPLETOS
							bDone = false;

							Int32 _correctUsings = 0;
							for (Int32 j = 0; j < _hotspot.ItemsNeededCount; ++j) { //ITERO SOBRE LOS ITEMS NECESARIOS EN EL HOTSPOT
								if (_usingItems.Contains(_hotspot.ItemsNeeded[j]))
									_correctUsings++;
								else //USING ITEMS LIST WHOLE FILLED BUT THE ITEMS AREN'T THE LISTED ONES
                                    break;
							}                            
                            
                            StartCoroutine(LaunchUsingItemsAction(_hotspot, 2.0f));
                            return;
						}
						else { //HOTSPOT ADMITE HASTA "X" ITEMS && NO ESTAN COMPLETOS TODAVÍA
							// A partial list still reaches the coroutine with no delay, through
							// the bItemNeeds branch below.
							bDone = false;
                            MAUInventoryManager.Instance.UseWindowController.ShowQuestionMark = true;                                                                                            
                        }
					}
					
					if (bDone) {
						_item.OnUseItem(_hotspot);
						_hotspot.OnScriptAction(_item.Key);
					}
					else {	
						if (bItemNeeds) { //HOTSPOT CON VARIOS ITEMS DESBLOQUEADO
                            StartCoroutine(LaunchUsingItemsAction(_hotspot, 0.0f));
						}
					}				
				}
			}
		}
	}

    /// <summary>
    /// Locks input and the cursor for the whole run, including any delay; each increment is paired
    /// with a decrement at the end.
    /// </summary>
    private IEnumerator LaunchUsingItemsAction(MAUHotspot _hotspot, float delay)
    {        
        MAUMessaging.Send(GameEvent.LockInputSemaphoreIncrement);
        MAUMessaging.Send(GameEvent.CursorSemaphoreIncrement);
        if (delay > 0.0f)
        {
            yield return new WaitForSeconds(delay);            
        }

        // Read after the delay, so items added during the wait are included. The joined form, e.g.
        // "A&B", is tried first; only if the script rejects it is each combination from MAUUtils
        // tried in turn.
        List<string> _usingItems = MAUWorld.Instance.UsingItems;

        // WHEN ONLY ONE USE ITEM IS NEED YOU SHOULD CHECK FOR ONLY ONE ITEM ACTION SCRIPT.        
        if (!_hotspot.OnScriptAction(string.Join("&", _usingItems.ToArray()))) {
            // CHECK FOR AN ITEMS COMBINATION, WHEN YOU HAVE MORE THAN ONE USE ITEM NEEDED.
            foreach(string combination in MAUUtils.GetAllPossileStringCombinations(_usingItems.ToArray(), true))
            {
                if (Debug.isDebugBuild)
                    Debug.Log("[MAUWorld][UseItemInternal]" + combination);
                _hotspot.OnScriptAction(combination);               
            }
        }

        // CLOSE WINDOWS ITEM USE OPENED
        if (_hotspot.ItemsNeededCount == _usingItems.Count)
        {
            // Windows close only once the list has reached the needed count, so a partial use
            // keeps them open for more items.
            MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
        }

        MAUMessaging.Send(GameEvent.LockInputSemaphoreDecrement);
        MAUMessaging.Send(GameEvent.CursorSemaphoreDecrement);
    }

    /// <summary>
    /// Clears every piece of hotspot state: both registries, the tracked GameObjects, the viewport
    /// prefab map and the current, sub and under-cursor hotspots.
    /// </summary>
    public void ResetAll() {
		Debug.Log("[MAUHotspotManager][ResetAll] Borrando toda la informacion de Hotspots");
		
		// New objects replace the old ones, so references taken earlier through the public
		// properties keep the previous contents.
		m_vHotspotsDictionary = new Dictionary<string, Dictionary<string, MAUHotspot>>();		
		m_vItemsHotspotsDictionary = new Dictionary<string, Dictionary<string, MAUHotspot>>();

		foreach (KeyValuePair<string, List<GameObject>> hotspotsGroupped in CurrentLoadedPlayerHotspotsAndViewports)
		{
			foreach (GameObject hotspot in hotspotsGroupped.Value)
			{
				// Unity's null check also skips objects that were already destroyed elsewhere.
				if (hotspot != null)
				{
					Destroy(hotspot);
				}
			}
		}
		
		CurrentLoadedPlayerHotspotsAndViewports = new Dictionary<string, List<GameObject>>();
		CurrentLoadedPlayerViewportPrefabs = new Dictionary<string, string>();

		m_currentHotspot = null;
		m_currentSubHotspot = null;
		CurrentHotspotUnderCursor = null;
	}
}
