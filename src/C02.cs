/*
 * Scripts one scene's chest, workplace items, statue, paintings and the Pauline–John exchange
 * through public callbacks whose names join the scene, a hotspot, an item or action, and a row
 * number. State is shared through string incidents read and written with MAUSL, and through the
 * two chest animators, which are kept in step. Handlers that lock input release it either at the
 * end of a coroutine or through an InventoryClosed listener added just before an item or info is
 * given. Bolt handlers must write their incident before calling C02_SetChestBolts, because that
 * method reads the incidents to drive the animations.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// MonoBehaviour whose public fields are serialized by Unity. Its chest logic is the only part that
/// keeps state across frames, and it does so through coroutines.
/// </summary>
public class C02 : MonoBehaviour
{
	//CHEST OBJS
	public Transform m_chestCamera;
	public Transform m_chestPoint;
	/// <summary>
	/// Viewport animator; the only one polled by WaitForChestAnimState and read back for the
	/// LeftOpen and RightOpen bools.
	/// </summary>
	public Animator m_ChestViewportAnimator;
	/// <summary>
	/// Scene animator; it receives the same bools as the viewport one but is never read.
	/// </summary>
	public Animator m_ChestSceneAnimator;	
	/// <summary>
	/// Its local rotation is snapped to identity whenever the right bolt is found open.
	/// </summary>
	public GameObject m_ChestRightBoltPrincipal;
	/// <summary>
	/// Activated in C02_OnOpen only while Pauline is the controlled player.
	/// </summary>
	public GameObject johnAvatar;
	public Transform johnPosition;

	private bool DEBUG_C02 = false;

    /// <summary>
    /// Turns the two bolt incidents into animator bools and disables each opened bolt's hotspot.
    /// Every call starts one wait coroutine per open bolt, so repeated calls, for example from
    /// ShowVC_ChestOpens, can leave several waits running; each wait ends with the same both-bolts
    /// check.
    /// </summary>
    void C02_SetChestBolts()
    {
        //LEFT
        if (MAUSL.CheckIncidentState("C02_ChestBoltLeft", "Open"))
        {
            // Both animators get the bool so the close-up and the scene model show the same bolt.
            m_ChestViewportAnimator.SetBool("LeftOpen", true);
            m_ChestSceneAnimator.SetBool("LeftOpen", true);
            MAUSL.DisableHotspot("ChestClosed_LeftBolt");

            // The chest-open check runs only after this bolt's open animation is well under way,
            // so the chest opens after whichever bolt opens second.
            StartCoroutine(WaitForChestAnimState("OpenLeft"));
        }

        //RIGHT
        if (MAUSL.CheckIncidentState("C02_ChestBoltRight", "Open"))
        {
            m_ChestViewportAnimator.SetBool("RightOpen", true);
            m_ChestSceneAnimator.SetBool("RightOpen", true);
            // Euler(0,0,0) is the identity rotation, so this clears any rotation the bolt object
            // had.
            m_ChestRightBoltPrincipal.transform.localRotation = Quaternion.Euler(0, 0, 0);
            MAUSL.DisableHotspot("ChestClosed_RightBolt");

            StartCoroutine(WaitForChestAnimState("OpenRight"));
        }
    }

    /// <summary>
    /// Polls animator layer 0 once per frame until the named state reaches 70 percent of its
    /// normalized time. It then opens the chest only if both bolt bools are set.
    /// </summary>
    IEnumerator WaitForChestAnimState(string state)
    {
        // The condition reduces to "not in the state, or in it with normalizedTime below 0.7".
        // Example: OpenLeft at 0.5 keeps looping, while OpenLeft at 0.72 exits. If the state is
        // never entered, the loop keeps going for as long as the coroutine lives.
        while (!m_ChestViewportAnimator.GetCurrentAnimatorStateInfo(0).IsName(state) ||                        //WAIT UNTIL ANIMATION IS RUNNING OR
               (m_ChestViewportAnimator.GetCurrentAnimatorStateInfo(0).IsName(state) &&                        //IS PLAYING AND                
                (m_ChestViewportAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.7f)))                //IS NOT FINISHED
        {
                yield return null;
        }

        // Uses the bools set by C02_SetChestBolts, not the incidents, so a chest-open request
        // needs both bolts to have gone through that method.
        if (m_ChestViewportAnimator.GetBool("RightOpen") && m_ChestViewportAnimator.GetBool("LeftOpen"))
        {
            MAUSL.SetIncident("C02_ChestBothBoltsOpened", "True", false);

            //START CHEST ANIMATION
            m_ChestViewportAnimator.SetBool("ChestOpen", true);
            m_ChestSceneAnimator.SetBool("ChestOpen", true);
        }
    }

	//-----------------------------------------------------------

	private void Awake()
	{
		// Skips the lock when the world singleton is null. Otherwise input stays locked until a
		// later unlock, such as the end of IntroCoroutine or the JOHN entry-point cases in
		// C02_OnOpen_OnOpen_Enable_1.
		if(MAUWorld.Instance != null)
		{
			MAUSL.LockInputAndHideCursor();		
		}
	}

	public void C02_OnOpen()
	{
		// At end of chapter the scene hands off to C00 and returns, so hotspot and bolt setup
		// below are skipped.
		if(MAUSL.CheckIncidentState("C00_EndOfChapter", "True"))
		{
			GetComponent<C00>().RunEndOfChapter();
			return;
		}		

		//JOHN IS IN GARBAGEY
		johnAvatar.SetActive(MAUWorld.Instance.CurrentPlayerControl == MAUWorld.Player.PAULINE);
		// Locks input only for Pauline. After the 1 second delay, OpenPaulineHotspot rechecks the
		// player before opening the PaulineJohn hotspot.
		if (MAUWorld.Instance.CurrentPlayerControl == MAUWorld.Player.PAULINE)
		{
			MAUSL.LockInputAndHideCursor();
			//AND PAULINE HAVE TO SPEAK WITH JOHN
			Invoke("OpenPaulineHotspot", 1.0f);
		}

        //CHEST
        if (MAUSL.CheckIncidentState("C02_Chest", "Closed"))
        {
            // Exactly one of the two chest hotspots is enabled. Any state other than "Closed"
            // counts as open.
            MAUSL.EnableHotspot("ChestClosed");
            MAUSL.DisableHotspot("ChestOpen");
        }
        else
        {
            MAUSL.EnableHotspot("ChestOpen");
            MAUSL.DisableHotspot("ChestClosed");
        }
        //ADJUST CHEST BOLTS ANIMATION
        C02_SetChestBolts();
	}

	/// <summary>
	/// Called by Invoke through its string name, so renaming this method silently stops the call.
	/// The player check is repeated because control can change during the delay.
	/// </summary>
	private void OpenPaulineHotspot()
	{
		if (MAUWorld.Instance.CurrentPlayerControl == MAUWorld.Player.PAULINE)
			MAUSL.OpenHotspot("PaulineJohn", true);
	}

	/// <summary>
	/// Flushes the dialog queue only in the end-of-chapter case that C02_OnOpen hands to C00.
	/// </summary>
	public void C02_OnOpen_OnOpen()
	{
		//FLUSH QUEUE IF THE YOUR ARE IN GARBEY AFTER ORANSAY
		if(MAUSL.CheckIncidentState("C00_EndOfChapter", "True"))
			MAUDialogManager.Instance.FlushQueue();
	}

	/// <summary>
	/// The first visit runs the intro coroutine. Later visits fade in, skip the intro phrases and,
	/// for John, may unlock input.
	/// </summary>
	public void C02_OnOpen_OnOpen_Enable_1()
	{
		//TO AVOID DIALOG BUG ON INTRO
		if(MAUSL.CheckIncidentState("C02_Screen", "NotEntered"))
		{
			StartCoroutine(IntroCoroutine());
		}
		else
		{
			MAUWorld.Instance.Veil.FadeIn(0.3f);
			// Skips the intro rows, including 90, so C02_Screen stays Entered and this branch is
			// taken again on later visits.
			MAUSL.SkipDialogPhrase(2,4,5,6,8,10,90);

			if(MAUWorld.Instance.CurrentPlayerControl == MAUWorld.Player.JOHN)
			{
				// Only these three entry points unlock here. Any other entry point leaves input
				// locked as Awake set it.
				switch(MAUWorld.Instance.CurrentEntryPointPlayer1)
				{
					//WHEN ENTERING TO ROOM, UNLOCK INPUT
					case (int)MAUWorld.EntryPoints.SUPORTS_ZONES:
					case (int)MAUWorld.EntryPoints.CHAMBER_ROUND:
					case (int)MAUWorld.EntryPoints.CHAMBER_WALL:
						MAUSL.UnlockInputAndShowCursor();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Locks dialog, UI buttons, input and cursor, plays the intro video, switches music, fades in,
	/// then unlocks in reverse order. The cursor is unlocked only after the player's enter
	/// animation finishes.
	/// </summary>
	private IEnumerator IntroCoroutine()
	{
		//LOCK INPUT
		MAUDialogManager.Instance.Paused = true;
		// Buttons, input and cursor are locked one by one here, unlike the single MAUSL call used
		// elsewhere.
		MAUWorld.Instance.UIController.UIButtonsLocked = true;
		MAUWorld.Instance.LockInput = true;
		MAUWorld.Instance.UIController.Cursor.HideAndLock();
		
		// Music starts before the video and is suspended only after the video coroutine has
		// finished.
		MAUSL.PlaySound(MAUSoundType.Music, "C01_Boris", true, 75.0f);

		//INTRO VIDEO
		yield return StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VC_Intro"));

		MAUSL.SuspendMusic("C01_Boris");
		// The second track starts right after the first is suspended, so the two do not overlap.
		MAUSL.PlaySound(MAUSoundType.Music, "C02_Niou", true, 4.0f);

		MAUWorld.Instance.Veil.FadeIn(1.0f);
		//SHOW MADAME AFTER INTRO
		MAUSL.SkipDialogPhrase(4,5,6,8,10);

		//UNLOCK INPUT
		MAUDialogManager.Instance.Paused = false;
		MAUWorld.Instance.UIController.UIButtonsLocked = false;
		// Input stays locked until this animation coroutine returns.
		yield return StartCoroutine(MAUSL.SetAnimState_Coroutine(MAUWorld.Instance.CurrentPlayer.animator, "Pauline_EnterC01FromC02"));
		MAUSL.UnlockInputAndShowCursor();
	}

	public void C02_OnOpen_OnOpen_Enable_2()
	{
		MAUSL.SetDialogPosition(120,50);

		// Delays the progress incident until the current dialog row has finished, instead of
		// setting it when the row starts.
		MAUSL.ExecuteOnCurrentRowEnds(C02_OnOpen_OnOpen_Enable_2_Ends);
	}

	private void C02_OnOpen_OnOpen_Enable_2_Ends()
	{
		MAUSL.SetProgressIncident("CP_AfterIntro");
	}

	public void C02_OnOpen_OnOpen_Enable_4() //boris
	{
	}

	public void C02_OnOpen_OnOpen_Enable_5() //niou
	{
	}

	public void C02_OnOpen_OnOpen_Enable_6()
	{
		// Keeps row 8 while the certificate has not been taken and row 6 once it has; row 10 is
		// kept in both cases.
		if(MAUSL.CheckIncidentState("C00_CertificatePauline", "NotTaken"))
			MAUSL.KeepPhrase(8,10);
		else
			MAUSL.KeepPhrase(6,10);
	}

	public void C02_OnOpen_OnOpen_Enable_8()
	{
	}

	public void C02_OnOpen_OnOpen_Enable_10()
	{
	}

	public void C02_OnOpen_OnOpen_Enable_90()
	{
		// Flips the first-visit flag, so the next C02_OnOpen_OnOpen_Enable_1 takes the non-intro
		// branch.
		if(MAUSL.CheckIncidentState("C02_Screen", "NotEntered"))
		{
			//IF NOT ENTERED AFTER INTRO, SET TO ENTERED
			MAUSL.SetIncident("C02_Screen", "Entered");
		}
	}

	//WORKPLACE

	public void C02_WorkPlace()
	{
	}

	public void C02_WorkPlace_OnOpen()
	{
	}

	public void C02_WorkPlace_Mug()
	{
	}

	public void C02_WorkPlace_Mug_Enable_2()//LookIn should play sound
	{
	}

	public void C02_WorkPlace_Mug_Enable_3()//Take
	{
		// Take pattern: input is locked before the item is given and is unlocked only when an
		// InventoryClosed event reaches the listener. The same pattern is used for every item
		// taken in this scene.
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);				
		MAUSL.GetItem("WorkPlace_Mug");
		MAUSL.SetProgressIncident("CP_GetItemBrush");
	}

	public void C02_WorkPlace_Mug_Enable_4()//Look
	{
	}

	public void C02_WorkPlace_Ink()
	{
	}

	public void C02_WorkPlace_Ink_Enable_2()//LookIn should play sound
	{
	}

	public void C02_WorkPlace_Ink_Enable_3()//Take
	{
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);			
		MAUSL.GetItem("WorkPlace_Ink");
		MAUSL.SetProgressIncident("CP_GetItemInk");
	}

	public void C02_WorkPlace_Fixative()
	{
	}

	public void C02_WorkPlace_Fixative_Enable_2()//LookIn should play sound
	{
	}

	public void C02_WorkPlace_Fixative_Enable_3()//Take
	{		
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);			
		MAUSL.GetItem("WorkPlace_Fixative");
		MAUSL.SetProgressIncident("CP_GetItemFixative");
	}

	public void C02_WorkPlace_HammerNormal()
	{
	}

	public void C02_WorkPlace_HammerNormal_Enable_2()//LookIn should play sound
	{
	}

	public void C02_WorkPlace_HammerNormal_Enable_4()
	{
	}
	
	public void C02_WorkPlace_HammerNormal_Enable_5()//Take
	{		
		MAUSL.LockInputAndHideCursor();
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);		
		MAUSL.GetItem("WorkPlace_HammerNormal");
		MAUSL.SetProgressIncident("CP_GetItemHammerNormal");
	}

	public void C02_WorkPlace_CoinPics()
	{
	}

	public void C02_WorkPlace_CoinPics_Enable_2()
	{
	}
	
	public void C02_WorkPlace_CoinPics_BrushInk_2()
	{
	}

	public void C02_WorkPlace_CoinPics_Fixative_2()
	{
	}
	
	public void C02_WorkPlace_CoinPics_Magnifier_2()
	{
	}

	public void C02_WorkPlace_PetitPic()
	{
	}

	public void C02_WorkPlace_PetitPic_Enable_2()
	{
	}
	
	public void C02_WorkPlace_PetitPic_Enable_4()
	{
	}

	public void C02_WorkPlace_PetitPic_Enable_6()
	{

	}

	public void C02_WorkPlace_PetitPic_Enable_8() //TAPES OVERLAPING
	{
		// Plays the overlapped video in the current viewport; row 12 releases it.
		MAUSL.OverlapVideoInViewport("VC_Petit");
	}

	public void C02_WorkPlace_PetitPic_Enable_10()
	{
	}
	
	public void C02_WorkPlace_PetitPic_Enable_12()
	{
		// The null check lets row 12 run even when no video was overlapped, for example when row 8
		// did not play.
		if(MAUViewportManager.Instance.CurrentViewport.OverlapedVideo != null)
		{
			//RELEASE VIDEO
			MAUSL.ReleaseVideo(MAUViewportManager.Instance.CurrentViewport.OverlapedVideo);
		}

		//SHOW INFO YEARS VIDEO
		if(MAUSL.CheckIncidentState("C00_InfoYears", "NotAvailable"))
		{
			// Lock and listener are added only on the first grant; later passes release the video
			// and change nothing else.
			MAUSL.LockInputAndHideCursor();

			MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);

			//AVAILABLE INFO YEARS
			MAUSL.SetIncident("C00_InfoYears", "Available");
			MAUSL.SetProgressIncident("CP_GetInfoYears");
		}
	}

	public void C02_WorkPlace_PetitPic_Magnifier_2()
	{
	}
	
	public void C02_WorkPlace_EgyptianBust()
	{
	}

	public void C02_WorkPlace_EgyptianBust_Enable_2()
	{
	}
	
	public void C02_WorkPlace_EgyptianBust_Enable_4()
	{
	}

	public void C02_WorkPlace_EgyptianBust_Camera_2()
	{
	}
	
	public void C02_WorkPlace_EgyptianBust_HammerNormalHammerNylon_2()
	{
		//IF HAMMER IS USED, DO NOT REPEAT
		if(MAUSL.Item_GetUsedTimesWith("HammerNormal", "WorkPlace_EgyptianBust") > 0 ||
			MAUSL.Item_GetUsedTimesWith("HammerNylon", "WorkPlace_EgyptianBust") > 1)
			MAUSL.KeepPhrase(2);
	}
	
	public void C02_WorkPlace_EgyptianBust_HammerNormalHammerNylon_4() //C02_EgyptianBust_HammerAchievement
	{
	}

	//CHEST CLOSED

	public void C02_ChestClosed()
	{
	}

	public void C02_ChestClosed_OnOpen()
	{
	}

	public void C02_ChestClosed_OnOpen_Enable_2()
	{
	}

	public void C02_ChestClosed_OnOpen_Enable_4()
	{
	}

    public void C02_ChestClosed_LeftBolt()
    {
    }

    public void C02_ChestClosed_LeftBolt_Enable_90()//Open
    {
        //OPEN BOLT
        MAUSL.SetIncident("C02_ChestBoltLeft", "Open", false);

        //SOUND			
        MAUSL.PlaySoundOnce(MAUSoundType.FX, "C_CIERRES_BAUL");

        //ADJUST ANIMATION
        C02_SetChestBolts();
    }

    public void C02_ChestClosed_RightBolt()
    {
    }

    public void C02_ChestClosed_RightBolt_Enable_90()//Open
    {
        //OPEN BOLT
        MAUSL.SetIncident("C02_ChestBoltRight", "Open", false);

        //SOUND			
        MAUSL.PlaySoundOnce(MAUSoundType.FX, "C_CIERRES_BAUL");

        //ADJUST ANIMATION
        C02_SetChestBolts();
    }
	
	public void C02_ChestClosed_CenterBolt()
	{
	}

	public void C02_ChestClosed_CenterBolt_Enable_2()//Look
	{
	}

	public void C02_ChestClosed_CenterBolt_Enable_4()
	{
	}

	public void C02_ChestClosed_CenterBolt_Enable_6()
	{
	}
	
	public void C02_ChestClosed_CenterBolt_HammerNormal_2()
	{
		//IF NO INFO AND NO HAMMER NYLON, ONLY SHOW ONE PHRASE
		if(MAUSL.CheckIncidentState("C00_InfoHammer", "NotAvailable") &&
			MAUSL.CheckIncidentState("C00_HammerNylon", "NotTaken"))
		{
			MAUSL.SkipDialogPhrase(6);
		}
		else
		{//SHOW INFO AND NOT SHOW LAST PHRASE
			MAUSL.SkipDialogPhrase(2,4,5);
		}
	}

	public void C02_ChestClosed_CenterBolt_HammerNormal_4()//C02_ChestBolt_HammerAchievement
	{
	}

	public void C02_ChestClosed_CenterBolt_HammerNormal_5()
	{
		//SHOW INFO HAMMER VIDEO
		MAUSL.LockInputAndHideCursor();
		
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);

		//AVAILABLE INFO HAMMER
		MAUSL.SetIncident("C00_InfoHammer", "Available");
		MAUSL.SetProgressIncident("CP_GetInfoHammer");
	}

	public void C02_ChestClosed_CenterBolt_HammerNormal_6()
	{
	}


    /// <summary>
    /// The camera tween, bolt opening, video and viewport switch all run in ShowVC_ChestOpens.
    /// </summary>
    public void C02_ChestClosed_CenterBolt_HammerNylon_90()
    {
        //PLAY TAPE
        StartCoroutine(ShowVC_ChestOpens());
    }

    /// <summary>
    /// Moves the camera, opens any missing bolts through their normal handlers, overlaps the chest
    /// video, switches viewport, and only then writes all chest incidents. Input stays locked for
    /// the whole sequence, which lasts at least 3 + 1 + 2 + 1 seconds plus the waits for bolts and
    /// the viewport.
    /// </summary>
    IEnumerator ShowVC_ChestOpens()
    {
        MAUSL.LockInputAndHideCursor();

        // Waits until the tween component disables itself; nothing else ends this loop.
        TweenTransform transf = TweenTransform.Begin(m_chestCamera.gameObject, 3.0f, m_chestPoint);
        while( transf.enabled)
            yield return null;


        //IF PLAYER HASN'T OPENED ALL BOLTS
        if (MAUSL.GetCurrentIncidentState("C02_ChestBoltRight") != "Open" || MAUSL.GetCurrentIncidentState("C02_ChestBoltLeft") != "Open")
        {
            //WAIT BEFORE CLOSE ITEMS
            MAUSL.CloseAllItemToUseWithWindows();

            //WAIT AFTER CLOSE ITEMS
            yield return new WaitForSeconds(0.5f);

            // Opening goes through the bolt handler, so each missing bolt gets its sound and
            // animation, 0.5 seconds apart.
            if (MAUSL.GetCurrentIncidentState("C02_ChestBoltRight") != "Open")
            {
                //OPEN RIGHT BOLT
                C02_ChestClosed_RightBolt_Enable_90();
                yield return new WaitForSeconds(0.5f);
            }

            if (MAUSL.GetCurrentIncidentState("C02_ChestBoltLeft") != "Open")
            {
                //OPEN LEFT BOLT
                C02_ChestClosed_LeftBolt_Enable_90();
                yield return new WaitForSeconds(0.5f);
            }
        }
        //WAIT BEFORE OVERLAP VIDEO
        yield return new WaitForSeconds(1.0f);

        // The video is overlapped on the current viewport, and hotspots are hidden so they cannot
        // be clicked during it.
        MAUSL.OverlapVideoInViewport("VC_ChestOpens", MAUViewportManager.Instance.CurrentViewport, true);
        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Hide();

        //RELEASE MISS HAMMER WITH CHEST
        yield return new WaitForSeconds(2.0f);
        // A second close of the item-use windows, after the video has started.
        MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();

        yield return new WaitForSeconds(1.0f);
        yield return StartCoroutine(MAUSL.OpenViewport_Coroutine("ChestOpen_VP", true, true, false, false));

        //CHANGE CHEST STAT
        MAUSL.SetIncident("C02_ChestBoltCenter", "Open", false);
        // All four incidents are set to Open here even if the bolts were already open, so the
        // state is complete whichever path led here.
        MAUSL.SetIncident("C02_ChestBoltRight", "Open", false);
        MAUSL.SetIncident("C02_ChestBoltLeft", "Open", false);
        MAUSL.SetIncident("C02_Chest", "Open", false);

        //ADJUST CHEST
        C02_SetChestBolts();

        // Mirrors the closed-to-open hotspot swap done in C02_OnOpen.
        MAUSL.EnableHotspot("ChestOpen");
        MAUSL.DisableHotspot("ChestClosed");

        MAUSL.UnlockInputAndShowCursor();
        MAUSL.SetProgressIncident("CP_MultipleChestHammerNylon");
    }

	public void C02_ChestClosed_CenterBolt_Fixative_2()
	{
	}

	public void C02_ChestClosed_CenterBolt_Fixative_4()
	{
	}

	//CHEST OPEN

	public void C02_ChestOpen()
	{
	}

	public void C02_ChestOpen_OnOpen()
	{
	}

	public void C02_ChestOpen_Camera()
	{
	}

	public void C02_ChestOpen_Camera_Enable_2()
	{
	}

	public void C02_ChestOpen_Camera_Enable_4()//take
	{
		//FIRST TIME TAKE CAMERA
		MAUSL.LockInputAndHideCursor();
		// Same unlock-on-inventory-close pattern as the workplace items.
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);

		MAUSL.GetItem("ChestOpen_Camera");		
		MAUSL.SetProgressIncident("CP_GetItemCamera");
	}

	public void C02_ChestOpen_Magnifier()
	{
	}

	public void C02_ChestOpen_Magnifier_Enable_2()
	{
	}

	public void C02_ChestOpen_Magnifier_Enable_4()//take
	{
		//VIDEO MAGNIFIER
		MAUSL.LockInputAndHideCursor();
		// Same unlock-on-inventory-close pattern as the workplace items.
		MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent);

		MAUSL.GetItem("ChestOpen_Magnifier");
		MAUSL.SetProgressIncident("CP_GetItemMagnifier");
	}

	public void C02_ChestOpen_CelticBook()
	{
	}

	public void C02_ChestOpen_CelticBook_Enable_2()
	{
	}

	public void C02_ChestOpen_CelticBook_Magnifier_2()
	{
	}

	public void C02_ChestOpen_CelticBook_InfoCrossPauline_2()
	{
	}
	
	public void C02_ChestOpen_CelticBook_InfoYears_2()
	{
	}

	//DEMON

	public void C02_Demon()
	{
	}

	public void C02_Demon_OnOpen()
	{
	}

	public void C02_Demon_OnOpen_Enable_2()
	{
	}

	public void C02_Demon_OnOpen_PipePauline_2()
	{
	}
	
	public void C02_Demon_OnOpen_Brush_2()
	{
	}
	
	public void C02_Demon_OnOpen_Camera_2()
	{
	}

	//NIOU

	public void C02_Niou()
	{
	}
	
	public void C02_Niou_OnOpen()
	{
	}
	
	public void C02_Niou_OnOpen_Enable_2()
	{
	}
	
	public void C02_Niou_OnOpen_Enable_4()
	{
	}
	
	public void C02_Niou_OnOpen_Enable_6()
	{
	}
	
	public void C02_Niou_OnOpen_Enable_8()
	{
	}
	
	public void C02_Niou_OnOpen_Enable_10()
	{
	}

	public void C02_Niou_OnOpen_Camera_2()
	{
	}

	public void C02_Niou_OnOpen_Camera_4()//take pics
	{
		// Runs TakeInfoSD only when the current dialog row ends.
		MAUSL.ExecuteOnCurrentRowEnds(TakeInfoSD);
	}

	public void TakeInfoSD()
	{
		// Acts only on the first grant; later rows with the camera leave the info and the dialog
		// untouched.
		if (MAUSL.CheckIncidentState("C00_InfoSD", "NotAvailable"))
		{
			//USE AVAILABLE NIOU HASH 3
			MAUSL.SetIncident("C00_InfoSD", "Available", false);
			MAUSL.PauseDialogAndResumeWhenTakingObjectAnimationEnds();
		}
	}

	public void C02_Niou_OnOpen_Camera_5()
	{
		//START TAKING PHOTOS
		StartCoroutine(TakeNiouPhotos());
	}
	
	/// <summary>
	/// Locks input, closes the inventory and viewports, fades out, plays the photo video, then
	/// fades in and sets the SD card and camera incidents. The unlock happens in OnTakePicturesEnds
	/// on the next InventoryClosed event, not here.
	/// </summary>
	IEnumerator TakeNiouPhotos()
	{
		//LOCK INPUT
		MAUSL.LockInputAndHideCursor();

		//CLOSE INVENTORY
		MAUInventoryManager.Instance.Show(false, 0, 1);
		// Waits a full second after hiding the inventory before closing viewports.
		yield return new WaitForSeconds(1);
		
		//CLOSE ALL VIEWPORTS
		MAUSL.CloseAllViewports(); 

		//FADE OUT
		MAUWorld.Instance.Veil.FadeOut(0.3f, 0.0f);
		// The wait equals the fade duration, so the video starts on a fully veiled screen.
		yield return new WaitForSeconds(0.3f);

		//SHOW VIDEO FULLSCREEN
		yield return StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VC_PhotoNiou"));
		MAUWorld.Instance.Veil.FadeIn(0.3f);

		// The listener is added before the incidents are set, so it is in place when the inventory
		// next closes.
		MAUMessaging.AddListener(GameEvent.InventoryClosed, OnTakePicturesEnds);
		MAUSL.SetIncident("C00_SDCardPauline", "TakenPics");
		MAUSL.SetIncident("C00_Camera", "TakenNoSD2");
		MAUSL.SetProgressIncident("CP_GetItemSDCardWithPhotos");
	}

	/// <summary>
	/// Unlocks input, hides the veil, then replays rows 6, 8 and 10 of the scene's OnOpen dialog,
	/// leaving out the last row.
	/// </summary>
	bool OnTakePicturesEnds(GameEvent gameEvent, params object[] param)
	{
		//UNLOCK INPUT
		MAUSL.UnlockInputAndShowCursor();		

		MAUWorld.Instance.HideVeil(0.2f);

		//NOT SHOW LAST ROW
		MAUSL.PlayRows("C02", "OnOpen", "OnOpen", "Enable", 6, 8, 10);
		// PlayRows only selects the rows; this call starts them.
		MAUSL.PlayDialog();

		return false;
	}

	public void C02_Niou_OnOpen_Camera_6()
	{
	}

	public void C02_Niou_OnOpen_Camera_8()
	{
	}

	public void C02_Niou_OnOpen_Camera_10()
	{
	}

	public void C02_Niou_OnOpen_Camera_12()
	{
	}

	public void C02_Niou_OnOpen_Camera_14()
	{
	}

	public void C02_Niou_OnOpen_Camera_16()
	{
	}

	public void C02_Niou_Mouth()
	{
	}
	
	public void C02_Niou_Mouth_Enable_2()//look
	{
	}
	
	public void C02_Niou_Mouth_Enable_4()
	{
	}
	
	public void C02_Niou_Mouth_Enable_6()
	{
	}

	public void C02_Niou_Mouth_PipePauline_2()
	{
	}

	public void C02_Niou_Mouth_SDCard_2()
	{
	}
	
	public void C02_Niou_Mouth_SDCard_4()//NIOU_MOUTH_NEGATIVE
	{
	}
	
	public void C02_Niou_Mouth_BrushInkFixative_2()
	{
	}

	public void C02_Niou_Nipple()
	{
	}
	
	public void C02_Niou_Nipple_Enable_2()//look
	{	
	}
	
	public void C02_Niou_Nipple_Enable_4()
	{
	}
	
	public void C02_Niou_Nipple_Magnifier_2()
	{
	}
	
	public void C02_Niou_Nipple_Camera_2()
	{		
	}

	public void C02_Niou_Collar()
	{
	}
	
	public void C02_Niou_Collar_Enable_2()//look
	{
	}

	public void C02_Niou_Hand()
	{
	}
	
	public void C02_Niou_Hand_Enable_2()//look
	{
	}
	
	/// <summary>
	/// Increments the achievement variable on every use of either hammer on the hand, with no upper
	/// limit here.
	/// </summary>
	public void C02_Niou_Hand_HammerNormalHammerNylon_2()
	{
		//incident counter for SomeHammer achievement
		MAUAchievementsManager.GetVariable("SOMEHAMMER_NIOUHAND").Value++;
	}
	
	public void C02_Niou_Staff()
	{
	}
	
	public void C02_Niou_Staff_Enable_2()//look
	{
	}
	
	public void C02_Niou_Staff_Enable_4()
	{
	}
	
	public void C02_Niou_Base()
	{
	}
	
	/// <summary>
	/// The checks run in order: Used years info keeps row 6; otherwise missing cross info keeps row
	/// 2; any other state keeps row 4.
	/// </summary>
	public void C02_Niou_Base_Enable_2()
	{
		//YEARS INFO
		if (MAUSL.CheckIncidentState("C00_InfoYears", "Used"))
			MAUSL.KeepPhrase(6);
		//INFO CROSS
		else if (MAUSL.CheckIncidentState("C00_InfoCrossPauline", "NotAvailable"))
			MAUSL.KeepPhrase(2);
		//NOT USED INFO AVAILABLE
		else
			MAUSL.KeepPhrase(4);
	}
	
	public void C02_Niou_Base_Enable_4()
	{
	}
	
	public void C02_Niou_Base_Enable_6()//INCIDENT NIOU ABERTURA
	{
	}

	public void C02_Niou_Base_InfoCrossPauline_2()
	{
		//DO NOTHING
	}
	
	public void C02_Niou_Base_InfoCrossPauline_4()
	{
		//PLAY TAPE AND STOP CONVERSATION
		StartCoroutine(NiouInfoCross());
	}

	/// <summary>
	/// Plays the mechanism video with input locked, then advances the dialog by one row once the
	/// video coroutine returns.
	/// </summary>
	IEnumerator NiouInfoCross()
	{
		//LOCK INPUT
		MAUSL.LockInputAndHideCursor();

		//PLAY TAPE
		yield return StartCoroutine(MAUSL.OverlapVideoInViewport_Coroutine("VC_NiouMechanism"));

		//UNLOCK INPUT
		MAUSL.UnlockInputAndShowCursor();
		MAUSL.GoToNextDialogRow();
	}

	/// <summary>
	/// Started from C02_Niou_Base_InfoYears_80. After the video it gives the certificate and marks
	/// both infos Used; input is unlocked by OnCertificatePaulineAnimationEnds on the next
	/// inventory close.
	/// </summary>
	IEnumerator NiouInfoYears()
	{
		//LOCK INPUT
		MAUSL.LockInputAndHideCursor();

		//CLOSE INVENTORY
		MAUInventoryManager.Instance.Show(false, 0, 1);

		//PLAY TAPE
		yield return StartCoroutine(MAUSL.OverlapVideoInViewport_Coroutine("VC_NiouOpens"));
		
		// Registered before the incidents change, so the unlock is tied to the inventory closing
		// after the certificate.
		MAUMessaging.AddListener(GameEvent.InventoryClosed, OnCertificatePaulineAnimationEnds);
		
		MAUSL.SetIncident("C00_CertificatePauline", "Taken");

		//USED INFO YEARS AND INFO CROSS
		MAUSL.SetIncident("C00_InfoYears", "Used");
		MAUSL.SetIncident("C00_InfoCrossPauline", "Used");
	}

	/// <summary>
	/// Passes CloseAllViewports as a method group so it runs at the end of the current row.
	/// </summary>
	public void C02_Niou_Base_InfoCrossPauline_6()
	{
		//RELEASE TAPE AT END OF ROW
		MAUSL.ExecuteOnCurrentRowEnds(MAUSL.CloseAllViewports);
	}

	public void C02_Niou_Base_InfoYears_2()
	{
		//DO C02_Niou_Base_InfoYears_80
	}
	
	public void C02_Niou_Base_InfoYears_4()
	{
		//DO NOTHING
	}
	
	/// <summary>
	/// The work is in NiouInfoYears so that the caller returns at once while the video plays.
	/// </summary>
	public void C02_Niou_Base_InfoYears_80()//USED LARGE SLIDE AND INFO IS NOT AVAILABLE
	{
		//PLAY TAPE AND STOP CONVERSATION
		StartCoroutine(NiouInfoYears());		
	}

	/// <summary>
	/// Closes viewports, unlocks input and sets progress. The tape overlapped by NiouInfoYears is
	/// released here rather than in that coroutine.
	/// </summary>
	bool OnCertificatePaulineAnimationEnds(GameEvent gameEvent, params object[] param)
	{
		//UNLOCK INPUT
		MAUSL.CloseAllViewports();
		MAUSL.UnlockInputAndShowCursor();
		MAUSL.SetProgressIncident("CP_GetItemCertificate");

		return false;
	}

	public void C02_Niou_Base_Magnifier_2()
	{
		//DO NOTHING
	}
	
	public void C02_Niou_Base_HammerNormalHammerNylon_2()
	{
	}

	public void C02_Niou_Base_CameraSDCardPauline_2()
	{
		//DO NOTHING
	}
	
	public void C02_Niou_Base_Brush_2()
	{
		//DO NOTHING
	}

	public void C02_Niou_Base_Brush_4()//Brush_Niou_Base
	{
	}

	//UMBRELLA

	public void C02_Umbrella()
	{
	}

	public void C02_Umbrella_OnOpen()
	{
	}

	public void C02_Umbrella_OnOpen_Enable_2()
	{
	}

	public void C02_Umbrella_OnOpen_Magnifier_2()
	{
	}

	//PAINTINGS
	
	public void C02_Paintings()
	{
	}

	public void C02_Paintings_OnOpen()
	{
	}
	
	public void C02_Paintings_PaintingK()
	{
	}
	
	public void C02_Paintings_PaintingK_Enable_2()
	{
		//IF YOU ARE LOOKING PAINTINGS K, PLAY ROW C02_Paintings_Microcameras_Enable_6 ONLY IF YOU HAVEN'T RESOLVED PAINTINGS M
		//IF PAINTINGS K HAVEN'T BEEN RESOLVED AND YOU ARE LOOKING PAINGINGS M, PLAY ROW C02_Paintings_Microcameras_Enable_6 THE SECOND TIME
		if (MAUSL.GetActivatedTimes("Paintings_PaintingK") == 1)
		{
			if (MAUSL.GetActivatedTimes("Paintings_Microcameras") == 0)
				MAUSL.KeepPhrase(4,6,8,10);
			else
				MAUSL.KeepPhrase(2,4,6,8,10);
		}
		else
			MAUSL.KeepPhrase(6,8);
	}
	
	public void C02_Paintings_PaintingK_Enable_4()
	{		
	}
	
	public void C02_Paintings_PaintingK_Enable_6()
	{		
	}
	
	public void C02_Paintings_PaintingK_Enable_8()
	{		
	}
	
	public void C02_Paintings_PaintingK_Enable_10()
	{		
	}
	
	public void C02_Paintings_Microcameras()
	{
	}

	public void C02_Paintings_Microcameras_Enable_2()
	{
		//FIRST TIME PAINTINGS M WITHOUT PAINTINGS K
		if (MAUSL.GetActivatedTimes("Paintings_Microcameras") == 1)
		{
			if (MAUSL.GetActivatedTimes("Paintings_PaintingK") == 0)
				MAUSL.KeepPhrase(4,6);
			else
				MAUSL.KeepPhrase(2,4,6);
		}
		else if (MAUSL.GetActivatedTimes("Paintings_Microcameras") % 2 == 0)//IF Paintings_Microcameras IS LOOKED EVEN TIMES, DON'T REPEAT
			MAUSL.KeepPhrase(8);		
		//IF Paintings_Microcameras IS LOOKED ODD TIMES, LOOK AGAIN
		else
			MAUSL.KeepPhrase(4,6);
	}
	
	public void C02_Paintings_Microcameras_Enable_4()
	{		
	}
	
	public void C02_Paintings_Microcameras_Enable_6()
	{		
	}
	
	public void C02_Paintings_Microcameras_Enable_8()
	{		
	}

	//PAULINE JOHN

	public void C02_PaulineJohn()
	{
	}

	/// <summary>
	/// Each action is enabled unless its incident has reached the given state; for example,
	/// PipeJohn becomes disabled once C00_PipeJohn is TakenB.
	/// </summary>
	public void C02_PaulineJohn_OnOpen()
	{
		//IF PIPE IS NOT USED, DISABLE ACTION PAULINE JOHN TO PIPE JOHN
		MAUSL.HotspotActionEnabled("PipeJohn", "PaulineJohn_PaulineJohn", !MAUSL.CheckIncidentState("C00_PipeJohn", "TakenB"));
		
		//IF SD IS NOT USED, DISABLE ACTION PAULINE JOHN TO SD JOHN
		MAUSL.HotspotActionEnabled("SDCardJohnC", "PaulineJohn_PaulineJohn", !MAUSL.CheckIncidentState("C00_SDCardJohn", "TakenPics"));
	}

	/// <summary>
	/// Give pattern: flush the dialog queue, set one flag on the C02_PaulineJohn component, then
	/// start the shared conversation coroutine. The flags must be set before Conv_Load runs about 2
	/// seconds later.
	/// </summary>
	public void C02_PaulineJohn_PaulineJohn_SDCardJohnC_90()//APP
	{
		MAUDialogManager.Instance.FlushQueue();

		//ENTER TO GIVE SD CARD
		GetComponent<C02_PaulineJohn>().enterToGiveSDCard = true;

		//ENTER CONVERSATION
		StartCoroutine(EnterToConversationToGiveItem());
	}

	public void C02_PaulineJohn_PaulineJohn_PipeJohn_90()//APP
	{
		MAUDialogManager.Instance.FlushQueue();

		//ENTER TO GIVE PIPE
		GetComponent<C02_PaulineJohn>().enterToGivePipe = true;

		//ENTER CONVERSATION
		StartCoroutine(EnterToConversationToGiveItem());
	}

	public void C02_PaulineJohn_PaulineJohn_SmartphoneC_2()
	{
		//DO NOTHING
	}

	public void C02_PaulineJohn_PaulineJohn_SmartphoneC_4()
	{
		//DO NOTHING
	}

	public void C02_PaulineJohn_PaulineJohn_BarringtonBJohn_1()
	{
		// TakenNoB sets the combined pipe-and-B flag and Given sets only the B flag. Any other
		// pipe state does nothing, and no conversation starts.
		if(MAUSL.CheckIncidentState("C00_PipeJohn", "TakenNoB"))
		{
			MAUDialogManager.Instance.FlushQueue();

			//ENTER TO GIVE PIPE
			GetComponent<C02_PaulineJohn>().enterToGivePipeAndB = true;

			//ENTER CONVERSATION
			StartCoroutine(EnterToConversationToGiveItem());
		}
		else if(MAUSL.CheckIncidentState("C00_PipeJohn", "Given"))
		{
			MAUDialogManager.Instance.FlushQueue();

			//ENTER TO GIVE B
			GetComponent<C02_PaulineJohn>().enterToGiveB = true;
			
			//ENTER CONVERSATION
			StartCoroutine(EnterToConversationToGiveItem());
		}
	}

	public void C02_PaulineJohn_PaulineJohn_BarringtonBJohn_2()
	{
		//DO NOTHING
	}
	
	public void C02_PaulineJohn_PaulineJohn_BarringtonBJohn_90()//APP
	{
	}

	public void C02_PaulineJohn_PaulineJohn_InfoCrossJohn_90()//APP
	{
		MAUDialogManager.Instance.FlushQueue();

		//ENTER TO GIVE INFO CROSS JOHN
		GetComponent<C02_PaulineJohn>().enterToGiveInfoCrossJohn = true;

		//ENTER CONVERSATION
		StartCoroutine(EnterToConversationToGiveItem());
	}

	public void C02_PaulineJohn_PaulineJohn_InfoWebC_90()//APP
	{
		MAUDialogManager.Instance.FlushQueue();

		//ENTER TO GIVE INFO WEB
		GetComponent<C02_PaulineJohn>().enterToGiveInfoWeb = true;

		//ENTER CONVERSATION
		StartCoroutine(EnterToConversationToGiveItem());
	}
		
	/// <summary>
	/// Locks input, waits 1.5 seconds, closes the item windows, waits 0.5 seconds, closes all
	/// viewports and loads the conversation. Nothing here unlocks input.
	/// </summary>
	IEnumerator EnterToConversationToGiveItem()
	{
		//LOCK INPUT
		MAUSL.LockInputAndHideCursor();

		//WAIT
		yield return new WaitForSeconds(1.5f);

		//CLOSE ITEMS
		MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();

		//WAIT
		yield return new WaitForSeconds(0.5f);

		//CLOSE ALL VIEWPORTS
		MAUSL.CloseAllViewports();

		//LOAD CONV
		MAUSL.Conv_Load("Conv_C02_PaulineJohn");
	}

	public void C02_PaulineJohn_Eyes()
	{
	}

	public void C02_PaulineJohn_Eyes_Enable_2()
	{
	}

	public void C02_PaulineJohn_Eyes_Enable_4()//INCIDENT JOHNS EYES
	{
	}

	public void C02_PaulineJohn_Mouth()
	{
	}

	public void C02_PaulineJohn_Mouth_Enable_2()
	{
	}

	public void C02_PaulineJohn_Shoes()
	{
	}

	public void C02_ExitC01()
	{
		// Only fades out; the scene change itself is not in this method.
		MAUWorld.Instance.Veil.FadeOut(0.3f, 0);
	}
}
