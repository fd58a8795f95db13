/*
 * Instantiates the scene's configured hotspots once, on the first frame after MAUWorld reports it
 * is loaded.
 */
using UnityEngine;
using System;

[Serializable]
public class MAUSceneInstantiableHotspot{
	public string HotspotName;
	public string ScreenCode;
	public GameObject ViewportPrefab;
}

public class MAUSceneInstantiateHotspots : MonoBehaviour {

	public MAUSceneInstantiableHotspot[] m_InstantiateHotspots;

	bool bFirstRun = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Polls every frame until the world is loaded; clearing bFirstRun then stops any repeat.
		if( bFirstRun && MAUWorld.isLoaded){

			if( m_InstantiateHotspots != null){
				for ( int i = 0; i < m_InstantiateHotspots.Length ; i++) {

					var instantiableHotspot = m_InstantiateHotspots[i];

					MAUUtils.InstantiateHotspot( instantiableHotspot.HotspotName, instantiableHotspot.ScreenCode, instantiableHotspot.ViewportPrefab);			
				}
			}
			
			bFirstRun = false;
		
		}
	}
}
