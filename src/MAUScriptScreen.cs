/*
 * Holds one screen's script data: hotspots keyed by name, and rows grouped first by hotspot name
 * and then by row key. Both add methods keep the first entry and log an error on a duplicate.
 * Queries return a copied array, a per-action grouping, or a single hotspot, and rows can be
 * removed by key or by sub-hotspot and phrase id.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MAUScriptScreen
{

	private Dictionary<string, MAUScriptHotspot> vHotspotsDictionary = new Dictionary<string, MAUScriptHotspot>();
	/// <summary>
	/// Maps a hotspot name to its rows keyed by row Key; a row's hotspot does not have to exist in
	/// the hotspot dictionary.
	/// </summary>
	private Dictionary<string, Dictionary<string, MAUScriptRow>> vRowsPerHotspot = new Dictionary<string, Dictionary<string, MAUScriptRow>>();

	public MAUScriptScreen(string _strScreenName)
	{
		ScreenName = _strScreenName;
	}

	public string ScreenName { get; private set; }
	
	public Dictionary<string, MAUScriptHotspot> HotspotsDictionary
	{
		get { return vHotspotsDictionary; }
	}

	public void AddHotspot(MAUScriptHotspot _hotSpot)
	{
		if (!vHotspotsDictionary.ContainsKey(_hotSpot.Name))
		{
			// Sets the hotspot's back-reference to this screen, but only when it is accepted.
			_hotSpot.Screen = this;
			vHotspotsDictionary.Add(_hotSpot.Name, _hotSpot);
		}
		else
		{
			Debug.LogError("[MAUScript] ScriptHotspot " + ScreenName + " - " + _hotSpot.Name + " previamente creado!");
		}
	}

	/// <summary>
	/// The hotspot must already have been added here; otherwise the sub-hotspot is dropped with an
	/// error.
	/// </summary>
	public void AddSubHotspot(string _strHotspot, MAUScriptSubHotspot _subHotSpot)
	{
		if (vHotspotsDictionary.ContainsKey(_strHotspot))
		{
			vHotspotsDictionary[_strHotspot].AddSubHotspot(_subHotSpot);
		}
		else
		{
			Debug.LogError("ERROR - Intentando añadir SubHotspot ("+_subHotSpot.Name+") a Hotspot no creado! " + _strHotspot);
		}
	}

	/// <summary>
	/// Creates the inner dictionary on first use; the same Key may repeat under different hotspots
	/// but not within one.
	/// </summary>
	public void AddRow(MAUScriptRow _row)
	{
		if (!vRowsPerHotspot.ContainsKey(_row.Hotspot))
		{
			vRowsPerHotspot.Add(_row.Hotspot, new Dictionary<string, MAUScriptRow>());
		}
		
		if (!vRowsPerHotspot[_row.Hotspot].ContainsKey(_row.Key))
		{
			vRowsPerHotspot[_row.Hotspot].Add(_row.Key, _row);
		}
		else
		{
			Debug.LogError("[MAUScriptScreen] ERROR - Intentando añadir Row con un ID ya existente: " + _row.Key);
		}
	}
	
	/// <summary>
	/// Returns a new array in dictionary enumeration order, or an empty array for an unknown
	/// hotspot.
	/// </summary>
	public MAUScriptRow[] GetRowsFromHotspot(string _strHotspot)
	{
		if (vRowsPerHotspot.ContainsKey(_strHotspot))
		{
			MAUScriptRow[] rows = new MAUScriptRow[vRowsPerHotspot[_strHotspot].Values.Count];
			vRowsPerHotspot[_strHotspot].Values.CopyTo(rows, 0);
			return rows;
		}
		return new MAUScriptRow[0];
	}

	/// <summary>
	/// Groups the rows of one sub-hotspot by Action; for example, actions Look, Look and Use give
	/// Look with 2 rows and Use with 1. It returns null, not an empty dictionary, when the hotspot
	/// is unknown or nothing matches.
	/// </summary>
	public Dictionary<string, List<MAUScriptRow>> GetRowsPerAction(string hotspot, string subHotspot)
	{
		Dictionary<string, List<MAUScriptRow>> result = null;

		if (vRowsPerHotspot.ContainsKey(hotspot))
		{
			foreach (MAUScriptRow row in vRowsPerHotspot[hotspot].Values)
			{
				if (row.SubHotspot == subHotspot)
				{
					if (result == null)
						result = new Dictionary<string, List<MAUScriptRow>>();

					if (!result.ContainsKey(row.Action))
						result.Add(row.Action, new List<MAUScriptRow>());

					result[row.Action].Add(row);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Removes only the first row matching both sub-hotspot and phrase id; if none matches, nothing
	/// happens.
	/// </summary>
	public void RemoveRowFromHotspot(string _strHotspot, string _strSubHotsspot, int _iPhraseID)
	{
		if (vRowsPerHotspot.ContainsKey(_strHotspot))
		{
			string strKeyToRemove = string.Empty;

			foreach (string strKeyInRows in vRowsPerHotspot[_strHotspot].Keys)
			{
				if (vRowsPerHotspot[_strHotspot][strKeyInRows].SubHotspot.Equals(_strSubHotsspot) &&
					vRowsPerHotspot[_strHotspot][strKeyInRows].PharseID == _iPhraseID)
				{
					strKeyToRemove = strKeyInRows;
					break;
				}
			}

			// Removal happens after the loop because changing the dictionary while enumerating its
			// Keys would throw.
			if (!string.IsNullOrEmpty(strKeyToRemove))
			{
				vRowsPerHotspot[_strHotspot].Remove(strKeyToRemove);
			}
		} else
		{
			Debug.LogError("[MAUScriptScreen] Trying to remove a Row from a Hotspot that doesn't exist");
		}
	}

	public void RemoveRowFromHotspot(string _strHotspot, string _strRowKey)
	{
		if (vRowsPerHotspot.ContainsKey(_strHotspot))
		{
			// A key that is not present is silently ignored.
			vRowsPerHotspot[_strHotspot].Remove(_strRowKey);
		}
		else
		{
			Debug.LogError("[MAUScriptScreen] Trying to remove a Row from a Hotspot that doesn't exist");
		}
	}

	public MAUScriptHotspot GetHotspot(string _strName)
	{
		if (vHotspotsDictionary.ContainsKey(_strName))
		{
			return vHotspotsDictionary[_strName];
		}
		return null;
	}
}
