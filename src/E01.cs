/*
 * Runs the E01 scene's logic through public methods named after scene elements and their dialog
 * rows, and most of these do nothing. Opening fades the veil in, frees input and locks the
 * inventory, and the first OnOpen activation records progress before an autosave. While the
 * Windows or Conducts info incident is NotAvailable, their Enable_2 row schedules an _Ends method
 * that marks the incident Available, unlocks the inventory and pauses dialog until the static
 * OnInventoryStatusChange sees the inventory hidden. The Toribio and John rows pick which phrase
 * to show from counters and activation counts.
 */
using UnityEngine;
public class E01 : MonoBehaviour
{
	// Functions
	public void E01_OnOpen()
	{
		MAUWorld.Instance.Veil.FadeIn(0.3f);
		MAUSL.UnlockInputAndShowCursor();
		// The inventory stays locked during the scene, and only the _Ends methods below open it
		// for a while.
		MAUInventoryManager.Instance.Lock = true;
	}
	public void E01_OnOpen_OnOpen()
	{
		// Comparing with 1 makes the progress incident get set only on the first activation, while
		// the autosave runs on every one.
		if (MAUSL.GetActivatedTimes("OnOpen") == 1)
			MAUSL.SetProgressIncident("EP_VisitedE01");
		MAUSavedGamesManager.Instance.AutoSaveSceneChanged();
	}
	public void E01_CharacterGines()
	{
	
	}
	public void E01_CharacterGines_OnOpen()
	{
	
	}
	public void E01_CharacterGines_OnOpen_Enable_2()
	{
	
	}
	public void E01_CharacterGines_OnOpen_Enable_4()
	{
	
	}
	public void E01_CharacterGines_OnOpen_Eyebags_2()
	{
	
	}
	public void E01_CharacterGines_OnOpen_Eyebags_4()
	{
	
	}
	public void E01_CharacterGines_OnOpen_Hands_2()
	{
	
	}
	public void E01_CharacterGiuseppe()
	{
	
	}
	public void E01_CharacterGiuseppe_OnOpen()
	{
	
	}
	public void E01_CharacterGiuseppe_OnOpen_Enable_2()
	{
	
	}
	public void E01_CharacterGiuseppe_OnOpen_Enable_4()
	{
	
	}
	public void E01_CharacterGiuseppe_OnOpen_Mole_2()
	{
	
	}
	public void E01_CharacterGiuseppe_OnOpen_Hood_2()
	{
	
	}
	public void E01_CharacterToribio()
	{
		
	}
	public void E01_CharacterToribio_OnOpen()
	{
	
	}
	public void E01_CharacterToribio_OnOpen_Enable_2()
	{
		// The cast assumes the incident is registered as an integer incident, and the switch uses
		// the value IncrementValue returns.
		MAUIncidentInteger incident = MAUWorld.Instance.GetIncident("E_Toribio_OnOpen_Times") as MAUIncidentInteger;
		// If the call returns 1, phrase 4 is skipped; if it returns 2, phrase 2 is skipped; any
		// other value picks one of the two at random.
		switch (incident.IncrementValue(1))
		{
		case 1:
			MAUSL.SkipDialogPhrase(4);
			break;
		case 2:
			MAUSL.SkipDialogPhrase(2);
			break;
		default:
			// The integer Random.Range excludes its maximum and yields 1 to 99, so 51 to 99 (49 of
			// 99 values) skip phrase 4 and the other 50 skip phrase 2.
			if(Random.Range(1, 100) > 50)
				MAUSL.SkipDialogPhrase(4);
			else
				MAUSL.SkipDialogPhrase(2);
			break;
		}
	}
	public void E01_CharacterToribio_OnOpen_Enable_4()
	{
	
	}
	public void E01_CharacterJohn()
	{
	
	}
	public void E01_CharacterJohn_OnOpen()
	{
		
	}
	public void E01_CharacterJohn_OnOpen_Enable_2()
	{
		// Phrase 2 is kept while either Windows or Conducts has never been activated; once both
		// have been activated, phrase 4 is kept.
		if(MAUSL.GetActivatedTimes("Windows")==0 || MAUSL.GetActivatedTimes("Conducts")==0)
			MAUSL.KeepPhrase(2);
		else 
			MAUSL.KeepPhrase(4);
	}
	public void E01_CharacterJohn_OnOpen_Enable_4()
	{
	
	}
	public void E01_CharacterUrsus()
	{
	
	}
	public void E01_CharacterUrsus_OnOpen()
	{
	
	}
	public void E01_CharacterUrsus_OnOpen_Enable_2()
	{
	
	}
	public void E01_CharacterUrsus_OnOpen_Enable_4()
	{
	
	}
	public void E01_Lectern()
	{
	
	}
	public void E01_Lectern_OnOpen()
	{
	
	}
	public void E01_Lectern_OnOpen_Enable_2()
	{
	
	}
	public void E01_Lectern_OnOpen_Enable_4()
	{ }
	public void E01_Windows()
	{
	
	}
	public void E01_Windows_OnOpen()
	{
	
	}
	public void E01_Windows_OnOpen_Enable_2()
	{
		// Unlocking is deferred to the end of the current row, and it happens only the first time,
		// because the _Ends method moves the incident out of NotAvailable.
		if(MAUSL.CheckIncidentState("E00_InfoWindowsLibrary", "NotAvailable"))
			MAUSL.ExecuteOnCurrentRowEnds(E01_Windows_OnOpen_Enable_2_Ends);
	}

	/// <summary>
	/// The dialog is paused after the inventory is unlocked, and the listener registered here
	/// resumes it and locks the inventory again.
	/// </summary>
	public void E01_Windows_OnOpen_Enable_2_Ends()
	{
		MAUInventoryManager.Instance.Lock = false;
		MAUSL.SetIncident("E00_InfoWindowsLibrary", "Available", false); 
		MAUDialogManager.Instance.Paused = true;
		MAUMessaging.AddListener(GameEvent.InventoryStatusChange, OnInventoryStatusChange, false);
		MAUSL.SetProgressIncident("EP_GetInfoWindow");
	}
	
	/// <summary>
	/// This is static, so the Windows and Conducts paths share one handler, which removes itself
	/// the first time param[0] reports Hidden.
	/// </summary>
	static bool OnInventoryStatusChange(GameEvent gameEvent, object[] param)
	{
		UIElementState dialogState = (UIElementState)param[0];
		// Any state other than Hidden leaves the dialog paused and the listener in place.
		if (dialogState == UIElementState.Hidden)
		{
			MAUMessaging.RemoveListener(GameEvent.InventoryStatusChange, E01.OnInventoryStatusChange);
			MAUDialogManager.Instance.Paused = false;
			MAUInventoryManager.Instance.Lock = true;
		}
		return false;
	}

	public void E01_Windows_OnOpen_Enable_4()
	{
	
	}
	public void E01_Windows_OnOpen_Enable_6()
	{
	
	}
	public void E01_Windows_OnOpen_Enable_8()
	{
	
	}
	/// <summary>
	/// The choir ambience is faded with 0.5f, and Choir fades the same track with 0f once the
	/// viewport close animation ends.
	/// </summary>
	void PlayChoirSound()
	{
		MAUViewport3D V3D = MAUViewportManager.Instance.CurrentViewport as MAUViewport3D;
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Choirs", 0.5f, 1f);
		MAUMessaging.AddListener(GameEvent.ViewportCloseAnimationEnds, Choir, true);
	}
	bool Choir(GameEvent gameEvent, object[] param)
	{
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Choirs", 0f, 1f);	

		return false;
	}
	public void E01_Conducts()
	{
	
	}
	public void E01_Conducts_OnOpen()
	{
		PlayChoirSound();
	}
	public void E01_Conducts_OnOpen_Enable_2()
	{
		if(MAUSL.CheckIncidentState("E00_InfoGregorian", "NotAvailable"))
			MAUSL.ExecuteOnCurrentRowEnds(E01_Conducts_OnOpen_Enable_2_Ends);
	}

	public void E01_Conducts_OnOpen_Enable_2_Ends()
	{
		MAUInventoryManager.Instance.Lock = false;
		MAUSL.SetIncident("E00_InfoGregorian", "Available", false);
		MAUDialogManager.Instance.Paused = true;
		MAUMessaging.AddListener(GameEvent.InventoryStatusChange, OnInventoryStatusChange, false);
		MAUSL.SetProgressIncident("EP_GetInfoGregorian");
	}
	
	public void E01_Conducts_OnOpen_Enable_4()
	{
	
	}
	public void E01_Conducts_OnOpen_Enable_6()
	{
	
	}
	public void E01_Conducts_OnOpen_Enable_8()
	{ }
	public void E01_Conducts_OnOpen_Enable_10()
	{
	
	}
	public void E01_ExitE02()
	{
	
	}
}
