/*
 * Builds video and conversation hotspots from XML elements, each with its sub-hotspots and phrase
 * rows. It stores the hotspots and the row lists in two dictionaries keyed by hotspot name.
 * GetRowsFromVideo returns a stored list by that name.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System;

[Serializable]
public class MAUScriptVideos 
{
	private Dictionary<string, MAUScriptHotspot> videoHotspot;
	private Dictionary<string, List<MAUScriptRow>> videoRows;

	public MAUScriptVideos()
	{
		videoHotspot = new Dictionary<string, MAUScriptHotspot>();
		videoRows = new Dictionary<string, List<MAUScriptRow>>();
	}
	
	public Dictionary<string, MAUScriptHotspot> VideoHotspot
	{
		get { return videoHotspot; }
		set { videoHotspot = value; }
	}
	
	public Dictionary<string, List<MAUScriptRow>> VideoRows
	{
		get { return videoRows; }
		set { videoRows = value; }
	}

	
	/// <summary>
	/// A hotspot, sub-hotspot or phrase whose boolean or phraseid attribute is missing or
	/// unparsable makes Parse throw and aborts the rest of the list.
	/// </summary>
	internal void Create(XmlNodeList convHotspotsList)
	{
		foreach(XmlElement _node in convHotspotsList)
		{
			MAUScriptHotspot newHotspot = new MAUScriptHotspot(_node.GetAttribute("name"));
			newHotspot.IsVideo = bool.Parse(_node.GetAttribute("isvideo"));
			newHotspot.IsConversation = bool.Parse(_node.GetAttribute("isconversation"));
			newHotspot.ScriptScreenName = _node.GetAttribute("screen");

			XmlNode scriptCodeVideoNode = _node.SelectSingleNode("scriptcode");
			if (scriptCodeVideoNode != null)
			{
				newHotspot.ScriptCode = scriptCodeVideoNode.InnerText;
			}

			// GetElementsByTagName searches all descendants, not only direct children.
			XmlNodeList subhotspotsList = _node.GetElementsByTagName("subhotspot");
			foreach (XmlElement subhotspotnode in subhotspotsList)
			{
				//<subhotspot name="fff" showinventory="false" screen="Test">
				MAUScriptSubHotspot newSubHotspot = new MAUScriptSubHotspot(subhotspotnode.GetAttribute("name"));
				newSubHotspot.ShowInventory = bool.Parse(subhotspotnode.GetAttribute("showinventory"));
				newSubHotspot.ScriptScreenName = subhotspotnode.GetAttribute("screen");

				XmlNode scriptCodeNode = subhotspotnode.SelectSingleNode("scriptcode");
				if (scriptCodeNode != null)
				{
					newSubHotspot.ScriptCode = scriptCodeNode.InnerText;
				}

				newHotspot.AddSubHotspot(newSubHotspot);
			}
			
			
			List<MAUScriptRow> rowPerVideoConversationList = new List<MAUScriptRow>();
			
			XmlNodeList phrasesList = _node.GetElementsByTagName("phrase");
			foreach (XmlElement phraseNode in phrasesList)
			{
				MAUScriptRow newRow = new MAUScriptRow();
				// Every row parsed here gets the fixed screen name "Video".
				newRow.Screen = "Video";
				newRow.Hotspot = newHotspot.Name;
								
				newRow.SubHotspot = phraseNode.GetAttribute("subhotspot");
				newRow.Action = phraseNode.GetAttribute("action");
				newRow.PharseID = int.Parse(phraseNode.GetAttribute("phraseid"));
				newRow.AudioKey = phraseNode.GetAttribute("audiokey");
				newRow.Character = phraseNode.GetAttribute("character");
                newRow.IsVideo = newHotspot.IsVideo;

				//Establecemos el scriptCode para la phrase.
				XmlNode scriptCodeNode = phraseNode.SelectSingleNode("scriptcode");
				if (scriptCodeNode != null)
				{
					newRow.ScriptCode = scriptCodeNode.InnerText;
				}
				
				// Looks for a child element named after each available language and adds its text;
				// languages without such an element are skipped.
				foreach (string language in MAUWorld.Instance.LanguageManager.AvailableLanguages)
				{
					XmlNode node = phraseNode.SelectSingleNode(language);
					if (node != null)
					{
						newRow.AddTranslatedText(language, node.InnerText);
					}
				}
				
				rowPerVideoConversationList.Add(newRow);
			}
			
			// Dictionary.Add throws on a repeated hotspot name.
			videoHotspot.Add(newHotspot.Name, newHotspot);
			videoRows.Add(newHotspot.Name, rowPerVideoConversationList);
		}
	}


	/// <summary>
	/// Returns the stored list itself, so changes made by callers affect this data; it returns null
	/// for an unknown video.
	/// </summary>
	public List<MAUScriptRow> GetRowsFromVideo(string videoName)
	{
		if (videoRows.ContainsKey(videoName))
        {
            return videoRows[videoName];
        }
        else
        {
            Debug.Log("[MAUScriptVideo] No hay frases para el vídeo: " + videoName);
			return null;
		}
	}
}
