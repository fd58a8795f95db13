using UnityEngine;
using System;

[Serializable]
public class MAUScenePlayerHotspot
{
	public string HotspotName;
	public int PlayerNumber;
	public string ScreenCode;
	public GameObject ViewportPrefab;

	public String[] IncidentsToCheck;

}

/// <summary>
/// Holds per-player hotspot definitions that MAUSceneSettings reads when building player viewports.
/// </summary>
public class MAUScenePlayerHotspotSettings : MonoBehaviour {

	public MAUScenePlayerHotspot[] m_PlayerHotspots;


	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}
}
