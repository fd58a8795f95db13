using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handlers here are found by name from the conversation id, level, choice and row, so renaming a
/// method detaches it from its dialogue line.
/// </summary>
public class I06_Reception : MonoBehaviour
{
	public void Conv_I06_Reception()
	{
		// Nothing to do
	}



// ########### CONVERSATION LEVELS ###########



	public void Conv_I06_Reception_OnOpen()
	{
		// Opening the conversation gives input back to the player; the incident is set so that the
		// JustExit state is current while this conversation is open.
		MAUSL.UnlockInputAndShowCursor();
		MAUSL.SetIncident("I06_ConvReception", "JustExit", false);
	}


	public void Conv_I06_Reception_Lv1() // New level
	{
		// The flag is cleared only when it is set, so choices in Ch2, Ch3 and Ch4 that raised it
		// lose it when the player comes back to level 1.
		if(MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation)
		{
			MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = false; // From now on, show secondary viewport whenever a conversation starts
		}
	}


	public void Conv_I06_Reception_Lv1_Ch1_1()
	{
		// 1.1 Nothing to do
	}

	public void Conv_I06_Reception_Lv1_Ch1_2()
	{
		MAUSL.Conv_SetNextLevel(2);
	}



	public void Conv_I06_Reception_Lv1_Ch2_1() // Offer my services...
	{
		// Nothing to do here
	}

	public void Conv_I06_Reception_Lv1_Ch2_2()
	{
		// This keeps the secondary character's viewport closed for the rest of this exchange,
		// until level 1 opens again and clears it.
		MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = true; // Here, I don't want to show the secondary character's viewports
			
		// The chosen count includes the current pick, so a value of 1 means the first time.
		// Repeats skip rows 4 and 6, and the first time skips row 8.
		if(MAUSL.Conv_Option_GetChosenTimes("I06_Reception", 1, 2) > 1) // If this is not the first time, you have already heard the offerings, so just say no
		{
			MAUSL.SkipDialogPhrase(new int[2] {4,6}); // Skip explanation
		}
		else
		{
			MAUSL.SkipDialogPhrase(new int[1] {8}); // Skip the denial
		}
	}

	public void Conv_I06_Reception_Lv1_Ch2_4()
	{
	// "Not those services, materials."
	}

	public void Conv_I06_Reception_Lv1_Ch2_6()
	{
	// "If I can't get my hands on..."
	}

	public void Conv_I06_Reception_Lv1_Ch2_8()
	{
	// "Then this will not be possible."
	}



	public void Conv_I06_Reception_Lv1_Ch3_1() // Local history...
	{
		// Nothing here
	}

	public void Conv_I06_Reception_Lv1_Ch3_2()
	{
		MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = true;
					
		// On a repeat only rows 4 and 6 are skipped, so the reply goes straight to the shorter
		// one. On the first time nothing is skipped.
		if(MAUSL.Conv_Option_GetChosenTimes("I06_Reception", 1, 3) > 1) // If this is not the first time, so he denies with: "I told you"
		{
			MAUSL.SkipDialogPhrase(new int[2] {4, 6}); // Skip denial #1
			// This queues Ch2 row 8 of level 1 so that it plays after this choice's rows.
			MAUSL.PlayRows("Conv", "I06_Reception", "Lv1", "Ch2", new int[1] {8}); // In case player has already used offering "You seem to know" before this, remove it
		}
	}

	public void Conv_I06_Reception_Lv1_Ch3_4()
	{
		// Denial #1
	}

	public void Conv_I06_Reception_Lv1_Ch3_6()
	{
		// Denial #2
	}



	public void Conv_I06_Reception_Lv1_Ch4_1() // You seem...
	{
		// Nothing here
	}

	public void Conv_I06_Reception_Lv1_Ch4_2()
	{

		MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = true;
					
		// Once the pendrive has been used with the USB port, rows 4 and 6 are skipped and row 10
		// stays, so the receptionist agrees. Otherwise row 10 is always skipped.
		if(MAUSL.Item_GetUsedTimesWith("Pendrive", "TVSet_USBSPort", false) > 0) 	// Already used pendrive. Player can only had this option (1.3) if he has heard about pendrive (so used the usbport without results) and
		{																	// the offerings... so, player said no once already (so he shouldn't ask for pendrive again, dialgoue is restricted to this)
			MAUSL.SkipDialogPhrase(new int[2] {4, 6}); 						// Skip denial (128)
		}
		else
		{																	// Haven't used pendrives yet
			if(MAUSL.Conv_Option_GetChosenTimes("I06_Reception", 1, 4) > 1) // If this is not the first time, so he denies with: "I told you". This time this dialogue appends after the usually PB
			{
				// On a repeat with no pendrive used, Ch2 row 8 is queued and rows 4 and 6 are
				// skipped, so the queued line replaces the usual denial.
				MAUSL.PlayRows("Conv", "I06_Reception", "Lv1", "Ch2", new int[1] {8}); // In case player has already used offering "You seem to know" before this, remove it
				MAUSL.SkipDialogPhrase(new int[2] {4, 6}); // Skip denial #1
			}
			MAUSL.SkipDialogPhrase(new int[1] {10}); // Yes
		}
	}

	public void Conv_I06_Reception_Lv1_Ch4_4()
	{
		// Denial happens -> Dialogue 128 (stops conv)
	}

	public void Conv_I06_Reception_Lv1_Ch4_6()
	{
		// Denial happens -> Dialogue 128 (stops conv)
	}

	public void Conv_I06_Reception_Lv1_Ch4_10()
	{
		// Sure happens -> Dialogue 130
	}


	private void SamanthaReturnsToIdle() // EndsCalls
	{
		// This resets the same gesture parameter that rows Ch1_8, Ch2_6 and Ch3_4 set to true.
		MAUSL.SetAnimParameter("SamanthaP", "InGestos", "B", "false");
	}





	public void Conv_I06_Reception_Lv2()
	{
		// I need a pendrive, do you have one?
		if(MAUSL.GetActivatedTimes("JapaneseCard_Item") == 0 || (MAUSL.Conv_Option_GetChosenTimes("I06_Reception", 2, 3) > 0)) // Didn't get the card, or already talked about it
		{
			MAUSL.Conv_RemoveOption("3"); // Spoke of the card
		}

		// We don't use USBPort at the reception anymore, because either option is not possible
		if(MAUSL.Item_GetUsedTimesWith("Pendrive", "TVSet_USBSPort", false) > 0) // Already used pendrive. Player can only had this option (1.3) if he has heard about pendrive (so used the usbport without results) and the offerings... so, player said no once already (so he shouldn't ask for pendrive again, dialgoue is restricted to this)
		{																	
			MAUSL.Conv_RemoveOption("1"); // Already used the pendrive
		}
	}

	
	public void Conv_I06_Reception_Lv2_Enable_2() // Didn't ask about this pendrive before, so queue its playback.
	{
		// 5.I I've been away...
		if(MAUSL.Conv_Level_GetChosenTimes("I06_Reception", 2) == 0)
		{
			MAUSL.PlayRows("Conv", "I05_Reception", "Lv2", "Enable", new int[2] {2, 3});
		}
	}




	public void Conv_I06_Reception_Lv2_Ch1_1()
	{
		// 5.1 Yes, in fact here I have...
	}

	public void Conv_I06_Reception_Lv2_Ch1_2()
	{
		// A count of exactly 1 means the first pick, which skips rows 10 and 12. Later picks skip
		// rows 4, 6 and 8 and play the shorter exchange.
		if(MAUSL.Conv_Option_GetChosenTimes("I06_Reception", 2, 1) == 1)
		{
			MAUSL.SkipDialogPhrase(new int[2] {10, 12});
		}
		else
		{
			// "No, I don't...
			MAUSL.SkipDialogPhrase(new int[3] {4, 6, 8});
		}
	}

	public void Conv_I06_Reception_Lv2_Ch1_4()
	{
		// "No, I don't..."
	}

	public void Conv_I06_Reception_Lv2_Ch1_6()
	{
		// "Then you're going to..
	}

	public void Conv_I06_Reception_Lv2_Ch1_8()
	{
		// "Shari:( ANIM) I suppose it's..."
		MAUSL.SetAnimParameter("SamanthaP", "InGestos", "B", "true");
		MAUSL.ExecuteOnCurrentRowEnds(SamanthaReturnsToIdle);
	}

	public void Conv_I06_Reception_Lv2_Ch1_10()
	{
		// "Where did you leave it?"
	}

	public void Conv_I06_Reception_Lv2_Ch1_12()
	{
		// "At the duckboard..."
		MAUSL.ExecuteOnCurrentRowEnds(SamanthaReturnsToIdle);
	}




	public void Conv_I06_Reception_Lv2_Ch2_1()
	{
		// 5.2 No, not even the card...
	}

	public void Conv_I06_Reception_Lv2_Ch2_2()
	{
		// "In fact...
		if(MAUSL.Item_GetUsedTimesWith("Pendrive", "TVSet_USBSPort", false) > 0) 	// Already used pendrive. Player can only had this option (1.3) if he has heard about pendrive (so used the usbport without results) and
		{																	// the offerings... so, player said no once already (so he shouldn't ask for pendrive again, dialgoue is restricted to this)
			MAUSL.SkipDialogPhrase(new int[2] {4, 10}); 						// Skip denial (128)
		}
		else // Haven't used the pendrive
		{
			MAUSL.SkipDialogPhrase(new int[2] {6, 12});
		}
	}

	public void Conv_I06_Reception_Lv2_Ch2_4()
	{
		// Pendrive stuff
	}

	public void Conv_I06_Reception_Lv2_Ch2_6()
	{
		// "Shari: I could have told...
		MAUSL.SetAnimParameter("SamanthaP", "InGestos", "B", "true");
	}

	public void Conv_I06_Reception_Lv2_Ch2_8()
	{
		// "But someone reported..."
	}

	public void Conv_I06_Reception_Lv2_Ch2_10()
	{
		// "Really?
	}

	public void Conv_I06_Reception_Lv2_Ch2_12()
	{
		// "Oh, yes..."
		MAUSL.ExecuteOnCurrentRowEnds(SamanthaReturnsToIdle);
	}




	public void Conv_I06_Reception_Lv2_Ch3_1()
	{
		// 5.3 Tell me about the burrito....
	}

	public void Conv_I06_Reception_Lv2_Ch3_2()
	{
		// "I told you...
	}

	public void Conv_I06_Reception_Lv2_Ch3_4()
	{
		// "Shari: Again...
		MAUSL.SetAnimParameter("SamanthaP", "InGestos", "B", "true");
	}

	public void Conv_I06_Reception_Lv2_Ch3_6()
	{
		// "Is not that simple...
	}

	public void Conv_I06_Reception_Lv2_Ch3_8()
	{
		// "And if it is...
	}

	public void Conv_I06_Reception_Lv2_Ch3_10()
	{
		// "Or Marian...
	}

	public void Conv_I06_Reception_Lv2_Ch3_12()
	{
		// "Exactly. Moreover..."
	}

	public void Conv_I06_Reception_Lv2_Ch3_14()
	{
		// "Shali: In any case...
		MAUSL.ExecuteOnCurrentRowEnds(SamanthaReturnsToIdle);
		// This sets the incident state to record that the burrito has been asked about.
		MAUSL.SetIncident("I06_Burrito", "AskedFor", false);
	}
}
