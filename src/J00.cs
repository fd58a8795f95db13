using UnityEngine;
using System.Collections;

/// <summary>
/// Handlers here are found by name from the artifact, the trigger (OnOpen, Trigger, G, WLFY), the
/// item combined, and the row number.
/// </summary>
public class J00 : MonoBehaviour 
{

	public void J00_OnOpen()
	{
	//"It's the main body of the story..."
	}
	public void J00_OnOpen_OnOpen()
	{
	//"Main body of the story..."
	}
	


///// ARTIFACTS /////



    public void J00_KeyChurch()
    {
    // Ini
    }
    public void J00_KeyChurch_OnOpen()
    {
    // OnOpen only
    }

    public void J00_KeyChurch_OnOpen_Enable_90()
    {
        // Insert in J08 - Shield QD  
        MAUSL.InsertRowsTextOnly("J08", "Shield", "Key", "Enable");
    }


    public void J00_KeyChurch_OnOpen_BootsCrossbow_2()
    {
    // "... It seems..."
    }

    public void J00_KeyChurch_OnOpen_LeatherStripes_2()
    {
    // "They're meaningless..."
    }


   

    public void J00_Crossbow()
    {
    // Ini
    }
    public void J00_Crossbow_OnOpen()
    {
    // OnOpen only
    }

    public void J00_Crossbow_OnOpen_Enable_2()
    {
    // "Sure, but it's chipped..."
    }

    public void J00_Crossbow_OnOpen_Quiver_2()
    {
    // "If we find a new seal..."
    }

    public void J00_Crossbow_OnOpen_Arrow_2()
    {
		// Only row 2 is kept when the glove incident is NotTaken. In any other state, row 4 is
		// kept.
		if(MAUSL.CheckIncidentState("J00_Glove","NotTaken")) // If the glove has not been taken
		{
			MAUSL.KeepPhrase(2);
		}
		else // The glove has been taken
		{
			MAUSL.KeepPhrase(4);
		}
	}

	public void J00_Crossbow_OnOpen_Arrow_4()
	{
	// Here player can go to hideout CoS table and get his bolts
	}

    public void J00_Crossbow_OnOpen_Handsaw_2()
    {
    // "It's not..."
    }




    public void J00_Crossbow_Trigger()
    {
    // Ini
    }
    public void J00_Crossbow_Trigger_Enable_2()
    {
    // "Circumstances beyond Murilo's control..."
    }





    public void J00_Quiver()
    {
    // Ini
    }
    public void J00_Quiver_OnOpen()
    {
    // OnOpen
    }

    public void J00_Quiver_OnOpen_Enable_2()
    {
    // "It hasn't been used in years..."
    }

    public void J00_Quiver_OnOpen_Arrow_2()
    {
    // "If the man..."
    }

    public void J00_Quiver_OnOpen_KeyChurchRadishRingMarbleLeatherStripesTubeGloveFlaskNoteChurch_2()
    {
    // "Seems like modified equipment..."
    }

    public void J00_Quiver_OnOpen_Handsaw_90()
    {
		// Insert in J08 - ItemReactions - Crossbow - Handsaw From Quiver QD            
        MAUSL.PlayRows("Item", "Crossbow", "OnOpen", "Handsaw");
    }

    public void J00_Quiver_OnOpen_ReelChurch_2()
    {
		// "If this is the Arrow for the tube..."
		if (MAUSL.GetCurrentIncidentState("J00_Arrow") == "NotTaken")
		{
			// Input stays locked through the video and is given back only when the inventory
			// closes, in OnTakeArrowEnds.
			MAUSL.LockInputAndHideCursor();
			MAUSL.KeepPhrase(2);
			StartCoroutine(TakeArrow());
		}
		else
		{
			MAUSL.KeepPhrase(4);
		}
	}

    IEnumerator TakeArrow()
	{
		yield return StartCoroutine(MAUSL.OverlapVideoInViewport_Coroutine("VJ_ArrowReel"));
		MAUSL.GoToNextDialogRow();
		// The listener is registered after the video and the row advance, so the inventory must
		// close after that point for the cleanup to run.
		MAUMessaging.AddListener (GameEvent.InventoryClosed, OnTakeArrowEnds, true); // Wait until the inventory is closed
		// The arrow is marked Taken only after the video, so a second combination played during
		// the video still sees NotTaken.
		MAUSL.SetIncident ("J00_Arrow", "Taken");
	}

	bool OnTakeArrowEnds (GameEvent gameEvent, object [] param)
	{
		MAUSL.UnlockInputAndShowCursor(); // Needs to unlock here because inventory is open
		MAUSL.CloseAllViewports();
		MAUSL.SetProgressIncident ("JP_GetItemArrow");
		// The handler returns false.
		return false;
	}

    public void J00_Quiver_OnOpen_ReelChurch_4()
    {
    // "If this is the Arrow for the tube..."	

	// Player can go to hideout and get Murilo's arrow
    }

    public void J00_Quiver_G()
    {
    // Ini (even Anna)
    }

    public void J00_Quiver_G_Enable_2()
    {
    // Nothing to do
    }





    public void J00_Boots()
    {
    // Ini
    }

    public void J00_Boots_OnOpen()
    {
    // OnOpen only
    }
   
    public void J00_Boots_OnOpen_Enable_2()
    {
		//Nos vale Cortar
		if (MAUSL.CheckIncidentState ("J00_Boots", "OneWhole")) {
			MAUSL.KeepPhrase (2);
		}
		else if (MAUSL.CheckIncidentState ("J00_Boots", "OneCut")) {
			MAUSL.KeepPhrase (4);
		}
		else if (MAUSL.CheckIncidentState ("J00_Boots", "TwoWhole")) {
			MAUSL.KeepPhrase (6);
		} 
		else if (MAUSL.CheckIncidentState ("J00_Boots", "TwoMixed")) {
			MAUSL.KeepPhrase (8);
		} 
		else if (MAUSL.CheckIncidentState ("J00_Boots", "TwoCut")) {
			MAUSL.KeepPhrase (10);
		}
	}




	public void J00_Boots_OnOpen_Enable_4()
	{
	//"Murilo prefers the flexibility..."
	}

	public void J00_Boots_OnOpen_Enable_6()
	{
	//"Murilo prefers the flexibility..."
	}

	public void J00_Boots_OnOpen_Enable_8()
	{
	//"Murilo prefers the flexibility..."
	}

	public void J00_Boots_OnOpen_Enable_10()
	{
	//"Murilo prefers the flexibility..."
	}


	public void J00_Boots_OnOpen_Enable_90()
	{
	// Nothing to do
	}

	public void J00_Boots_OnOpen_Handsaw_2()
	{ // "Cut 1, should we cut..."

		// Only whole boots trigger a cut: OneWhole becomes OneCut, and TwoWhole or TwoMixed
		// becomes TwoCut. Already-cut states only keep their row.
		switch(MAUSL.GetCurrentIncidentState("J00_Boots"))
		{
			case "OneWhole":
				MAUSL.KeepPhrase(2);
				StartCoroutine(CutBootsAndAdjustIncident("OneCut", "VJ_Cut1Boot"));
				break;
			case "OneCut":
				MAUSL.KeepPhrase(4);
				break;
			case "TwoWhole":
				MAUSL.KeepPhrase(6);
				StartCoroutine(CutBootsAndAdjustIncident("TwoCut", "VJ_Cut2Boot"));
				break;
			case "TwoMixed":
				MAUSL.KeepPhrase(8);
				// TwoMixed has one boot still whole, so the single-boot video plays here even
				// though the state ends at TwoCut.
				StartCoroutine(CutBootsAndAdjustIncident("TwoCut", "VJ_Cut1Boot"));
				break;
			case "TwoCut":
				MAUSL.KeepPhrase(10);
				break;
		}
	}

	IEnumerator CutBootsAndAdjustIncident(string newBootsState, string videoName)
	{
		MAUSL.LockInputAndHideCursor();
		yield return StartCoroutine(MAUSL.OverlapVideoInViewport_Coroutine(videoName));
		// Input comes back before the row advances, because nothing waits for an inventory close
		// here.
		MAUSL.UnlockInputAndShowCursor();
		MAUSL.GoToNextDialogRow();
		// The state changes only after the video, so combining again during playback still takes
		// the pre-cut branch.
		MAUSL.SetIncident ("J00_Boots", newBootsState);
		MAUSL.CloseAllViewports();
		// Only reaching TwoCut sets the progress milestone, whichever path led there.
		if(newBootsState == "TwoCut")
			MAUSL.SetProgressIncident ("JP_MultipleCutBothBoots");
	}

	public void J00_Boots_OnOpen_Handsaw_4()
	{ // "We've already cut one..."
	}

	public void J00_Boots_OnOpen_Handsaw_6()
	{ // "No need, we've already cut..."

	// Player can play RoyalBlue Video
	}

	public void J00_Boots_OnOpen_Handsaw_8()
	{ // "It's seems we already solved this..."
	}

	public void J00_Boots_OnOpen_Handsaw_10()
	{ // "It's seems we already solved this..."
	}

	public void J00_Boots_OnOpen_Handsaw_90()
	{ // "It's seems we already solved this..."
	}






	public void J00_Boots_OnOpen_LeatherStripes_2()
	{ // "It's seems we already solved this..."
		switch(MAUSL.GetCurrentIncidentState("J00_Boots"))
		{
			case "OneWhole":
				MAUSL.KeepPhrase(2);
				break;
			case "OneCut":
				MAUSL.KeepPhrase(4);
				break;
			case "TwoWhole":
			// TwoWhole and TwoMixed share row 6, because neither has both boots cut.
			case "TwoMixed":
				MAUSL.KeepPhrase(6);
				break;
			case "TwoCut":
				MAUSL.KeepPhrase(8);
				break;
		}
	}

	public void J00_Boots_OnOpen_LeatherStripes_4()
	{ // "It won't help at all..."
	}

	public void J00_Boots_OnOpen_LeatherStripes_6()
	{ // "It won't help at all..."
	}

	public void J00_Boots_OnOpen_LeatherStripes_8()
	{ // "It won't help at all..."
	}

	public void J00_Boots_OnOpen_LeatherStripes_90()
	{ // "It won't help at all..."
	}


	public void J00_Boots_OnOpen_Glove_2()
	{ // "It's seems we already solved this..."
	}


	public void J00_Boots_OnOpen_Cape_2()
	{ // "It's seems we already solved this..."
	}

	public void J00_Boots_OnOpen_Cape_90()
	{ // "It's seems we already solved this..."
	}





    public void J00_Handsaw()
    {
    // Ini
    }
    public void J00_Handsaw_OnOpen()
    {
    // OnOpen only
    }


    public void J00_Handsaw_OnOpen_Enable_90()
    {
		// Insert in J02 - Handsaw QD    
        MAUSL.InsertRowsTextOnly("J02", "FullBucket", "Handsaw", "Enable");
    }
    public void J00_Handsaw_OnOpen_Crossbow_2()
    {
    // "Is that..."
    }
    public void J00_Handsaw_OnOpen_Cape_90()
    {
		// Insert in J02 - Handsaw QD
        MAUSL.PlayRows("J02", "FullBucket", "Handsaw", "Enable");
    }
        
    public void J00_Handsaw_OnOpen_QuiverArrow_2()
    {
    // "Oh no..."
    }


    
    public void J00_ReelChurch()
    {
    // Ini
    }
    public void J00_ReelChurch_OnOpen()
    {
    // OnOpen only
    }


    public void J00_ReelChurch_OnOpen_Enable_90()
    {
		// Insert in J02 J00_ReelChurch_OnOpen_Enable_90        
        MAUSL.InsertRowsTextOnly("J02", "MirrorShelf", "ReelChurch", "Enable");
    }
    public void J00_ReelChurch_OnOpen_Crossbow_2()
    {
    // "This artifact..."
    }

    public void J00_ReelChurch_OnOpen_Tube_2()
    {
    // "Does the tube work..."
    }

    public void J00_ReelChurch_OnOpen_Ring_2()
    {
    // "From what I saw..."
    }





    public void J00_Arrow()
    {
    // Ini
    }
    public void J00_Arrow_OnOpen()
    {
    // OnOpen
    }

    public void J00_Arrow_OnOpen_Enable_2()
    {
    // "You have to make...
    }

    public void J00_Arrow_OnOpen_Flask_2()
    {
    // "You'll have to have..."
    }

    public void J00_Arrow_OnOpen_Note_2()
    {
    // "Is that the riddle..."
    }

    public void J00_Arrow_OnOpen_InfoDiversion_2()
    {
    // "No, it doesn't..."
    }




    public void J00_Glove()
    {
    // Ini
    }
    public void J00_Glove_OnOpen()
    {
    // OnOpen
    }

    public void J00_Glove_OnOpen_Enable_2()
    {
		if (MAUSL.GetCurrentIncidentState("J03_Caytir").Equals("No"))
		{
        	// When the J03_Caytir incident is No, rows 2 to 4 are skipped and the text of the
        	// matching J02 rows is inserted in their place.
        	MAUSL.SkipDialogPhrase(2, 4);
        	MAUSL.InsertRowsTextOnly("J02", "Glove", "OnOpen", "Enable", 2, 4);
		}
    }

	public void J00_Glove_OnOpen_Enable_4()
	{
	// Nothing to do
	}

	public void J00_Glove_OnOpen_Tube_2()
	{
	// "I don't think it has been..."
	}







    public void J00_Flask()
    {
    // Ini
    }
    public void J00_Flask_OnOpen()
    {
    // Only OnOpen
    }

    public void J00_Flask_OnOpen_Enable_2()
    {
    // "Thanks to Samantha's audio..."
    }

    public void J00_Flask_OnOpen_Radish_2()
    {
    // "We've also learnt the sigil..."
    }





    public void J00_Radish()
    {
    // Ini
    }
    public void J00_Radish_OnOpen()
    {
    // OnOpen only
    }
     
    public void J00_Radish_OnOpen_Enable_2()
    {
		if (MAUSL.CheckIncidentState ("J07_Fergus", "Asleep")) {

			// When Fergus is asleep, rows 2 to 4 are replaced by inserted J02 text. Otherwise the
			// J05_Callum state picks the row to keep.
			MAUSL.SkipDialogPhrase (2, 4);
			MAUSL.InsertRowsTextOnly ("J02", "MirrorShelf", "Radish", "Enable", 2, 4);

		} else {
           // "Fergus used to be sure..."
			// There's nothing to do, but just to allow players to download the mod, since QDs don't support MAUSL.KeepPhrase

			switch (MAUSL.GetCurrentIncidentState ("J05_Callum")) {
				case "Awake":
					// "and by now..."
					MAUSL.KeepPhrase (2);
					break;
				case "Asleep":
					// "But Hacker's..."
					MAUSL.KeepPhrase (4);
					break;
			}
		}

    }
 
	public void J00_Radish_OnOpen_Enable_4()
	{
	// "But Hacker's..."
	}




   
    public void J00_Tube()
    {
    // Ini
    }
    public void J00_Tube_OnOpen()
    {
    // OnOpen only
    }

    public void J00_Tube_OnOpen_Enable_2()
    {
		if (MAUSL.CheckIncidentState ("J00_Tube", "Empty")) {
			MAUSL.KeepPhrase (2);
        } else {
			MAUSL.KeepPhrase (4);
		}
	}

	public void J00_Tube_OnOpen_Enable_4()
	{
	// "But a note..."
	// NOTHING HERE
	}

    public void J00_Tube_OnOpen_NoteChurch_2()
    {
		//"I think this note is the message..."
		if (MAUSL.CheckIncidentState ("J00_NoteChurch", "Blank"))
		{
			// A blank note skips only row 2 and inserts J02 text. Otherwise the combination plays
			// the video and changes both incidents.
			MAUSL.SkipDialogPhrase(2);
			MAUSL.InsertRowsTextOnly("J02", "MirrorShelf", "Tubes", "Note", 2, 4);
		}
		else
		{
			MAUSL.KeepPhrase(2);
			MAUSL.LockInputAndHideCursor ();
			StartCoroutine (CombineTubeWithNote ());
		}
	}

	IEnumerator CombineTubeWithNote ()
	{
		yield return StartCoroutine (MAUSL.OverlapVideoInViewport_Coroutine ("VJ_TubeNote"));
		// The note is marked Lost and the tube WithNote only after the video, so an earlier
		// combination still finds the note in its earlier state.
		MAUSL.SetIncident ("J00_NoteChurch", "Lost");
		MAUSL.SetIncident ("J00_Tube", "WithNote");
		MAUSL.GoToNextDialogRow ();
		MAUSL.UnlockInputAndShowCursor ();
		MAUSL.CloseAllViewports ();
		MAUSL.SetProgressIncident ("JP_MultipleTubeNote");
	}

    public void J00_Tube_OnOpen_RingMarble_2()
    {
    // "There's a hole..."
    }





    public void J00_Cape()
    {
    // Ini
    }
    public void J00_Cape_OnOpen()
    {
    // OnOpen only
    }

    public void J00_Cape_OnOpen_Enable_2()
    {
    // "I don't like to say this..."
    }

    public void J00_Cape_OnOpen_LeatherStripes_2()
    {
    // "Inside the cape there is..."
    }

    public void J00_Cape_OnOpen_InfoEyesFergus_2()
    {
    // "That's what I saw to..."
    }

    public void J00_Cape_OnOpen_Boots_2()
    {
    // "It's seems we already solved this..."
    }



    public void J00_LeatherStripes()
    {
    // Ini
    }
    public void J00_LeatherStripes_OnOpen()
    {
    // OnOpen only
    }

    public void J00_LeatherStripes_OnOpen_Enable_2()
    {
    // "What type of animals..."
    }





    
    public void J00_Ring()
    {
    // Ini
    }
    public void J00_Ring_OnOpen()
    {
    // OnOpen only
    }

    public void J00_Ring_OnOpen_Enable_90()
    {
		// Insert in J00_Ring_OnOpen_Enable_90  
        MAUSL.InsertRowsTextOnly("J02", "Bellows", "Ring", "Enable", 2, 4);
    }
   
    public void J00_Ring_WLFY()
    {
    // Ini
    }
    public void J00_Ring_WLFY_Enable_2()
    {
    }






    public void J00_Marble()
    {
    // Ini
    }
    public void J00_Marble_OnOpen()
    {
    // OnOpen only
    }

    public void J00_Marble_OnOpen_Enable_2()
    {
    // "Ok, tell me...
    }






    public void J00_NoteChurch()
    {
    // Ini
    }
    public void J00_NoteChurch_OnOpen()
    {
    // OnOpen only
    }

    public void J00_NoteChurch_OnOpen_Enable_2()
    {
		// A written note replaces row 2 with a single J02 row taken from the QuillPen combination.
		if (MAUSL.CheckIncidentState ("J00_NoteChurch", "Written"))
		{
			MAUSL.SkipDialogPhrase(2);
			MAUSL.InsertRowsTextOnly("J02", "Shelves", "QuillPen", "NoteChurch&InfoEyesFergus", 2);
		}
    }





    public void J00_InfoUrsusBleeds()
    {
    // Ini
    }
    public void J00_InfoUrsusBleeds_OnOpen()
    {
    // OnOpen
    }

    public void J00_InfoUrsusBleeds_OnOpen_Enable_90()
    {
        // Thief: (EXCERPT FROM URSUS CONVERSATION: ARMADILLITO LEVEL 3.) I can't cut... J08 Jemina Ursus Blood        
        MAUSL.InsertRowsTextOnly("J08", "Ursus", "Blood", "Enable", 2);
    }




    public void J00_InfoWell()
    {
    // Ini
    }
    public void J00_InfoWell_OnOpen()
    {
    // OnOpen only
    }

    public void J00_InfoWell_OnOpen_Enable_2()
    {
    // "Easy, have in mind..."
    }




    public void J00_InfoFreeFergus()
    {
    // Ini
    }
    public void J00_InfoFreeFergus_OnOpen()
    {
    // OnOpen
    }

    public void J00_InfoFreeFergus_OnOpen_Enable_2()
    {
    // "If we succeed, there's..."
    }





    public void J00_InfoEyesFergus()
    {
    // Ini
    }
    public void J00_InfoEyesFergus_OnOpen()
    {
    // OnOpen only
    }

    public void J00_InfoEyesFergus_OnOpen_Enable_90()
    {
        // Dialogue for thief commenting Dominguez's pic with Fergus        
        MAUSL.InsertRowsTextOnly("J07", "Fergus", "Eyes", "Enable");
    }




    public void J00_InfoDiversion()
    {
    // Ini
    }
    public void J00_InfoDiversion_OnOpen()
    {
    // OnOpen
    }

    public void J00_InfoDiversion_OnOpen_Enable_2()
    {
    // "Behind the church..."
    }




}
