/*
 * Per-scene settings singleton holding the players, their sprites, the inventory file and viewport
 * prefabs, and tracking which player is current. Awake builds scene viewports and player hotspot
 * viewports, either at once if MAUWorld is loaded or when its initialized event arrives. Start
 * runs the incident asset for the scene's block and listens for player changes. Player hotspot
 * instances outlive scene loads and are tracked in MAUHotspotManager, so they are rebuilt only
 * when needed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent( typeof(MAUScenePlayerHotspotSettings))]
public class MAUSceneSettings : MonoBehaviour {

	private static MAUSceneSettings instance = null;
	public static bool isLoaded { get{return (instance != null);} }
	public static MAUSceneSettings Instance { get{return instance;}}

	#region Public Variables

	/// <summary>
	/// The block is the first character of the active scene name, e.g. a scene named "B2Room" gives
	/// "B". The name must not be empty.
	/// </summary>
	public string CurrentBlock{ get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0,1);}}

	public TextAsset m_InventoryItems;
	public TextAsset InventoryItemsFile { get { return m_InventoryItems;}}

	public MAUPlayer m_PlayerOne;
	public MAUPlayer PlayerOne { get { return m_PlayerOne;}}

	public Sprite m_PlayerOneSprite;
	public Sprite PlayerOneSprite { get { return m_PlayerOneSprite;}}

	public MAUPlayer m_PlayerTwo;
	public MAUPlayer PlayerTwo { get { return m_PlayerTwo;}}
	
	public Sprite m_PlayerTwoSprite;
	public Sprite PlayerTwoSprite { get { return m_PlayerTwoSprite;}}

	public bool HasTwoPlayers { get{return m_PlayerTwo != null;}}

	/// <summary>
	/// With no second player this is always player one. Otherwise CurrentPlayerNumber 1 picks
	/// player one and any other number picks player two.
	/// </summary>
	public MAUPlayer Player{ get { return m_PlayerTwo == null ? m_PlayerOne : GetCurrentPlayer(); }}

	public GameObject[] m_CacheGameObjects;
	public GameObject[] CacheGameObjects { get { return m_CacheGameObjects;}}

	public GameObject[] m_ImportPrefabViewports;
	public GameObject[] ImportPrefabViewports { get { return m_ImportPrefabViewports;}}

	public string[] m_RequireScenesFromScript;
	public string[] RequireScenesFromScript { get { return m_RequireScenesFromScript;}}

	public List<MAUSceneEntryPoint> m_entryPoints = new List<MAUSceneEntryPoint>();
	// Script used to controll the player viewport prefab instantiation.

	private MAUScenePlayerHotspotSettings m_PlayerHotspotSettingsScript;
	public MAUScenePlayerHotspot[] PlayerHotspots { get { return m_PlayerHotspotSettingsScript.m_PlayerHotspots;}}

	public int CurrentPlayerNumber { get {return m_iCurrentPlayer;}}
	
	#endregion

	private int m_iCurrentPlayer = 1;
	
	#region Unity

	// Use this for initialization
	void Awake() {
		// The first instance to wake becomes the singleton, and a later one does not replace it.
		if( instance == null) instance = this;
		
		if( !gameObject.CompareTag("SceneSettings")) gameObject.tag = "SceneSettings";
		
		m_PlayerHotspotSettingsScript = GetComponent<MAUScenePlayerHotspotSettings>();
		
		if( MAUWorld.isLoaded){
			InitViewports();
			InitPlayerViewports();
		}else{
			// OnMAUWorldInitialized removes itself after running, so the viewports are built once.
			MAUMessaging.AddListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized);
		}
	}
	
	void OnDestroy(){
		MAUMessaging.RemoveListener(GameEvent.ChangePlayer, OnChangePlayer);
		
		instance = null;
	}

	void Start () {
		LoadIncidents ();
		#region Mensajes

		#region Seleccion de Jugador y personaje actual
		
		MAUMessaging.AddListener(GameEvent.ChangePlayer, OnChangePlayer, MAUMessaging.Priority.High);
		
		#endregion
		#endregion
	}

	void Update () {
	}

	void LoadIncidents(){
		string currentBlock = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0,1);
		
		// E.g. block "A" loads Resources/Incidents/Incidents_A.
		MAUScriptableIncidents incidente = Resources.Load("Incidents/Incidents_"+ currentBlock, typeof(MAUScriptableIncidents)) as MAUScriptableIncidents;
		
		if( incidente != null)
			incidente.ExecuteAll();
		else
			Debug.LogWarning( "Hay que eliminar el objeto incident de la escena y crear el Scriptable en Resources/Incidents");

	}

	#endregion

	#region Listeners

	bool OnChangePlayer(GameEvent gameEvent, params object[] param)
	{
		// param[0] must be a boxed int holding the new player number.
		m_iCurrentPlayer = (int)param[0];

		return false;
	}

	#endregion

	#region Methods public

	// Obtiene el player actual.
	MAUPlayer GetCurrentPlayer(){
		return (CurrentPlayerNumber == 1) ? PlayerOne : PlayerTwo;
		
	}

	bool OnMAUWorldInitialized(GameEvent gameEvent, object[] param)
	{
		InitViewports();
		InitPlayerViewports();
		
		MAUMessaging.RemoveListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized);
		return false;
	}

	void InitViewports(){
		GameObject objRoot = GameObject.Find("Viewports");

		foreach(var prefabViewport in m_ImportPrefabViewports)
		{
			// This local shadows the static singleton field; it is the new clone.
			GameObject instance = GameObject.Instantiate(prefabViewport) as GameObject;
			
			if( objRoot != null)
				instance.transform.SetParent( objRoot.transform);

			// Stripping "(Clone)" leaves the instance with its prefab's name.
			instance.name = instance.name.Replace( "(Clone)", string.Empty);

			// Each axis is random in 2000–3000, which places viewports far from the scene origin.
			instance.transform.position = new Vector3(UnityEngine.Random.Range(2000f,3000f),UnityEngine.Random.Range(2000f,3000f),UnityEngine.Random.Range(2000f,3000f));

		}
	}

	public void InitPlayerViewports()
	{
		// Variable para comprobar si hay que instanciar los hotspots.
		bool bHasToLoad = false;

		// The first hotspot that is untracked, or whose tracked prefab name differs from its
		// configured prefab, forces a full reload, and the loop stops there.
		foreach( var playerHotspot in PlayerHotspots)
		{
			if( !MAUHotspotManager.Instance.CurrentLoadedPlayerHotspotsAndViewports.ContainsKey(playerHotspot.HotspotName)){
				bHasToLoad = true;
				break;
			}else{
				if( MAUHotspotManager.Instance.CurrentLoadedPlayerViewportPrefabs[playerHotspot.HotspotName] != playerHotspot.ViewportPrefab.name){
					bHasToLoad = true;
					break;
				}
			}
		}

		// A block change forces a reload even when every hotspot matches.
		if( MAUWorld.Instance.CurrentLoadedBlock != MAUWorld.Instance.PreviousLoadedBlock){
			bHasToLoad = true;
		}

		// Si hay que hacerlo
		if( bHasToLoad){

			// Destruimos y eliminamos de la lista actual
			foreach ( var currentPlayerHotspot in MAUHotspotManager.Instance.CurrentLoadedPlayerHotspotsAndViewports) {
				foreach (var currentHotspotInstance in currentPlayerHotspot.Value) {
					// Old instances are removed right away rather than at frame end, before
					// replacements are created.
					DestroyImmediate(currentHotspotInstance);
				}
			}
			MAUHotspotManager.Instance.CurrentLoadedPlayerHotspotsAndViewports.Clear();
			MAUHotspotManager.Instance.CurrentLoadedPlayerViewportPrefabs.Clear();
				
			// Hacemos la instanciación
			foreach (var playerHotspot in PlayerHotspots) {
				List<GameObject> instanceList = MAUUtils.InstantiateHotspot (playerHotspot.HotspotName, playerHotspot.ScreenCode, playerHotspot.ViewportPrefab);

				// Dictionary.Add throws on a repeated key, so hotspot names must be unique.
				MAUHotspotManager.Instance.CurrentLoadedPlayerHotspotsAndViewports.Add (playerHotspot.HotspotName, instanceList);
				MAUHotspotManager.Instance.CurrentLoadedPlayerViewportPrefabs.Add (playerHotspot.HotspotName, playerHotspot.ViewportPrefab.name);

				// The instances survive scene loads, which is why later scenes compare against
				// them instead of always rebuilding.
				foreach( var instance in instanceList)
					DontDestroyOnLoad( instance);
			}

		}	


	}
	#endregion

}
