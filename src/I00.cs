/*
 * Handlers for inventory items and hotspots, one public method per item, open event, dialog row or
 * item-with-item use, most with empty bodies. The ones with code read incident states, use counts,
 * activation counts and earlier conversation choices to decide which dialog phrase to keep or
 * skip, or to move an item to a new incident state. Several act only after something finishes,
 * through ExecuteOnCurrentRowEnds, message listeners or video callbacks, and keep input locked
 * until then. The Amanda card path walks the player to a bed and relies on an I05 component on the
 * same GameObject.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class I00 : MonoBehaviour
{    
    static MAUMessaging.Callback s_ClothInsertedEndsCallback;

    static MAUMessaging.Callback s_AmandaCardSmartphoneEndsCallback;

    #region Scene
    public void I00_OnOpen()
    {

    }

    public void I00_OnOpen_OnOpen()
    {

    }
    #endregion

    #region TokenI
    public void I00_TokenI()
    {

    }

    public void I00_TokenI_OnOpen() 
    {

    }

    public void I00_TokenI_Y()
    {
    }

    public void I00_TokenI_Y_Enable_2()
    {
    }

    public void I00_TokenI_NYC()
    {
    }

    public void I00_TokenI_NYC_Enable_2()
    {
        // play Intro
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("I05_NYhotel"))
        {
            // The active scene name picks the phrase: I05_NYhotel keeps 2, I06_NYhotel_Sunset
            // keeps 4 and any other scene keeps 6.
            MAUSL.KeepPhrase(2);
        }
        // Sunset
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("I06_NYhotel_Sunset"))
        {
            MAUSL.KeepPhrase(4);
        }
        // end
        else
        {
            MAUSL.KeepPhrase(6);
        }
    }

    public void I00_TokenI_NYC_Enable_4()
    {

    }

    public void I00_TokenI_NYC_Enable_6()
    {

    }
    #endregion

    #region SmartphoneI
    public void I00_SmartphoneI()
    {
    }

    public void I00_SmartphoneI_OnOpen()
    {     
    }

    //Present notes in the smartphone if "InfoWifi" has been already used
    //Otherwise do nothing
    public void I00_SmartphoneI_OnOpen_Enable_2()
    {
        // The count is of InfoWifi used with SmartphoneI; zero keeps phrase 2 and any use keeps 4,
        // and the same count gates the InfoBookI combination further down.
        if (MAUSL.Item_GetUsedTimesWith("InfoWifi", "SmartphoneI", true)==0)
        {
            MAUSL.KeepPhrase(2);//pause (do nothing)
        }
        else
        {
            MAUSL.KeepPhrase(4);//Dialog
        }
    }


    public void I00_SmartphoneI_OnOpen_Enable_4()
    {

    }

    //get password
   public void I00_SmartphoneI_OnOpen_InfoWifi_2()
    {
        //disable hotspot { not arrow cursor}
        MAUSL.HotspotActionEnabled("InfoWifi", 
            "SmartphoneI_OnOpen", 
            false, 
            true);
    }

    //get information from hotel site
    public void I00_SmartphoneI_OnOpen_InfoBookI_2()
    {
        //Let's dialog tell us the problem and how to proceed : For WIFI and For information

        //if infoWifi has not been used
        if (MAUSL.Item_GetUsedTimesWith("InfoWifi", "SmartphoneI", true)==0)
        {
        
            MAUSL.KeepPhrase(2); //do nothing
        }
            //if infoWifi has been used, but InfoCorp is not available yet
        else if (MAUSL.CheckIncidentState("I00_InfoCorp", "NotAvailable"))
        {
            // The extra argument leads on to row 90, which sets I00_InfoCorp to Available, so on
            // later uses this test fails and the plain phrase 4 below is kept instead.
            MAUSL.KeepPhrase(4, 90); //Dialog
        }
        else
        {
            MAUSL.KeepPhrase(4);
        }
    }

    public void I00_SmartphoneI_OnOpen_InfoBookI_4()
    {

    }

    //This dialog prevents the players to use other items until the animation initial has not finished
    //I00_SmartphoneI_OnOpen_InfoBookI_2 { "InfoWifi has been used" AND "InfoCorp is NotAvailable" }
    //Player can only use item after the initial animation has finished
    public void I00_SmartphoneI_OnOpen_InfoBookI_90()
    {
        // Input is locked here and given back by UnlockInputAndShowCursorOnEvent when
        // InventoryItemsAnimationEnds fires; the next inventory close is suppressed so the
        // inventory stays up while that animation runs.
        MAUSL.LockInputAndHideCursor();
        MAUInventoryManager.Instance.DontCloseInventoryNextTime = true;
        MAUMessaging.AddListener(GameEvent.InventoryItemsAnimationEnds, MAUSL.UnlockInputAndShowCursorOnEvent, true);

        // Setting I00_InfoCorp to Available is what stops the NotAvailable branch above from
        // leading here again; the progress incident is recorded at the same time.
        MAUSL.SetIncident("I00_InfoCorp", "Available", false);
        MAUSL.SetProgressIncident("IP_GetInfoCorp");

    }

    public void I00_SmartphoneI_OnOpen_AmandaCardI_2()
    {

    }
    #endregion

    #region AmandaCardI
    public void I00_AmandaCardI()
    {

    }

    public void I00_AmandaCardI_OnOpen()
    {

    }
    
    public void I00_AmandaCardI_OnOpen_Enable_2()
    {
    }

    public void I00_AmandaCardI_OnOpen_Enable_4()
    {
    }

    public void I00_AmandaCardI_OnOpen_InfoCorp_2()
    {
    }

    public void I00_AmandaCardI_OnOpen_InfoCorp_4()
    {
    }

    public void I00_AmandaCardI_OnOpen_InfoCorp_90()
    {
        //Move John to the bed
        //Start Phone Conversation with Amanda

        MAUSL.LockInputAndHideCursor();
        // Input stays locked from the line above through the whole walk-and-sit sequence of the
        // coroutine.
        StartCoroutine(GoingToSpeakWithAmanda());
    }

    /// <summary>
    /// Runs as a coroutine so each step waits for the one before: viewports close, the inventory
    /// hides, the player walks to and faces the bed marker, sits, hides the phone, and only then is
    /// Conv_I05_Amanda loaded.
    /// </summary>
    IEnumerator GoingToSpeakWithAmanda()
    {
        //First, John goes to the bed and after a while, the conversation is shown.
        yield return StartCoroutine(MAUSL.CloseAllViewports_Coroutine());

        // Close the inventory
        MAUInventoryManager.Instance.CurrentInventory.Show(false, 0f);

        yield return new WaitForSeconds(0.75f);
        // An I05 component must be on the same GameObject; it supplies the bed position, the
        // hide-phone delay and the sit clip, and GetComponent is called again for each of them.
        Transform destination = gameObject.GetComponent<I05>().m_DummyJohnSitOnBedPos.transform;
        yield return StartCoroutine(MAUSL.Character_Goto_Coroutine(MAUWorld.Instance.CurrentPlayer, destination));
        //... it must sit on the bed (orientated to the bed) a certain anim and hide the phone
        yield return StartCoroutine(MAUSL.Character_RotateTowards_Coroutine(MAUWorld.Instance.CurrentPlayer, destination));
        yield return new WaitForSeconds(0.1f); //let the nav mesh to rotate the player
        // The NavMeshAgent and the player component are turned off after the short settle wait and
        // before the SitsOnBed parameter is set.
        MAUWorld.Instance.CurrentPlayerGameObject.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        MAUWorld.Instance.CurrentPlayer.enabled = false;
        MAUSL.SetAnimParameter("John_I_Shirt", "SitsOnBed", "B", "true");
        yield return new WaitForSeconds(gameObject.GetComponent<I05>().m_TimeForHidingPhone);//normalize time let the phone bone show
        MAUSL.DisableGameObject("Phone_Handset", false);

        // The two waits add up to the sit clip length: with a 3 s clip and m_TimeForHidingPhone of
        // 1.2 s, the handset hides after 1.2 s and the conversation loads 1.8 s later, at the end
        // of the clip.
        yield return new WaitForSeconds(MAUUtils.GetAnimationClipLengthInSeconds(gameObject.GetComponent<I05>().m_JohnSitsClip)- gameObject.GetComponent<I05>().m_TimeForHidingPhone);//normalize time let the phone bone show
        MAUSL.Conv_Load("Conv_I05_Amanda");
        // Click-to-exit is turned off before the conversation is moved to level One.
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
        MAUSL.Conv_SetNextLevel(A00_Constants.ConversationLevel.One);
    }

    /// <summary>
    /// Each use of the Amanda card with the smartphone adds one to the achievement variable
    /// I00_USE_AMANDACARD_WITH_PHONE.
    /// </summary>
    public void I00_AmandaCardI_OnOpen_SmartphoneI_2()
    {
        //achievement for achievement
        MAUAchievementsManager.GetVariable("I00_USE_AMANDACARD_WITH_PHONE").Value++;
    }

    #region Back
    public void I00_AmandaCardI_Back()
    {

    }

    //Check if the player is faithful/hesitant with Amanda (G01 LoveStoryPath)
    //Player should be faithful otherwise there can be many problems with the Story progression
    public void I00_AmandaCardI_Back_Enable_2()
    {
        // Hesitant keeps phrase 2, Faithful keeps 4, and any other state of
        // G01_LovestoryJohnFaithful keeps 6.
        if (MAUSL.CheckIncidentState("G01_LovestoryJohnFaithful", 
            "Hesitant"))
        {
            MAUSL.KeepPhrase(2);
        }
        else if  (MAUSL.CheckIncidentState("G01_LovestoryJohnFaithful", 
            "Faithful"))
        {
            MAUSL.KeepPhrase(4);
        }
        else
        {
            MAUSL.KeepPhrase(6);
        }
    }

    public void I00_AmandaCardI_Back_Enable_4()
    {

    }

    public void I00_AmandaCardI_Back_Enable_6()
    {

    }

    public void I00_AmandaCardI_Back_InfoCorp_90()
    {

    }

    public void I00_AmandaCardI_Back_SmartphoneI_90()
    {
    }
    #endregion
    #endregion

    #region Chopsticks
    public void I00_Chopsticks()
    {
    }

    public void I00_Chopsticks_OnOpen()
    {

    }

    public void I00_Chopsticks_OnOpen_Enable_2()
    {
        // While the Amanda card is still NotTaken phrase 2 is kept; in any other state, phrase 4.
        if (MAUSL.CheckIncidentState("I00_AmandaCard", "NotTaken"))
        {
            MAUSL.KeepPhrase(2);
        }
        else
        {
            MAUSL.KeepPhrase(4);
        }
    }

    public void I00_Chopsticks_OnOpen_Enable_4()
    {

    }
    #endregion

    #region Wifi
    public void I00_InfoWifi()
    {

    }

    public void I00_InfoWifi_OnOpen()
    {
        // Opening the wifi info shows the Samantha viewport and inserts row 8 of chapter 5, level
        // 2 of the I05_Reception conversation as text; row 90 below closes every viewport again.
        MAUSL.OpenViewport("Samantha_VP", true, false, true);
        MAUSL.InsertRowsTextOnly("Conv", 
            "I05_Reception", 
            "Lv2", 
            "Ch5", 
            new int[] { 8 });
    }

    public void I00_InfoWifi_OnOpen_Enable_90()
    {
        MAUSL.CloseAllViewports();
    }

    public void I00_InfoWifi_OnOpen_SmartphoneI_90()
    {

    }
    #endregion

    #region InfoCorp
    public void I00_InfoCorp()
    {

    }

    public void I00_InfoCorp_OnOpen()
    {
    }

    public void I00_InfoCorp_OnOpen_Enable_2()
    {

    }

    public void I00_InfoCorp_OnOpen_AmandaCardI_90()
    {

    }
    #endregion

    #region InfoBook
    public void I00_InfoBookI()
    {

    }

    public void I00_InfoBookI_OnOpen()
    {
        // The viewport opens first, and the dialog rows are played by OnViewportAnimEnds only
        // after ViewportOpenAnimationEnds fires.
        MAUSL.OpenViewport("InfoBookI_VP", false, false, true);
        MAUMessaging.AddListener(GameEvent.ViewportOpenAnimationEnds, OnViewportAnimEnds, true);
    }


    /// <summary>
    /// Receives the event and its parameters but uses neither; it queues row 2 of the I05 InfoBookI
    /// Enable rows and then starts dialog playback, in that order.
    /// </summary>
    bool OnViewportAnimEnds(GameEvent gameEvent, object[] param)
    {
        MAUSL.PlayRows("I05", "InfoBookI", "OnOpen", "Enable", new int[] { 2 });
        MAUSL.PlayDialog();

        return false;
    }
    #endregion

    #region Envelope
    public void I00_Envelope()
    {

    }

    public void I00_Envelope_OnOpen()
    {

    }

    public void I00_Envelope_OnOpen_Enable_1()
    {
        // From the second activation of Envelope_Item on, phrases 1 and 2 are skipped; on the
        // first activation they play.
        if (MAUSL.GetActivatedTimes("Envelope_Item") > 1)
        {
            MAUSL.SkipDialogPhrase(1,2);
        }
    }

    public void I00_Envelope_OnOpen_Enable_2()
    {
        //we cant use OnCurrentRowEnds bacause, there can be open the item while it is playing... so we use ExecuteOnCurrentRowEnds when the dialog has finished
        MAUSL.ExecuteOnCurrentRowEnds(I00_Envelope_OnOpen_Enable_2_Ends);
    }

    void I00_Envelope_OnOpen_Enable_2_Ends()
    {
        // Same lock pattern as InfoBookI row 90: input stays locked until the inventory item
        // animation ends and the inventory is kept open, then the envelope becomes Open and the
        // Japanese card Taken.
        MAUSL.LockInputAndHideCursor();
        MAUMessaging.AddListener(GameEvent.InventoryItemsAnimationEnds, MAUSL.UnlockInputAndShowCursorOnEvent, true);
        MAUInventoryManager.Instance.DontCloseInventoryNextTime = true;

        MAUSL.SetIncident("I00_Envelope", "Open", false);
        MAUSL.SetIncident("I00_JapaneseCard", "Taken", false);
    }
    #endregion

    #region JapaneseCard
    public void I00_JapaneseCard()
    {

    }

    public void I00_JapaneseCard_OnOpen()
    {

    }

    public void I00_JapaneseCard_OnOpen_Enable_2()
    {
        // If option 3 of level 2 in I06_Reception was never chosen, a first activation of
        // JapaneseCard_Item keeps phrase 2 and any later one keeps 4; once that option has been
        // chosen, phrase 6 is kept whatever the activations.
        if ( MAUSL.Conv_Option_GetChosenTimes("I06_Reception",2,3) == 0 ) 
        {
            if (MAUSL.GetActivatedTimes("JapaneseCard_Item") == 1)
            {
                MAUSL.KeepPhrase(2);
            }
            else
            {
                MAUSL.KeepPhrase(4);
            }
        }
        else
        {
            MAUSL.KeepPhrase(6);
        }       
    }

    public void I00_JapaneseCard_OnOpen_Enable_4()
    {        

    }

    public void I00_JapaneseCard_OnOpen_Enable_6()
    {        

    }

    public void I00_JapaneseCard_OnOpen_FlashLight_2()
    {

    }
    #endregion

    #region Pendrive
    public void I00_Pendrive()
    {

    }

    public void I00_Pendrive_OnOpen()
    {

    }

    public void I00_Pendrive_OnOpen_Enable_2()
    {

    }
    #endregion

    #region Flashlight
    public void I00_Flashlight()
    {

    }

    public void I00_Flashlight_OnOpen()
    {

    }

    public void I00_Flashlight_OnOpen_Enable_2()
    {

    }
    #endregion

    #region InfoMeeting
    public void I00_InfoMeeting_OnOpen_Enable_2()
    {

    }

    public void I00_InfoMeeting()
    {
    }

    public void I00_InfoMeeting_OnOpen()
    {
    }
    #endregion

    #region Remote
    public void I00_Remote()
    {

    }

    public void I00_Remote_OnOpen()
    {
        // The USB cable can be used on the remote only while it is Taken or WithAntenna; in any
        // other state the hotspot action is turned off, and the same expression is recomputed
        // after the antenna changes the state.
        MAUSL.HotspotActionEnabled("USBCable", "Remote_OnOpen", (MAUSL.CheckIncidentState("I00_Remote", "Taken") ||
                            MAUSL.CheckIncidentState("I00_Remote", "WithAntenna")), true);
    }

    /// <summary>
    /// Each remote state keeps its own phrase from 2 to 14, Connected splitting on whether the key
    /// safe is taken; a state matching none of the branches keeps no phrase.
    /// </summary>
    public void I00_Remote_OnOpen_Enable_2()
    {
        if (MAUSL.CheckIncidentState("I00_Remote", "Taken"))
        {
            MAUSL.KeepPhrase(2);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "WithAntenna"))
        {
            MAUSL.KeepPhrase(4);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "Charged"))
        {
            MAUSL.KeepPhrase(6);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "ChargedAntenna"))
        {
            MAUSL.KeepPhrase(8);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "ChargedFrequency"))
        {
            MAUSL.KeepPhrase(10);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "Connected") &&
                 MAUSL.CheckIncidentState("I00_KeySafe", "NotTaken"))
        {
            MAUSL.KeepPhrase(12);
        }
        else if(MAUSL.CheckIncidentState("I00_Remote", "Connected") &&
                 MAUSL.CheckIncidentState("I00_KeySafe", "Taken"))
        {
            MAUSL.KeepPhrase(14);
        }
    }

    public void I00_Remote_OnOpen_Enable_4()
    {

    }

    public void I00_Remote_OnOpen_Enable_6()
    {

    }

    public void I00_Remote_OnOpen_Enable_8()
    {

    }

    public void I00_Remote_OnOpen_Enable_10()
    {

    }

    public void I00_Remote_OnOpen_Enable_12()
    {

    }

    public void I00_Remote_OnOpen_Enable_14()
    {

    }

    public void I00_Remote_OnOpen_USBCable_2()
    {

    }

    /// <summary>
    /// Adding the antenna advances the remote one step with a matching video: Taken becomes
    /// WithAntenna, Charged becomes ChargedAntenna and ChargedFrequency becomes Connected, while
    /// the antenna itself is marked Lost in every case.
    /// </summary>
    public void I00_Remote_OnOpen_Antenna_2()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSL.SetIncident("I00_Antenna", "Lost", false);
        // Each branch starts its video before setting the new state, and OnVideoRemoteFinished
        // gives back the input locked above when that video ends.
        if (MAUSL.CheckIncidentState("I00_Remote", "Taken"))
        {
            MAUSL.OverlapVideoInViewport("VI_RemoteAntennaOff",true, OnVideoRemoteFinished);
            MAUSL.SetIncident("I00_Remote", "WithAntenna", false);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "Charged"))
        {
            MAUSL.OverlapVideoInViewport("VI_RemoteAntennaOn",true, OnVideoRemoteFinished);
            MAUSL.SetIncident("I00_Remote", "ChargedAntenna", false);
        }
        else if (MAUSL.CheckIncidentState("I00_Remote", "ChargedFrequency"))
        {
            MAUSL.OverlapVideoInViewport("VI_RemoteAntennaOnFrequency",true, OnVideoRemoteFinished);
            MAUSL.SetIncident("I00_Remote", "Connected", false);
        }

        // Recomputed with the new state: Taken to WithAntenna leaves the USB cable enabled, while
        // Charged to ChargedAntenna turns it off.
        MAUSL.HotspotActionEnabled("USBCable","Remote_OnOpen", (MAUSL.CheckIncidentState("I00_Remote", "Taken") ||
                            MAUSL.CheckIncidentState("I00_Remote", "WithAntenna")), true);

        MAUSL.ExecuteOnCurrentRowEnds(I00_Remote_OnOpen_Antenna_2_Ends);
    }

    /// <summary>
    /// Shared end callback for every remote video here: it moves the dialog on one row, closes the
    /// item-to-use-with windows and releases the input lock taken before the video.
    /// </summary>
    void OnVideoRemoteFinished()
    {
        MAUSL.GoToNextDialogRow();
        MAUSL.CloseAllItemToUseWithWindows();
        MAUSL.UnlockInputAndShowCursor();
    }

    public void I00_Remote_OnOpen_Antenna_2_Ends()
    {
        MAUSL.SetProgressIncident("IP_MultipleRemoteAntenna");
    }

    public void I00_Remote_OnOpen_InfoFrequency_2()
    {
        // Frequency info does nothing while the remote is Taken or WithAntenna except keep phrase
        // 2; otherwise Charged becomes ChargedFrequency and ChargedAntenna becomes Connected, so
        // antenna and frequency can be added in either order and both paths end in Connected.
        if (MAUSL.CheckIncidentState("I00_Remote", "Taken") ||
                            MAUSL.CheckIncidentState("I00_Remote", "WithAntenna"))
        {
            MAUSL.KeepPhrase(2);
        }
        else
        {
            MAUSL.LockInputAndHideCursor();
            if (MAUSL.CheckIncidentState("I00_Remote", "Charged"))
            {
                MAUSL.OverlapVideoInViewport("VI_RemoteFrequencyWithoutAntenna", true, OnVideoRemoteFinished);
                MAUSL.SetIncident("I00_Remote", "ChargedFrequency", false);
            }
            else if(MAUSL.CheckIncidentState("I00_Remote", "ChargedAntenna"))
            {
                MAUSL.OverlapVideoInViewport("VI_RemoteFrequencyWithAntenna", true, OnVideoRemoteFinished);
                MAUSL.SetIncident("I00_Remote", "Connected", false);
            }
            // On this branch phrase 4 is kept and the frequency info set NotAvailable whichever
            // charged state applied.
            MAUSL.KeepPhrase(4);
            MAUSL.SetIncident("I00_InfoFrequency", "NotAvailable",false);
        }
    }

    public void I00_Remote_OnOpen_InfoFrequency_4()
    {
        // The progress incident is recorded only when the current row finishes.
        MAUSL.ExecuteOnCurrentRowEnds(I00_Remote_OnOpen_InfoFrequency_4_Ends);
    }

    public void I00_Remote_OnOpen_InfoFrequency_4_Ends()
    {
        MAUSL.SetProgressIncident("IP_MultipleRemoteInfoFrequency");
    }
    #endregion

    #region Antenna
    public void I00_Antenna()
    {

    }

    public void I00_Antenna_OnOpen()
    {

    }

    public void I00_Antenna_OnOpen_Enable_2()
    {
    }
    #endregion

    #region Binoculars
    public void I00_Binoculars_OnOpen_Enable_2()
    {

    }

    public void I00_Binoculars()
    {
    }

    public void I00_Binoculars_OnOpen()
    {

    }
    #endregion

    #region KeySafe
    public void I00_KeySafe()
    {
    }

    public void I00_KeySafe_OnOpen()
    {
    }

    public void I00_KeySafe_OnOpen_Enable_2()
    {

    }
    #endregion

    #region PortraitJohn
    public void I00_PortraitJohn()
    {

    }

    public void I00_PortraitJohn_OnOpen()
    {

    }

    public void I00_PortraitJohn_OnOpen_Enable_2()
    {
        // Both conditions are needed, the I02_Hans_Conversation incident and at least one choice
        // of level 4 in I02_Hans; otherwise phrase 4 is skipped instead of 2.
        if (MAUSL.HasIncident("I02_Hans_Conversation") && MAUSL.Conv_Level_GetChosenTimes("I02_Hans", 4) > 0)
        {
            // "Again? I dont' know..."
            MAUSL.SkipDialogPhrase(2); 
        }
        else
        {
            // "What happened to you papa?...."
            MAUSL.SkipDialogPhrase(4);
        }
    }

    public void I00_PortraitJohn_OnOpen_Enable_4()
    {

    }
    #endregion

    #region PicBook
    public void I00_PicBook()
    {

    }

    public void I00_PicBook_OnOpen()
    {
    }

    public void I00_PicBook_OnOpen_Enable_2()
    {
        // Choosing level 5 of I02_Hans at least once skips phrase 2; otherwise phrase 4 is
        // skipped.
        if (MAUSL.Conv_Level_GetChosenTimes("I02_Hans", 5) > 0 )
        {
            MAUSL.SkipDialogPhrase(2);
        }
        else
        {
            MAUSL.SkipDialogPhrase(4);
        }
    }

    public void I00_PicBook_OnOpen_Enable_4()
    {

    }
    #endregion

    #region InfoFrequency
    public void I00_InfoFrequency()
    {
    }

    public void I00_InfoFrequency_OnOpen()
    {

    }

    public void I00_InfoFrequency_OnOpen_Enable_2()
    {
    }
    #endregion

    #region InfoDog
    public void I00_InfoDog()
    {

    }

    public void I00_InfoDog_OnOpen()
    {
    }

    public void I00_InfoDog_OnOpen_Enable_2()
    {

    }
    #endregion
   
}
