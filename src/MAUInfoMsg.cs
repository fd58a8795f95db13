/*
 * Builds two static lookup tables from script rows and uses them to show localized info balloons
 * and tutorial tips for the current input mode. Initialize has to run once the world is
 * initialized; until then every lookup misses and the show methods do nothing. Info rows are keyed
 * by code and then by input-mode name, and tutorial rows add a phrase id level in between. ShowTip
 * queues tutorial rows into the dialog manager, ShowMessage formats one info row into a balloon,
 * and ShowGamepadDisconnected shows one row's text as it is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class MAUInfoMsg
{
	/// <summary>
	/// Gates ShowTip only; GetTips and the info messages do not read it.
	/// </summary>
	public static bool TutorialEnabled = false;

	/// <summary>
	/// Code, then input-mode name ("GamePad", "Mouse" or "Touch"), then row. These names equal
	/// MAUInputMode names, so lookups by InputMode.ToString() find them; Emulated never gets an
	/// entry.
	/// </summary>
	public static Dictionary<string, Dictionary<string, MAUScriptRow>> infoMsgRows = 
		new Dictionary<string, Dictionary<string, MAUScriptRow>>();

	public static Dictionary<string, Dictionary<int, Dictionary<string, MAUScriptRow>>> tutorialRows =
		new Dictionary<string, Dictionary<int, Dictionary<string, MAUScriptRow>>>();


	public static void Initialize()
	{
		if (MAUWorld.Instance.isInitialized)
		{
			// -- InfoMsg -------
			IEnumerable<MAUScriptRow> rows = MAUWorld.Instance.Script.GetRows("X90", "InfoMsg");
			foreach(MAUScriptRow row in rows)
			{
				if (!infoMsgRows.ContainsKey(row.SubHotspot))
				{
					infoMsgRows.Add(row.SubHotspot, new Dictionary<string, MAUScriptRow>());
				}

				// A row whose Action mentions several modes, or "all", is stored under each of
				// them; "mouse,touch" fills Mouse and Touch. A second row for the same code and
				// mode is not stored: the first one wins and the clash is logged.
				if (row.Action.ToLower().Contains("gamepad") || row.Action.ToLower().Contains("all"))
				{
					if (!infoMsgRows[row.SubHotspot].ContainsKey("GamePad"))
					{
						infoMsgRows[row.SubHotspot].Add("GamePad", row);
					}
					else
					{
						Debug.LogError("[CALVETIAInfoMsg] Ya existe una fila '" + row.SubHotspot + " - GamePad'");
					}
				}

				if (row.Action.ToLower().Contains("mouse") || row.Action.ToLower().Contains("all"))
				{
					if (!infoMsgRows[row.SubHotspot].ContainsKey("Mouse"))
					{
						infoMsgRows[row.SubHotspot].Add("Mouse", row);
					}
					else
					{
						Debug.LogError("[CALVETIAInfoMsg] Ya existe una fila '" + row.SubHotspot + " - Mouse'");
					}
				}

				if (row.Action.ToLower().Contains("touch") || row.Action.ToLower().Contains("all"))
				{
					if (!infoMsgRows[row.SubHotspot].ContainsKey("Touch"))
					{
						infoMsgRows[row.SubHotspot].Add("Touch", row);
					}
					else
					{
						Debug.LogError("[CALVETIAInfoMsg] Ya existe una fila '" + row.SubHotspot + " - Touch'");
					}
				}
			}

			// -- Tutorial -------
			rows = MAUWorld.Instance.Script.GetRows("X00", "Tutorial");
			foreach(MAUScriptRow row in rows)
			{
				if (!tutorialRows.ContainsKey(row.SubHotspot))
				{
					tutorialRows.Add(row.SubHotspot, new Dictionary<int, Dictionary<string, MAUScriptRow>>());
				}

				// Each phrase id of a tutorial code gets its own per-mode table, so a tip with
				// phrases 1, 2 and 3 yields up to three rows per mode.
				if (!tutorialRows[row.SubHotspot].ContainsKey(row.PharseID))
				{
					tutorialRows[row.SubHotspot].Add(row.PharseID, new Dictionary<string, MAUScriptRow>());
				}

				if (row.Action.ToLower().Contains("gamepad") || row.Action.ToLower().Contains("all"))
				{
					if (!tutorialRows[row.SubHotspot][row.PharseID].ContainsKey("GamePad"))
					{
						tutorialRows[row.SubHotspot][row.PharseID].Add("GamePad", row);
					}
					else
					{
						Debug.LogError("[CALVETIAInfoMsg] Ya existe una fila '" + row.SubHotspot + "_"+row.PharseID + " - GamePad'");
					}
				}
				
				if (row.Action.ToLower().Contains("mouse") || row.Action.ToLower().Contains("all"))
				{
					if (!tutorialRows[row.SubHotspot][row.PharseID].ContainsKey("Mouse"))
					{
						tutorialRows[row.SubHotspot][row.PharseID].Add("Mouse", row);
					}
					else
					{
						Debug.LogError("[CALVETIAInfoMsg] Ya existe una fila '" + row.SubHotspot + "_" + row.PharseID + " - Mouse'");
					}
				}
				
				if (row.Action.ToLower().Contains("touch") || row.Action.ToLower().Contains("all"))
				{
					if (!tutorialRows[row.SubHotspot][row.PharseID].ContainsKey("Touch"))
					{
						tutorialRows[row.SubHotspot][row.PharseID].Add("Touch", row);
					}
					else
					{
						Debug.LogError("[CALVETIAInfoMsg] Ya existe una fila '" + row.SubHotspot + "_" + row.PharseID + " - Touch'");
					}
				}
			}
		}
	}
	
	public static void ShowTip(string code, MAUDialogCanvasInfo.ButtonCallback onYesButtonPressed = null, MAUDialogCanvasInfo.ButtonCallback onNoButtonPressed= null, params object[] paramsToReplace)
	{
		if (TutorialEnabled && tutorialRows.ContainsKey(code))
		{
            foreach (MAUScriptRow row in GetTips(code))
            {
                // On a 4:3 screen the second phrase of the ExploreInventory tip is left out of the
                // queue.
                if (MAUResolutionManager.aspectRatio == AspectRatio._4_3 && code == "ExploreInventory" && row.PharseID == 2)
                {
                    continue;
                }

                MAUDialogManager.Instance.AddRowToDialog(row);
            }

            // Rows are only queued here. Playback is started only when the dialog manager is idle;
            // otherwise the running dialog reaches them.
            if (!MAUDialogManager.Instance.IsWorking)
            {
                MAUDialogManager.Instance.PlayDialog();
            }
        }
	}

	public static List<MAUScriptRow> GetTips(string code)
	{
		List<MAUScriptRow> tips = new List<MAUScriptRow>();

		if (tutorialRows.ContainsKey(code))
		{
			// One row per phrase id that has an entry for the current input mode, in the
			// dictionary's enumeration order. An unknown code, or a mode with no rows, gives an
			// empty list.
			foreach (KeyValuePair<int, Dictionary<string, MAUScriptRow>> entry in tutorialRows[code])
			{
				if (entry.Value.ContainsKey(MAUWorld.Instance.InputMode.ToString()))
				{
					tips.Add(entry.Value[MAUWorld.Instance.InputMode.ToString()]);
				}
			}	
		}

		return tips;
	}
	
	public static void ShowMessage(string code, MAUDialogCanvasInfo.InfoType type, MAUDialogCanvasInfo.ButtonCallback onYesButtonPressed = null, MAUDialogCanvasInfo.ButtonCallback onNoButtonPressed= null, params object[] paramsToReplace)
	{
		if (infoMsgRows.ContainsKey(code) && infoMsgRows[code].ContainsKey(MAUWorld.Instance.InputMode.ToString()))
		{
			MAUScriptRow row = infoMsgRows[code][MAUWorld.Instance.InputMode.ToString()];
			// The translated text may hold format placeholders such as {0}, filled from
			// paramsToReplace; more placeholders than arguments makes string.Format throw.
			string text = string.Format(row.GetTranslatedText(string.Empty), paramsToReplace); 
			MAUDialogManager.Instance.ShowBalloonInfo(text, type);

			// The Yes/No delegates reach the info canvas only when at least one of them is given.
			if (onYesButtonPressed != null || onNoButtonPressed != null)
			{
				MAUWorld.Instance.UIController.infoDialogCanvas.SetYesNoDelegates(onYesButtonPressed, onNoButtonPressed);
			}
		}
	}
	
	public static void ShowGamepadDisconnected(string code = "GamepadDisconnected")
	{
		if (infoMsgRows.ContainsKey(code) && infoMsgRows[code].ContainsKey(MAUWorld.Instance.InputMode.ToString()))
		{
			MAUScriptRow row = infoMsgRows[code][MAUWorld.Instance.InputMode.ToString()];
			// Unlike ShowMessage, the text does not go through string.Format, so braces are shown
			// as written.
			string text = row.GetTranslatedText(string.Empty); 
			MAUDialogManager.Instance.ShowBalloonInfoGamepad(text);
		}
	}
}
