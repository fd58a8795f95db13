/*
 * Data holder for one sub-hotspot; MAUScriptVideos.Create fills Name, ShowInventory,
 * ScriptScreenName and ScriptCode from XML.
 */
using UnityEngine;

[System.Serializable]
public class MAUScriptSubHotspot
{

	public MAUScriptSubHotspot(string _strName)
	{
		Name = _strName;
	}

	public MAUScriptHotspot Hotspot { get; set; }
	public string Name { get; set; }
	public bool ShowInventory { get; set; }
	public string ScriptCode { get; set; }
	public bool AllUsedCount { get; set; }
	public string AllUsedCountOverride { get; set; }
	public string ScriptScreenName { get; set; }
}
