/*
 * Scripts the E03 scene and its hotspots. E03_OnOpen chooses which exits, doors and the Ursus
 * figure are active from incident states and caches two Ursus visit counters, and the per-hotspot
 * handlers choose which dialog phrases to keep or skip. Several flows run as coroutines that lock
 * input and hide the cursor at the start and unlock them once a video, walk or dialog step is
 * done. The periscope and monastery sequences hook into MAUMessaging events and pause
 * MAUDialogManager, and the monastery dialog advances itself on a 5.5 second timer held in one
 * shared coroutine field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class E03 : MonoBehaviour
{
	public GameObject			ExitE07Hotspot;
	public GameObject			UrsusHotspot;
	
	// ----------------------------------------------------------------------------------------------------
	// Incidents.
	// ----------------------------------------------------------------------------------------------------
	private 	MAUIncidentInteger						incidentE03_UrsusTimes;
	/// <summary>
	/// Visit counters cached in E03_OnOpen. E03_Ursus_OnOpen_Enable_2 increments one of them, so it
	/// depends on that lookup having run and found integer incidents, because the as cast yields
	/// null otherwise.
	/// </summary>
	private 	MAUIncidentInteger						incidentE01_UrsusTimes;
	
	// ----------------------------------------------------------------------------------------------------
	// Debug.
	// ----------------------------------------------------------------------------------------------------
	private 	bool									DEBUG_E03								= false;

	/// <summary>
	/// Handle of the pending row-advance timer, or null when none is running. GoToNextRowAfter
	/// replaces it, the timer clears it when it fires, and OnMonasteryDialogEnds stops and clears
	/// it.
	/// </summary>
	private 	Coroutine								monasteryCoroutine;

	// ----------------------------------------------------------------------------------------------------
	// Constructor.
	// ----------------------------------------------------------------------------------------------------
	
	public E03() { } // Constructor just fills serialized vars with default values.
	
	// ----------------------------------------------------------------------------------------------------
	// E03_OnOpen
	// ----------------------------------------------------------------------------------------------------
	
	public 		void		E03_OnOpen									()
	{
		// Ambience is faded with 0.5f here and with 0.0f in each exit handler; every call passes
		// 1.0f as its last argument.
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Ventisca",0.5f, 1.0f);
		MAUSL.PanSound(MAUSoundType.Ambience, "Ambiente_Ventisca",-1.0f);

		MAUWorld.Instance.Veil.FadeIn(0.3f);

		// The two branches set opposite hotspot states. While the incident is NotGiven, the exits
		// are open and the Ezequiel room and Ursus are hidden; any other state reverses this and
		// starts the Ursus music.
		if(MAUSL.CheckIncidentState("E05_Ezequiel_ManyTypes", "NotGiven"))
		{
			MAUSL.EnableHotspot("ExitE04");
			MAUSL.EnableHotspot("ExitE05");
			MAUSL.DisableHotspot("EzequielRoom");
			MAUSL.DisableHotspot("Ursus");
			MAUSL.DisableGameObject("Ursus_Scriptorium_Principal", false);
		}
		else
		{
			MAUSL.DisableHotspot("ExitE04");
			MAUSL.DisableHotspot("ExitE05");
			MAUSL.EnableHotspot("EzequielRoom");
			MAUSL.EnableHotspot("Ursus");
			MAUSL.EnableGameObject("Ursus_Scriptorium_Principal");

			MAUSL.PlaySound(MAUSoundType.Music, "Ursus", false, 0.0f);
		}

		// Exactly one of ExitE07 and Monastery is enabled, with Monastery only while the incident
		// reads NotDone.
		if(MAUSL.CheckIncidentState("E05_Ezequiel_InfoWinInfoGreg", "NotDone"))
		{
			MAUSL.DisableHotspot("ExitE07");
			MAUSL.EnableHotspot("Monastery");
		}
		else
		{
			MAUSL.EnableHotspot("ExitE07");
			MAUSL.DisableHotspot("Monastery");
		}

		incidentE03_UrsusTimes = MAUWorld.Instance.GetIncident("E03_UrsusTimes") as MAUIncidentInteger;
		incidentE01_UrsusTimes = MAUWorld.Instance.GetIncident("E01_UrsusTimes") as MAUIncidentInteger;

		// DEBUG
		if(DEBUG_E03)
		{
			// When DEBUG_E03 is set, Ursus is forced on after the branch above, overriding a
			// NotGiven result.
			MAUSL.EnableHotspot("Ursus");
			MAUSL.EnableGameObject("Ursus_Scriptorium_Principal");
		}
	}
	
	// ----------------------------------------------------------------------------------------------------
	// E03_OnOpen_OnOpen
	// ----------------------------------------------------------------------------------------------------
	
	public 		void		E03_OnOpen_OnOpen							()
	{
		// Save if not in E02Toribio puzzle.
		if(!MAUSL.CheckIncidentState("E02_ToribioPuzle", "AllIsDone"))
		{
			// No autosave happens in the AllIsDone state, which is the state in which phrase 90
			// later runs its video.
			MAUSavedGamesManager.Instance.AutoSaveSceneChanged();
		}
	}
	
	public 		void		E03_OnOpen_OnOpen_Enable_2					()
	{
		// Input is unlocked before anything else, so the player keeps control; phrase 90, when it
		// is kept, locks input again.
		MAUSL.UnlockInputAndShowCursor();

		if(!MAUSL.CheckIncidentState("E02_ToribioPuzle", "AllIsDone"))
		{
			// Outside the AllIsDone state, both phrase 2 and the video phrase 90 are skipped, and
			// the player is walked in from the door that matches the previous scene; any other
			// previous scene leaves the player in place.
			MAUSL.SkipDialogPhrase(new int[]{2,90});
			
			if(MAUWorld.Instance.PreviousLoadedScene == "E02_Toribio")
			{
				MAUSL.Character_Goto("PLAYER", "DummyEntersFromE02");
			}
			else if(MAUWorld.Instance.PreviousLoadedScene == "E04_Gines")
			{
				MAUSL.Character_Goto("PLAYER", "DummyEntersFromE04");
			}
		}
	}

	public 		void		E03_OnOpen_OnOpen_Enable_90					()
	{
		// Input stays locked for the whole video, and SpyToribioForKeys unlocks it only after the
		// video coroutine ends. Moving the incident off AllIsDone makes the next scene open skip
		// this phrase.
		MAUSL.LockInputAndHideCursor();
		MAUSL.SetIncident("E02_ToribioPuzle", "AllIsDoneAndExitFromE02", false);

		StartCoroutine(SpyToribioForKeys());
	}

	IEnumerator SpyToribioForKeys()
	{
		yield return StartCoroutine(MAUSL.OpenVideoViewport_Coroutine("VE_ToribioBook", false, false, true, true));
		
		MAUSL.UnlockInputAndShowCursor();
		MAUSL.SetProgressIncident("EP_MultipleToribioThiefTypeEInfoPeriscope");
	}
	
	// ----------------------------------------------------------------------------------------------------
	// E03_Ursus
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_Ursus									() {}
	public 		void		E03_Ursus_OnOpen							()
	{
		// stayHide is true in every scene except E01_Library, so one handler serves both the
		// corridor and the library. In E03_Corridor, for example, it passes true for all eight
		// item actions.
		bool stayHide = MAUWorld.Instance.CurrentLoadedScene != "E01_Library";
		MAUSL.HotspotActionEnabled("Compass", "Ursus_OnOpen", stayHide);
		MAUSL.HotspotActionEnabled("Whip", "Ursus_OnOpen", stayHide);
		MAUSL.HotspotActionEnabled("RopeWhip", "Ursus_OnOpen", stayHide);
		MAUSL.HotspotActionEnabled("Rope", "Ursus_OnOpen", stayHide);
		MAUSL.HotspotActionEnabled("KeyScriptorium", "Ursus_OnOpen", stayHide);

		MAUSL.HotspotActionEnabled("Whip", "Ursus_Neck", stayHide);
		MAUSL.HotspotActionEnabled("RopeWhip", "Ursus_Neck", stayHide);
		MAUSL.HotspotActionEnabled("Rope", "Ursus_Neck", stayHide);
	}

	public 		void		E03_Ursus_OnOpen_Enable_2					()
	{
		if(MAUWorld.Instance.CurrentLoadedScene == "E03_Corridor")
		{
			// In the corridor, only the first visit (the counter reaching 1) keeps phrase 2; later
			// visits flush the dialog queue.
			if(incidentE03_UrsusTimes.IncrementValue() == 1)
			{
				MAUSL.KeepPhrase(new int[]{2});
			}
			else
			{
				MAUDialogManager.Instance.FlushQueue();
			}
		}
		else
		{
			// In other scenes the library counter keeps phrase 4 on the first visit and phrase 6
			// on the second, then picks at random from the third visit on.
			switch(incidentE01_UrsusTimes.IncrementValue())
			{
			case 1:
				MAUSL.KeepPhrase(new int[]{4});
				break;
				
			case 2:
				MAUSL.KeepPhrase(new int[]{6});
				break;
				
			default:
				// Integer Random.Range(1,100) returns 1 to 99, so 51 to 99 (49 of 99 draws) keep
				// phrase 4 and 1 to 50 (50 of 99) keep phrase 6.
				if(Random.Range(1,100) > 50)
				{
					MAUSL.KeepPhrase(new int[]{4});
				}
				else
				{
					MAUSL.KeepPhrase(new int[]{6});
				}
				break;
			}
		}
	}
	public 		void		E03_Ursus_OnOpen_Enable_4					() {}
	public 		void		E03_Ursus_OnOpen_Enable_6					() {}
	public 		void		E03_Ursus_OnOpen_Compass_2					() {}
	public 		void		E03_Ursus_OnOpen_WhipRopeWhipRope_2			() {}
	public 		void		E03_Ursus_OnOpen_KeyScriptorium_2			() {}
	
	public 		void		E03_Ursus_Eye								() {}
	public 		void		E03_Ursus_Eye_Enable_2						() {}
	public 		void		E03_Ursus_Eye_Enable_4						() {}
	public 		void		E03_Ursus_Eye_Enable_6						() {}
	public 		void		E03_Ursus_Eye_Enable_8						() {}
	public 		void		E03_Ursus_Eye_Glasses_2						() {}
	
	public 		void		E03_Ursus_Neck								() {}
	public 		void		E03_Ursus_Neck_Enable_2						() {}
	public 		void		E03_Ursus_Neck_Enable_4						() {}
	public 		void		E03_Ursus_Neck_WhipRopeWhipRope_2			() {}

	public 		void		E03_Ursus_Hand								() {}
	public 		void		E03_Ursus_Hand_Enable_2						() {}
	
	// ----------------------------------------------------------------------------------------------------
	// E03_Window
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_Window									() {}

	public 		void		E03_Window_OnOpen							() {}
	public 		void		E03_Window_OnOpen_Enable_2					() {}
	
	public 		void		E03_Window_Window							() {}

	public 		void		E03_Window_Window_ReelCompassSaltChiselGlassesRopeWhipRopeWhipSilverPlaqueMouldTypeEManyTypesKeyScriptorium_2			()
	{
		// Same split as the Ursus handler: 49 of 99 draws keep phrase 2 and 50 of 99 keep phrase
		// 4.
		if(Random.Range(1, 100) > 50)
		{
			MAUSL.KeepPhrase(new int[]{2});
		}
		else
		{
			MAUSL.KeepPhrase(new int[]{4});
		}
	}
	public 		void		E03_Window_Window_ReelCompassSaltChiselGlassesRopeWhipRopeWhipSilverPlaqueMouldTypeEManyTypesKeyScriptorium_4			(){}

	// Window+Periscope.
	public 		void		E03_Window_Window_Periscope_2			()
	{
		// The conditions are tested in order and the first true one wins. Example: with the
		// periscope past TakenNotPlaque, the tear info available and this being the first try,
		// phrases 3 and 4 play and the counter moves to NextTimes, so the next try falls through
		// to the puzzle checks.
		if(MAUSL.CheckIncidentState("E00_Periscope", "TakenNotPlaque"))
		{
			MAUSL.KeepPhrase(new int[]{2});
		}
		else if(MAUSL.CheckIncidentState("E00_InfoThiefTear", "NotAvailable"))
		{
			MAUSL.KeepPhrase(new int[]{3});
		}
		else if(MAUSL.CheckIncidentState("E03_WindowPeriscopeTimes","FirstTime"))
		{
			MAUSL.SetIncident("E03_WindowPeriscopeTimes", "NextTimes");
			MAUSL.KeepPhrase(new int[]{3,4});
		}
		else if(MAUSL.CheckIncidentState("E02_ToribioPuzle", "NotAllIsDone"))
		{
			MAUSL.KeepPhrase(new int[]{3,6});
		}
		else if(MAUSL.CheckIncidentState("E02_ToribioInScreen", "Yes"))
		{
			MAUSL.KeepPhrase(new int[]{3,8});
		}
		else
		{
			MAUSL.KeepPhrase(new int[]{10});
		}
	}
	public 		void		E03_Window_Window_Periscope_3			()
	{
		// The first time, the dialog is paused and TakeInfoSpy resumes it and later grants the
		// info, so this video gets no finish callback. Once the info is Available, the video's
		// finish callback advances the dialog instead.
		if(MAUSL.CheckIncidentState("E00_InfoPeriscopeSpy", "NotAvailable"))
		{
			MAUSL.LockInputAndHideCursor();
			MAUDialogManager.Instance.Paused = true;

			StartCoroutine(TakeInfoSpy());
			
			MAUSL.OverlapVideoInViewport("VE_PeriscopeSpyToribio", true, null);
		}
		else
		{
			MAUSL.OverlapVideoInViewport("VE_PeriscopeSpyToribio", true, OnVideoFinished);
		}
	}

	/// <summary>
	/// Finish callback for repeat periscope views; it closes the item windows and moves the dialog
	/// to its next row.
	/// </summary>
	void OnVideoFinished()
	{
		MAUSL.GodDialogHide();
		MAUSL.CloseAllItemToUseWithWindows();
		MAUSL.GoToNextDialogRow();
	}

	IEnumerator TakeInfoSpy()
	{
		// The dialog resumes 1 s into the video, and the god dialog is hidden 8 s after that, 9 s
		// in all.
		yield return new WaitForSeconds(1.0f);
		
		MAUDialogManager.Instance.Paused = false;

		yield return new WaitForSeconds(8.0f);
		
		// Con estos frames se va de foco el ojo. 
		MAUSL.GodDialogHide();
		
		// Now take info.
		MAUMessaging.AddListener(GameEvent.InventoryClosed, OnTakeInfoSpyEnds);
		// The listener is registered before the incident changes; from then on Periscope_3 takes
		// its callback branch.
		MAUSL.SetIncident("E00_InfoPeriscopeSpy", "Available");
	}

	bool OnTakeInfoSpyEnds(GameEvent gameEvent, object [] param)
	{
		// Ends the first periscope view when the inventory closes: it closes the viewports,
		// advances the row and releases the input lock taken in Periscope_3.
		MAUSL.CloseAllViewports();
		MAUSL.GoToNextDialogRow();
		MAUSL.UnlockInputAndShowCursor();
		MAUSL.SetProgressIncident("EP_MultipleWindowPeriscope");
		
		return false;
	}

	public 		void		E03_Window_Window_Periscope_4			(){}
	
	// Window+PeriscopeSketch.
	public 		void		E03_Window_Window_Periscope_6			()
	{
		// The viewports close only once the current row finishes, not at once.
		MAUSL.ExecuteOnCurrentRowEnds(MAUSL.CloseAllViewports); 
	}
	
	public 		void		E03_Window_Window_Periscope_8			()
	{
		MAUSL.ExecuteOnCurrentRowEnds(MAUSL.CloseAllViewports); 
	}

	public 		void		E03_Window_Window_Periscope_10			(){}
	
	// ----------------------------------------------------------------------------------------------------
	// E03_Statue
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_Statue									() {}
	
	public 		void		E03_Statue_OnOpen							() {}
	public 		void		E03_Statue_OnOpen_Enable_2					()
	{
		// Uses the same counting scheme as the Ursus visits, but with the hotspot's activation
		// count. A count of 1 keeps phrase 2 and a count of 2 keeps phrase 4; later counts choose
		// with the 49/99 versus 50/99 split.
		switch(MAUSL.GetActivatedTimes("Statue_OnOpen"))
		{
		case 1:
			MAUSL.KeepPhrase(new int[]{2});
			break;
			
		case 2:
			MAUSL.KeepPhrase(new int[]{4});
			break;
			
		default:
			if(Random.Range(1,100) > 50)
			{
				MAUSL.KeepPhrase(new int[]{2});
			}
			else
			{
				MAUSL.KeepPhrase(new int[]{4});
			}
			break;
		}
	}
	public 		void		E03_Statue_OnOpen_Enable_4					() {}
	
	public 		void		E03_Statue_Statue							() {}
	
	public 		void		E03_Statue_Statue_MouldTypeEManyTypes_2		() {}
	
	public 		void		E03_Statue_Statue_Glasses_2					() {}
	
	// ----------------------------------------------------------------------------------------------------
	// E03_Candles
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_Candles									() {}
	
	public 		void		E03_Candles_OnOpen							() {}
	
	public 		void		E03_Candles_OnOpen_Enable_2					() {}

	// ----------------------------------------------------------------------------------------------------
	// More actions
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_ExitE02									()
	{
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Ventisca", 0.0f, 1.0f);
	}

	public 		void		E03_ExitE04									()
	{
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Ventisca", 0.0f, 1.0f);
	}

	public 		void		E03_ExitE05									()
	{
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Ventisca", 0.0f, 1.0f);
	}

	public 		void		E03_EzequielRoom							() {}
	public 		void		E03_EzequielRoom_OnOpen						() {}
	public 		void		E03_EzequielRoom_OnOpen_Enable_2			() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Monastery
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_Monastery								() {}
	
	public 		void		E03_Monastery_OnOpen						()
	{
		// Registered before the dialog starts so that each played row arms the 5.5 s auto-advance;
		// OnMonasteryDialogEnds removes the PlayDialogRow listener.
		MAUMessaging.AddListener(GameEvent.PlayDialogRow, GoToNextRowAfterSeconds, false);
		MAUMessaging.AddListener(GameEvent.DialogEnds, OnMonasteryDialogEnds);

		// The dialog stays paused until GoToMonastery has walked the character over and opened the
		// viewport.
		MAUDialogManager.Instance.Paused = true;
		StartCoroutine(GoToMonastery());
	}
	
	IEnumerator GoToMonastery()
	{
		MAUSL.LockInputAndHideCursor();
		// MeshBlock is disabled for the walk and enabled again only in ReturnFromMonastery or
		// ExitE07.
		MAUSL.DisableGameObject("MeshBlock", false);
		
		yield return StartCoroutine(MAUSL.Character_Goto_Coroutine("John_Scriptorium_Prefab", MAUHotspotManager.Instance.GetHotspot("Monastery").PlayerPositionTransform));
		
		MAUSL.OpenViewport("VE_Monastery", false, false, true);
		
		yield return new WaitForSeconds(0.3f);

		MAUDialogManager.Instance.Paused = false;
		MAUDialogManager.Instance.PlayDialog();
		MAUSL.UnlockInputAndShowCursor();
	}

	public 		void		E03_Monastery_OnOpen_Enable_2				() {}
	public 		void		E03_Monastery_OnOpen_Enable_4				()
	{
		// Rows 4, 8 and 10 each end the monastery view: once the row finishes, the viewport closes
		// and the character walks back.
		MAUSL.ExecuteOnCurrentRowEnds(CloseMonasteryVPOnRowEnds);
	}
	public 		void		E03_Monastery_OnOpen_Enable_6				() {}
	public 		void		E03_Monastery_OnOpen_Enable_8				()
	{
		MAUSL.ExecuteOnCurrentRowEnds(CloseMonasteryVPOnRowEnds);
	}
	public 		void		E03_Monastery_OnOpen_Enable_10				()
	{
		MAUSL.ExecuteOnCurrentRowEnds(CloseMonasteryVPOnRowEnds);
	}

	public void CloseMonasteryVPOnRowEnds()
	{
		MAUSL.CloseAllViewports();
		StartCoroutine(ReturnFromMonastery());
	}
		
	IEnumerator ReturnFromMonastery()
	{
		MAUSL.LockInputAndHideCursor();
		
		yield return StartCoroutine(MAUSL.Character_Goto_Coroutine("John_Scriptorium_Prefab", "DummyAfterMonastery"));

		MAUSL.EnableGameObject("MeshBlock");
		MAUSL.UnlockInputAndShowCursor();
	}
	
	/// <summary>
	/// Stopping the timer here keeps a pending 5.5 s advance from firing after the dialog has
	/// ended.
	/// </summary>
	bool OnMonasteryDialogEnds(GameEvent gameEvent, object [] param)
	{
		MAUMessaging.RemoveListener(GameEvent.PlayDialogRow, GoToNextRowAfterSeconds);

		if(monasteryCoroutine != null)
		{
			StopCoroutine(monasteryCoroutine);
			monasteryCoroutine = null;
		}

		return false;
	}
	
	bool GoToNextRowAfterSeconds(GameEvent gameEvent, object [] param)
	{
		// Each played row restarts the 5.5 s countdown, so a timer left over from an earlier row
		// cannot advance a later one.
		GoToNextRowAfter(5.5f);
		return false;
	}
	
	void GoToNextRowAfter(float delay)
	{
		// Cancelling first keeps at most one timer alive.
		if(monasteryCoroutine != null)
		{
			StopCoroutine(monasteryCoroutine);
			monasteryCoroutine = null;
		}

		monasteryCoroutine = StartCoroutine(GoToNextRowAfter_Coroutine(delay));
	}
	
	IEnumerator GoToNextRowAfter_Coroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		// Como no sé por qué a veces no llega el DialogRow_OnEnds, haz esto con cuidado.
		MAUSL.GoToNextDialogRow();
		
		// Cleared after firing, so later stop calls skip a coroutine that has already finished.
		monasteryCoroutine = null;
	}

	// ----------------------------------------------------------------------------------------------------
	// ExitE07
	// ----------------------------------------------------------------------------------------------------
	public 		void		E03_ExitE07									()
	{
		StartCoroutine(ExitE07());
	}

	IEnumerator ExitE07()
	{
		MAUSL.LockInputAndHideCursor();
		MAUSL.DisableGameObject("MeshBlock", false);

		yield return StartCoroutine(MAUSL.Character_Goto_Coroutine("John_Scriptorium_Prefab", MAUHotspotManager.Instance.GetHotspot("ExitE07").PlayerPositionTransform));

		MAUSL.EnableGameObject("MeshBlock");
		
		// The veil fade and the wait both use 0.3, so the scene opens only after the wait has
		// elapsed.
		MAUWorld.Instance.Veil.FadeOut(0.3f, 0.0f);
		yield return new WaitForSeconds(0.3f);

		MAUSL.OpenScene("E07_Painting|0");
		
		MAUSL.FadeSound(MAUSoundType.Ambience, "Ambiente_Ventisca", 0.0f, 1.0f);
	}
}
