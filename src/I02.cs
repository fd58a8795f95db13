/*
 * Runs the park screen I02 through public methods named after scene objects, their events and
 * dialogue row numbers. Opening the screen locks input and fades in; the first entry then walks
 * the player to Hans and opens the Hans conversation, and later entries hand control straight
 * back. Benches 2–4 replay the rows of Bank1 after storing their own number in ilastBank, which
 * the Bank1 row handler reads to count visits per bench. Items given to Hans open conversation
 * levels 4–7 through LoadConv, and the key and exit handlers fade out before opening another
 * scene.
 */
using UnityEngine;

using System.Collections;

public class I02 : MonoBehaviour
{
	/// <summary>
	/// Number of the bench whose search rows are playing. It is 1 by default and is set to 2, 3 or
	/// 4 by those benches just before they replay Bank1's rows.
	/// </summary>
	private int ilastBank;
	public Transform hansTransform;

	//##OnOpen##
	public void I02_OnOpen()
	{
		MAUSL.PlaySound(MAUSoundType.Ambience, "Parque", false, 0f);
		MAUSL.LockInputAndHideCursor();
		// The check keeps an existing state of I03_Screen from being set again each time this
		// screen opens.
		if (!MAUSL.CheckIncidentState("I03_Screen", "Entered"))
		{
			MAUSL.SetIncident("I03_Screen", "Entered", false);
		}
		MAUWorld.Instance.Veil.FadeIn(0.3f);
		// Bench lookups start from Bank1 each time the screen opens.
		this.ilastBank = 1;
	}

	#region I02_OnOpen
	public void I02_OnOpen_OnOpen()
	{
		// The autosave is left out on the first activation and runs from the second one on.
		if (MAUSL.GetActivatedTimes("OnOpen") > 1)
		{
			MAUSavedGamesManager.Instance.AutoSaveSceneChanged();
		}
	}

	#region I02_OnOpen_OnOpen_Enable_2
	public void I02_OnOpen_OnOpen_Enable_2()
	{
		// The Entered state is set inside Intro, so only the first entry plays it and every later
		// entry takes the else branch.
		if (!MAUSL.CheckIncidentState("I02_Screen", "Entered"))
		{
			StartCoroutine(Intro());
		}
		else
		{
			// Only a return from the I03 scene walks the player to the dummy at that side.
			if (MAUWorld.Instance.PreviousLoadedScene == "I03_ConservatoryWate")
			{
				MAUSL.Character_Goto("PLAYER", "DummyEnterFromI03", null);
			}
			// Return visits skip row 2, and input locked in I02_OnOpen is given back here because
			// no conversation will do it.
			MAUSL.SkipDialogPhrase(new int[] { 2 });
			MAUSL.UnlockInputAndShowCursor();
		}
	}

	/// <summary>
	/// Marks the screen as entered first, then fixes the dialog balloon position and peak before
	/// the walk. Each yield waits for its coroutine to finish, so the player reaches hansTransform
	/// before turning to face it. If a dialog is still running, the conversation is deferred to the
	/// DialogEnds event; otherwise it loads at once.
	/// </summary>
	IEnumerator Intro()
	{
		MAUSL.SetIncident("I02_Screen", "Entered", false);
		MAUSL.SetProgressIncident("IP_BeginCentralParkPart");
		MAUDialogManager.Instance.FixedPosition = new Vector2(980f, 50f);
		MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.BottomLeft;
		yield return StartCoroutine(MAUSL.Character_Goto_Coroutine(MAUWorld.Instance.CurrentPlayer, hansTransform));
		yield return StartCoroutine(MAUSL.Character_RotateTowards_Coroutine(MAUWorld.Instance.CurrentPlayer, hansTransform));
		if (MAUDialogManager.Instance.IsWorking)
		{
			// A dialog still on screen would clash with the conversation, so loading waits for its
			// end.
			MAUMessaging.AddListener(GameEvent.DialogEnds, new MAUMessaging.Callback(OnDialogEnds), false);
		}
		else
		{
			Show_Conv();
		}
	}

	/// <summary>
	/// Removes itself before loading, so a later DialogEnds event does not load the conversation a
	/// second time.
	/// </summary>
	bool OnDialogEnds(GameEvent gameEvent, params object[] param)
	{
		MAUMessaging.RemoveListener(GameEvent.DialogEnds, new MAUMessaging.Callback(OnDialogEnds));
		Show_Conv();
		return false;
	}

	/// <summary>
	/// Frees the cursor and the UI buttons before loading the conversation. The rest of the input
	/// lock from I02_OnOpen is lifted by the conversation's first row.
	/// </summary>
	void Show_Conv()
	{
		MAUWorld.Instance.UIController.Cursor.Lock(false);
		MAUWorld.Instance.UIController.UIButtonsLocked = false;
		MAUSL.Conv_Load("Conv_I02_Hans");
	}
	#endregion
	public void I02_OnOpen_OnOpen_Enable_4()
	{
	}
	public void I02_OnOpen_OnOpen_Enable_6()
	{
	}
	public void I02_OnOpen_OnOpen_Enable_90()
	{
	}
	#endregion
	#region I02_Hans
	public void I02_Hans()
	{
	}

	//##OnOpen##
	public void I02_Hans_OnOpen()
	{
	}

	#region I02_Hans_OnOpen
	public void I02_Hans_OnOpen_Enable_2()
	{
	}
	public void I02_Hans_OnOpen_Enable_4()
	{
	}
	public void I02_Hans_OnOpen_Enable_6()
	{
	}
	public void I02_Hans_OnOpen_Enable_90()
	{
	}

	//##PortraitJohn##90 -> I02_Hans_Lv4
	public void I02_Hans_OnOpen_PortraitJohn_90()
	{
		StartCoroutine(LoadConv(4));
	}

	//##PicBook##90 -> I02_Hans_Lv5
	public void I02_Hans_OnOpen_PicBook_90()
	{
		StartCoroutine(LoadConv(5));
	}

	//##Remote##90 -> I02_Hans_Lv6
	public void I02_Hans_OnOpen_Remote_90()
	{
		StartCoroutine(LoadConv(6));
	}

	//##USBCable##90 -> I02_Hans_Lv7
	public void I02_Hans_OnOpen_USBCable_90()
	{
		StartCoroutine(LoadConv(7));
	}
	#endregion

	/// <summary>
	/// Shared by the four item handlers above. It locks input, waits 1.5 s, and closes the item-use
	/// windows. The level is set before Conv_Load so the conversation opens at that level and not
	/// its default. The matching Lv*_Enable_2 row in I02_Hans unlocks input again.
	/// </summary>
	IEnumerator LoadConv(int iNextConvLv)
	{
		MAUSL.LockInputAndHideCursor();
		yield return new WaitForSeconds(1.5f);
		MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
		MAUSL.Conv_SetNextLevel(iNextConvLv);
		MAUSL.Conv_Load("Conv_I02_Hans");
	}

	public void I02_Hans_SafeBox()
	{
	}

	//##Enable##
	public void I02_Hans_SafeBox_Enable_2()
	{
		// The first three activations play phrases 2, 4 and then 6, and activation 3 plays 8
		// instead of 6 once the option counted by Conv_Option_GetChosenTimes("I02_Hans", 2, 4) has
		// been chosen.
		if (MAUSL.GetActivatedTimes("Hans_SafeBox") == 1)
		{
			MAUSL.KeepPhrase(new int[] { 2 });
		}
		else if (MAUSL.GetActivatedTimes("Hans_SafeBox") == 2)
		{
			MAUSL.KeepPhrase(new int[] { 4 });
		}
		else if (MAUSL.GetActivatedTimes("Hans_SafeBox") == 3)
		{
			if (MAUSL.Conv_Option_GetChosenTimes("I02_Hans", 2, 4) > 0)
			{
				MAUSL.KeepPhrase(new int[] { 8 });
			}
			else
			{
				MAUSL.KeepPhrase(new int[] { 6 });
			}
		}
		else
		{
			if (MAUSL.Conv_Option_GetChosenTimes("I02_Hans", 2, 4) > 0)
			{
				// Random.Range with ints excludes the upper bound, so iRnd is 1, 2 or 3. A roll of
				// 3 maps to 8 instead of 6, so the choices are 2, 4 or 8.
				int iRnd = Random.Range(1, 4);
				if (iRnd == 3)
				{
					MAUSL.KeepPhrase(new int[] { 8 });
				}
				else
				{
					MAUSL.KeepPhrase(new int[] { iRnd * 2 });
				}
			}
			else
			{
				// Without that option the pick is 2, 4 or 6.
				MAUSL.KeepPhrase(new int[] { 2 * Random.Range(1, 4) });
			}
		}
	}

	public void I02_Hans_SafeBox_Enable_4()
	{
	}
	public void I02_Hans_SafeBox_Enable_6()
	{
	}
	public void I02_Hans_SafeBox_Enable_90()
	{
	}

	//##Item1##
	public void I02_Hans_SafeBox_Item1_2()
	{
	}
	public void I02_Hans_SafeBox_Item1_4()
	{
	}
	public void I02_Hans_SafeBox_Item1_6()
	{
	}
	public void I02_Hans_SafeBox_Item1_90()
	{
	}

	//##Item2##
	public void I02_Hans_SafeBox_Item2_2()
	{
	}
	public void I02_Hans_SafeBox_Item2_4()
	{
	}
	public void I02_Hans_SafeBox_Item2_6()
	{
	}
	public void I02_Hans_SafeBox_Item2_90()
	{
	}

	//##Item3##
	public void I02_Hans_SafeBox_Item3_2()
	{
	}
	public void I02_Hans_SafeBox_Item3_4()
	{
	}
	public void I02_Hans_SafeBox_Item3_6()
	{
	}

	//##KeySafe##90
	public void I02_Hans_SafeBox_KeySafe_90()
	{
		StartCoroutine(GoToBlockJ());
	}

	/// <summary>
	/// Hides the inventory and waits 1 s, then starts a 2 s fade-out and waits the same 2 s. The
	/// new scene therefore opens only after the screen is dark.
	/// </summary>
	IEnumerator GoToBlockJ()
	{
		MAUSL.LockInputAndHideCursor();
		MAUInventoryManager.Instance.Show(false, 0f, -1);
		yield return new WaitForSeconds(1f);
		
		MAUWorld.Instance.Veil.FadeOut(2f, 0f);
		MAUSL.CloseAllViewports();

		yield return new WaitForSeconds(2f);

		MAUSL.OpenScene("J06_CaytirsRoom|0", true);
	}


	public void I02_Hans_Face()
	{
	}

	//##Enable##
	public void I02_Hans_Face_Enable_2()
	{
		if (MAUSL.GetActivatedTimes("Hans_Face") == 1)
		{
			MAUSL.KeepPhrase(new int[] { 2 });
		}
		else if (MAUSL.GetActivatedTimes("Hans_Face") == 2)
		{
			MAUSL.KeepPhrase(new int[] { 4 });
		}
		else
		{
			// Random.Range(1, 3) yields 1 or 2, so from the third activation on phrase 2 or 4 is
			// picked at random.
			MAUSL.KeepPhrase(new int[] { 2 * Random.Range(1, 3) });
		}
	}
	public void I02_Hans_Face_Enable_4()
	{
	}
	public void I02_Hans_Face_Enable_6()
	{
	}
	public void I02_Hans_Face_Enable_90()
	{
	}
	
	//##Item1##
	public void I02_Hans_Face_Item1_2()
	{
	}
	public void I02_Hans_Face_Item1_4()
	{
	}
	public void I02_Hans_Face_Item1_6()
	{
	}
	public void I02_Hans_Face_Item1_90()
	{
	}

	//##Item2##
	public void I02_Hans_Face_Item2_2()
	{
	}
	public void I02_Hans_Face_Item2_4()
	{
	}
	public void I02_Hans_Face_Item2_6()
	{
	}
	public void I02_Hans_Face_Item2_90()
	{
	}

	//##Item3##
	public void I02_Hans_Face_Item3_2()
	{
	}
	public void I02_Hans_Face_Item3_4()
	{
	}
	public void I02_Hans_Face_Item3_6()
	{
	}
	public void I02_Hans_Face_Item3_90()
	{
	}
	
	public void I02_Hans_Book()
	{
	}

	//##Enable##
	public void I02_Hans_Book_Enable_2()
	{
		// The first activation keeps its rows as set. Every later one keeps only phrase 4.
		if (MAUSL.GetActivatedTimes("Hans_Book") > 1)
		{
			MAUSL.KeepPhrase(new int[] { 4 });
		}
	}
	public void I02_Hans_Book_Enable_4()
	{
	}
	public void I02_Hans_Book_Enable_6()
	{
	}
	public void I02_Hans_Book_Enable_90()
	{
	}

	//##Item1##
	public void I02_Hans_Book_Item1_2()
	{
	}
	public void I02_Hans_Book_Item1_4()
	{
	}
	public void I02_Hans_Book_Item1_6()
	{
	}
	public void I02_Hans_Book_Item1_90()
	{
	}

	//##Item2##
	public void I02_Hans_Book_Item2_2()
	{
	}
	public void I02_Hans_Book_Item2_4()
	{
	}
	public void I02_Hans_Book_Item2_6()
	{
	}
	public void I02_Hans_Book_Item2_90()
	{
	}

	//##Item3##
	public void I02_Hans_Book_Item3_2()
	{
	}
	public void I02_Hans_Book_Item3_4()
	{
	}
	public void I02_Hans_Book_Item3_6()
	{
	}
	public void I02_Hans_Book_Item3_90()
	{
	}

	public void I02_Hans_Sub4()
	{
	}

	//##Enable##
	public void I02_Hans_Sub4_Enable_2()
	{
	}
	public void I02_Hans_Sub4_Enable_4()
	{
	}
	public void I02_Hans_Sub4_Enable_6()
	{
	}
	public void I02_Hans_Sub4_Enable_90()
	{
	}

	//##Item1##
	public void I02_Hans_Sub4_Item1_2()
	{
	}
	public void I02_Hans_Sub4_Item1_4()
	{
	}
	public void I02_Hans_Sub4_Item1_6()
	{
	}
	public void I02_Hans_Sub4_Item1_90()
	{
	}

	//##Item2##
	public void I02_Hans_Sub4_Item2_2()
	{
	}
	public void I02_Hans_Sub4_Item2_4()
	{
	}
	public void I02_Hans_Sub4_Item2_6()
	{
	}
	public void I02_Hans_Sub4_Item2_90()
	{
	}

	//##Item3##
	public void I02_Hans_Sub4_Item3_2()
	{
	}
	public void I02_Hans_Sub4_Item3_4()
	{
	}
	public void I02_Hans_Sub4_Item3_6()
	{
	}
	public void I02_Hans_Sub4_Item3_90()
	{
	}
	#endregion
	public void I02_UglyDuckling()
	{
	}

	//##OnOpen##
	public void I02_UglyDuckling_OnOpen()
	{
	}

	#region I02_UglyDuckling_OnOpen
	public void I02_UglyDuckling_OnOpen_Enable_2()
	{
		// The first opening keeps phrase 2 plus 6 or 4, chosen by the G01 incident. Later openings
		// keep phrase 2 alone.
		if (MAUSL.GetActivatedTimes("UglyDuckling_OnOpen") == 1)
		{
			if (MAUSL.CheckIncidentState("G01_LovestoryJohnFaithful", "Unfaithful"))
			{
				MAUSL.KeepPhrase(new int[] { 2, 6 });
			}
			else
			{
				MAUSL.KeepPhrase(new int[] { 2, 4 });
			}
		}
		else
		{
			MAUSL.KeepPhrase(new int[] { 2 });
		}
	}
	public void I02_UglyDuckling_OnOpen_Enable_4()
	{
	}
	public void I02_UglyDuckling_OnOpen_Enable_6()
	{
	}
	public void I02_UglyDuckling_OnOpen_Enable_90()
	{
	}

	//##Item1##
	public void I02_UglyDuckling_OnOpen_Item1_2()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item1_4()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item1_6()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item1_90()
	{
	}

	//##Item2##
	public void I02_UglyDuckling_OnOpen_Item2_2()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item2_4()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item2_6()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item2_90()
	{
	}

	//##Item3##
	public void I02_UglyDuckling_OnOpen_Item3_2()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item3_4()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item3_6()
	{
	}
	public void I02_UglyDuckling_OnOpen_Item3_90()
	{
	}
	#endregion
	public void I02_Bank1()
	{
	}

	//##OnOpen##
	public void I02_Bank1_OnOpen()
	{
	}

	#region I02_Bank1_OnOpen
	public void I02_Bank1_OnOpen_Enable_2()
	{
		// The visit count is read under the name of the bench being searched ("Bank" + ilastBank),
		// so a first visit to bench 3 checks "Bank3_OnOpen" even though this shared script belongs
		// to Bank1. The index goes back to 1 after reading it, so the next lookup starts from Bank1
		// unless another bench sets it again first.
		int iActivatedTimes = MAUSL.GetActivatedTimes("Bank" + this.ilastBank + "_OnOpen");
		this.ilastBank = 1;
		if (iActivatedTimes == 1)
		{
			// Finds the current state "0" to "3" of I02_LookAnyBank. State 0 skips all four
			// phrases, and state i keeps phrase 2*i. The state is then advanced by one. For
			// example, state "2" keeps phrase 4 and sets "3", and state "3" keeps 6 and sets "4".
			// No iteration matches "4", so after that first visits neither keep nor skip anything
			// here.
			for (int i = 0; i < 4; i++)
			{
				if (MAUSL.CheckIncidentState("I02_LookAnyBank", string.Empty + i))
				{
					if (i != 0)
					{
						MAUSL.KeepPhrase(new int[] { 2 * i });
					}
					else
					{
						MAUSL.SkipDialogPhrase(new int[] { 2, 4, 6, 8 });
					}
					MAUSL.SetIncident("I02_LookAnyBank", string.Empty + (i + 1), false);
					break;
				}
			}
		}
		else
		{
			// Any bench searched before keeps only phrase 8.
			MAUSL.KeepPhrase(new int[] { 8 });
		}
	}

	//##Remote##
	public void I02_Bank1_Remote()
	{
	}

	//##Enable##
	public void I02_Bank1_Remote_Enable_90()
	{
		// Input stays locked while the item is shown. The InventoryClosed listener is added before
		// GetItem so that closing the inventory unlocks it.
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent, true);
		MAUSL.GetItem("Bank1_Remote");
		MAUSL.SetProgressIncident("IP_GetItemRemote");
	}
	#endregion
	public void I02_Bank2()
	{
	}
	
	//##OnOpen##
	public void I02_Bank2_OnOpen()
	{
	}

	#region I02_Bank2_OnOpen
	public void I02_Bank2_OnOpen_Enable_90()
	{
		// Set before PlayRows so Bank1's Enable_2 row counts visits to Bank2 rather than Bank1.
		this.ilastBank = 2;
		MAUSL.PlayRows(
			"I02",
			"Bank1",
			"OnOpen",
			"Enable",
			new int[]
			{
				2,
				4,
				6,
				8,
				10
			}
		);
	}
	#endregion

	//##USBCharger##
	public void I02_Bank2_USBCharger()
	{
	}

	#region I02_Bank2_USBCharger
	//##Enable##
	public void I02_Bank2_USBCharger_Enable_90()
	{
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent, true);
		MAUSL.GetItem("Bank2_USBCharger");
		MAUSL.SetProgressIncident("IP_GetItemUSBCable");
	}
	#endregion
	public void I02_Bank3()
	{
	}

	//##OnOpen##
	public void I02_Bank3_OnOpen()
	{
	}

	#region I02_Bank3_OnOpen
	public void I02_Bank3_OnOpen_Enable_90()
	{
		// Same pattern as Bank2, so the visit count read is Bank3's.
		this.ilastBank = 3;
		MAUSL.PlayRows(
			"I02",
			"Bank1",
			"OnOpen",
			"Enable",
			new int[]
			{
				2,
				4,
				6,
				8,
				10
			}
		);
	}

	#endregion

	//##PortraitJohn##
	public void I02_Bank3_PortraitJohn()
	{
	}

	#region I02_Bank3_PortraitJohn
	//##Enable##
	public void I02_Bank3_PortraitJohn_Enable_90()
	{
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent, true);
		// Unlike the remote and the charger, this pickup sets no progress incident.
		MAUSL.GetItem("Bank3_PortraitJohn");
	}
	#endregion

	public void I02_Bank4()
	{
	}

	//##OnOpen##
	public void I02_Bank4_OnOpen()
	{
	}

	#region I02_Bank4_OnOpen
	public void I02_Bank4_OnOpen_Enable_90()
	{
		// Same pattern as Bank2, so the visit count read is Bank4's.
		this.ilastBank = 4;
		MAUSL.PlayRows(
			"I02",
			"Bank1",
			"OnOpen",
			"Enable",
			new int[]
			{
				2,
				4,
				6,
				8,
				10
			}
		);
	}

	#endregion

	//##PicBook##
	public void I02_Bank4_PicBook()
	{
	}

	#region I02_Bank4_PicBook
	//##Enable##
	public void I02_Bank4_PicBook_Enable_90()
	{
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent, true);
		MAUSL.GetItem("Bank4_PicBook");
	}
	#endregion

	#region ExitI03
	public void I02_ExitI03()
	{
		StartCoroutine(ExitI03());
	}

	/// <summary>
	/// The walk toward the exit dummy runs while the veil fades for 0.3 s. The wait matches the
	/// fade, so the I03 scene opens once the screen is dark.
	/// </summary>
	IEnumerator ExitI03()
	{
		MAUSL.LockInputAndHideCursor();
		MAUSL.Character_Goto("PLAYER", "DummyWalkingToI03", null);
		MAUWorld.Instance.Veil.FadeOut(0.3f, 0.0f);
		yield return new WaitForSeconds(0.3f);
		MAUSL.OpenScene("I03_ConservatoryWate|1", false);
	}
	#endregion
	public void I02_ConvScarpetta()
	{
	}
}
