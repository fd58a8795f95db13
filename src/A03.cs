/*
 * Runs a scripted cutscene in takes, using coroutines that wait on timers, video viewports and
 * dialogs. A03_OnOpen starts Take0, which positions the characters, plays a video viewport and
 * then a dialog. Take0 then sets grille animations and loads the Conv_A03_Gines conversation.
 * Take1 is public and is started from outside; it plays a second dialog, opens the full-screen
 * VN_YesterdayOrigins video and runs PlayPresentationTitles over it. Two video callbacks close the
 * dialog viewport once the video plays and open the next scene when it ends. Both takes block on
 * the characterSpeaking flag, which OnDialogEnds clears through a one-shot DialogEnds listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System;
using System.Collections;

public class A03 : MonoBehaviour
{
    /// <summary>
    /// Each element needs a Text component. PlayPresentationTitles fills element i from line i of
    /// the first Intro credit row, then fades elements 0 and 1 in, so at least two are required.
    /// </summary>
    public GameObject[] lorvevikTexts;
	/// <summary>
	/// Same contract as lorvevikTexts, but filled from the second Intro credit row.
	/// </summary>
	public GameObject[] melvevioTexts;
    public GameObject[] yesterdayLogos;

    public GameObject ursusCloseUp;
    public GameObject ginesClose;

    public MAUViewportVideo ursusTakeJohnHandVP;

    public NavMeshAgent m_GinesNavMeshAgent;
    public GameObject ginesTarget;

    public GameObject johnSpeakingWithGinesPosition;

    /// <summary>
    /// Matched by index with the take position arrays; SetCharactersPosition touches indices 0 to
    /// 2. Take1 treats index 0 as John and gives it controllerJohnDialog.
    /// </summary>
    public GameObject[] m_CharacterObjects;

    /// <summary>
    /// Each take array needs at least three entries, aligned by index with m_CharacterObjects.
    /// </summary>
    public GameObject[] m_Take0CharacterPosition;
    public GameObject[] m_Take1CharacterPosition;
    public GameObject[] m_Take2CharacterPosition;

    public RuntimeAnimatorController controllerJohnDialog;
    public RuntimeAnimatorController controllerJohnWalk;
    public RuntimeAnimatorController controllerGinesWalk;

    public GameObject A03_OutsideScene;

    public MAUControlBGCurve horse0Path;
    public MAUControlBGCurve horse1Path;
    public MAUControlBGCurve horse2Path;


    enum Characters
    {
        JOHN,
        GINES,
        URSUS
    }

    /// <summary>
    /// Set true just before a dialog starts and cleared by OnDialogEnds; the takes poll it every
    /// frame.
    /// </summary>
    bool characterSpeaking = false;

    /// <summary>
    /// Kept so Take1 can fade out the track that Take0 started; Take1 checks it for null first.
    /// </summary>
    MAUChannel music;

	public Light bgLight1;
	public Light bgLight2;

    /// <summary>
    /// Shared between Take1 and the two video callbacks, which read and change it after Take1
    /// assigns it.
    /// </summary>
    MAUViewportVideo videoYesterdayOrigins;


    /// <summary>
    /// Positions characters in original position for the current FSM-A03 take.
    /// </summary>
    public void SetCharactersPosition(int take)
    {
        // A take outside 0 to 2 matches no case and leaves every character where it is.
        for( int i = 0; i < 3; i++ )
        {
            switch ( take )
            {
                case 0:
                    m_CharacterObjects[i].transform.position = m_Take0CharacterPosition[i].transform.position;
                    m_CharacterObjects[i].transform.rotation = m_Take0CharacterPosition[i].transform.rotation;
                    break;

                case 1:
                    m_CharacterObjects[i].transform.position = m_Take1CharacterPosition[i].transform.position;
                    m_CharacterObjects[i].transform.rotation = m_Take1CharacterPosition[i].transform.rotation;
                    break;

                case 2:
                    m_CharacterObjects[i].transform.position = m_Take2CharacterPosition[i].transform.position;
                    m_CharacterObjects[i].transform.rotation = m_Take2CharacterPosition[i].transform.rotation;
                    break;
            }
        }
    }

    /// <summary>
    /// Executes when some dialog ends
    /// </summary>
    private bool OnDialogEnds(GameEvent gameEvent, object[] param)
    {
        // The listener removes itself, so it fires once per AddListener. Each take must register
        // again after each PlayDialog.
        MAUMessaging.RemoveListener(GameEvent.DialogEnds, OnDialogEnds);
        MAUSL.LockInputAndHideCursor(); //Para que el input haga sus cosas bien.

        characterSpeaking = false;
        return false;
    }

    public void A03_OnOpen()
    {
        MAUWorld.Instance.Veil.FadeIn(0.3f);
		// Take0 runs as a coroutine on this component, so disabling this object stops the
		// sequence.
		StartCoroutine( Take0() );
    }

    public void A03_OnOpen_OnOpen()
    {
    }

	IEnumerator Take0()
	{
        SetCharactersPosition(0);

        ursusTakeJohnHandVP.Preload(string.Empty);

        MAUSL.DisableReverb();
        MAUSL.DisableGameObject( "Cover", true );
        MAUSL.SetProgressIncident("AP_MultipleCorpseClothGuardPoisoned");

        MAUSL.LockInputAndHideCursor();
        
        MAUWorld.Instance.Veil.FadeIn(3.0f);
        MAUWorld.Instance.UIController.SetUIButtonsState(UIElementState.Hidden);
        MAUWorld.Instance.UIController.UIButtonsLocked = true;


        // Resets the conversation sentence counter each time Take0 starts.
        MAUScriptEngine.Instance.ExecuteScript("SETVAR(\"A03_Conv_Sentences_Number\", 0)");

        // 3.5 s outlasts the 3.0 s veil fade above, so the music starts after the fade has
        // finished.
        yield return new WaitForSeconds(3.5f);

		music = MAUSL.PlaySoundOnce(MAUSoundType.Music, "Gines", false, 0.0f, -1, false);
		music.AudioSource.loop = true;
		// Loops the music track, which Take1 later fades out through the music field.
		music.Fade(1.0f,0.4f, 5.0f);

		// Blocks until the video viewport coroutine completes, then closes whichever viewport is
		// current.
		yield return MAUSL.OpenVideoViewport_Coroutine("VA_UrsusTakesJohnHand", false, false,true);
        MAUViewportManager.Instance.CloseViewport(MAUViewportManager.Instance.CurrentViewport, false);

        MAUSL.OpenHotspot("GinesSpeakInUrsusCloseUp", true);
        ursusCloseUp.SetActive(true);

        yield return new WaitForSeconds(2.0f);

        MAUDialogManager.Instance.StopDialog();
        ursusCloseUp.SetActive(false);
        ginesClose.SetActive(true);

        characterSpeaking = true;
        // characterSpeaking is set before PlayDialog, and the listener is added right after, so
        // the loop below waits until DialogEnds fires.
        MAUSL.PlayRows("A03", "GinesSpeaking", "OnOpen", "Enable", 1);
        MAUSL.PlayDialog();
        MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);

        //Wait until Gines finishes the dialog.
        while ( characterSpeaking )
        {
            yield return null;
        }

        // Once the dialog is done, the characters jump to take-1 spots and the grille placing
        // animations are triggered on them.
        SetCharactersPosition(1);
        MAUSL.SetAnimParameter("John_Corpse_Clothes", "IsUp", "B", "True");
        MAUSL.SetAnimParameter("Ursus_Scriptorium", "IsPlacingGrille", "B", "True");

		MAUSL.SetAnimState("Ursus_Scriptorium", "Grille", 0, 0.1f);
        MAUSL.SetAnimState("Grille", "Place", 0, 0.1f);

        MAUSL.DisableGameObject("Rope", false);

        MAUSL.PlaySoundOnce(MAUSoundType.FX, "A_MOVER_ALCANTARILLA_A03", false, 0.0f, -1, false);

        // The close-up stays active for one more frame after the repositioning, and only then is
        // hidden.
        yield return null;
        ginesClose.SetActive(false);

        yield return new WaitForSeconds(2.0f);

        // The A03_Gines handlers for this conversation are what start Take1.
        MAUSL.Conv_Load("Conv_A03_Gines");

        yield return new WaitForSeconds(1.0f);
        MAUSL.DisableGameObject( "Grille", false );
        MAUSL.EnableGameObject("Cover");
	}


	public IEnumerator Take1()
	{
		SetCharactersPosition(1);        

		//Aquí en vez de hacer el caminar, cambio de posición y ya está.
		m_CharacterObjects[0].GetComponent<Animator>().runtimeAnimatorController = controllerJohnDialog;
		m_CharacterObjects[ 0 ].transform.position = johnSpeakingWithGinesPosition.transform.position;
		m_CharacterObjects[ 0 ].transform.rotation = johnSpeakingWithGinesPosition.transform.rotation;

        // Clicking cannot close the viewport while the dialog runs; this is switched back off once
        // the dialog ends.
        MAUViewportManager.Instance.AvoidCloseViewportWithClick = true;
		yield return StartCoroutine( MAUSL.OpenViewport_Coroutine("GinesSpeakingWithJohn", false, false,true));
        A03_OutsideScene.SetActive(false);

        characterSpeaking = true;
        MAUDialogManager.Instance.SetDialogFixedPositionAndWidth(new Vector2(100.0f, 100.0f), 700.0f, BallonPeakPosition.BottomRight);
		MAUSL.PlayRows("A03", "GinesSpeakingWithJohn", "OnOpen", "Enable", 1, 2, 3);
		MAUSL.PlayDialog();
		MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);

		//Wait until Gines finishes the first part of the dialog.
		while ( characterSpeaking )
		{
			yield return null;
		}

        MAUViewportManager.Instance.AvoidCloseViewportWithClick = false;
        A03_OutsideScene.SetActive(true);
        // AutoClose is turned off, so OnVN_YesterdayOriginsEnds is the code that closes this
        // video. The state listener watches for playback to start.
        videoYesterdayOrigins = MAUSL.ShowVideoFullScreen("VN_YesterdayOrigins", OnVN_YesterdayOriginsEnds);
        MAUMessaging.AddListener(GameEvent.VideoStateChange, OnVN_YesterdayOriginsStateChange);
        videoYesterdayOrigins.m_AutoClose = false;
        videoYesterdayOrigins.CameraDepth = -0.5f;

		// About 1.4 s into the video, the music fades over 6 s and the titles start. The night
		// ambience fades to 0 over 14 s.
		yield return new WaitForSeconds(1.4f);

		if ( music != null )
		{
			music.FadeOut(6);
		}

		StartCoroutine( PlayPresentationTitles() );

		MAUSL.FadeSound(MAUSoundType.Ambience, "NightAmbience", 0.0f, 14.0f);
        MAUAchievementsManager.IncrementIncident("BLOCK_A_FINISHED", 1);
	}

    bool OnVN_YesterdayOriginsStateChange(GameEvent gameEvent, object[] param)
    {
        // Expects param[0] to be a MAUViewportVideo. Events from other videos, or in other states,
        // leave the listener registered.
        if (param.Length > 0)
        {
            MAUViewportVideo vp = (MAUViewportVideo)param[0];
            if (vp.VideoName == "VN_YesterdayOrigins" && vp.VideoState == VideoState.Playing)
            {
                // Unregistered on the first Playing state of this video, so the dialog viewport is
                // closed only once.
                MAUMessaging.RemoveListener(GameEvent.VideoStateChange, OnVN_YesterdayOriginsStateChange);

                //we want to close A03 without allowing the player to skip the video
                videoYesterdayOrigins.AllowSkip = false;
                MAUSL.CloseViewport("GinesSpeakingWithJohn", true);
                MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
            }
        }

        return false;
    }

	private void OnVN_YesterdayOriginsEnds()
	{
		// Disables the video camera before closing its viewport, then opens the next scene.
		videoYesterdayOrigins.ViewportCamera.enabled = false;
        MAUSL.CloseViewport("VN_YesterdayOrigins", false);
        MAUSL.OpenScene("B01_Paris|0", true);
	}

	IEnumerator PlayPresentationTitles()
	{
		MAUScriptScreen credits = MAUWorld.Instance.Script.Credits;
		// Needs at least two rows under Intro: row 0 feeds the Lorvevik texts and row 1 the
		// Melvevio texts.
		MAUScriptRow[] subSections = credits.GetRowsFromHotspot("Intro");

		string strLorvevik = subSections[0].GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
		string strMelvevio = subSections[1].GetTranslatedText(MAUWorld.Instance.LanguageManager.CurrentLanguage);
		
		// Literal newlines are stripped first, so only br tags split lines. For example,
		// "A<br>B\n" becomes "A<br>B", then "A\nB", which splits into ["A","B"].
		strLorvevik = strLorvevik.Replace("\n", string.Empty).Replace("<h>", string.Empty).Replace("<H>", string.Empty).Replace("<br>", "\n").Replace("<BR>", "\n");
		strMelvevio = strMelvevio.Replace("\n", string.Empty).Replace("<h>", string.Empty).Replace("<H>", string.Empty).Replace("<br>", "\n").Replace("<BR>", "\n");

		string[] strLorvevikSplit = strLorvevik.Split(new char [] {'\n'});
		string[] strMelvevioSplit = strMelvevio.Split(new char [] {'\n'});

		// The split must yield at least as many lines as there are text objects.
		for(int i = 0; i < lorvevikTexts.Length; ++i)
		{
			Text textControl = lorvevikTexts[i].GetComponent<Text>();
			textControl.text = strLorvevikSplit[i];
			textControl.font = MAUWorld.Instance.UIController.GetLanguageFont();
		}
		for(int i = 0; i < melvevioTexts.Length; ++i)
		{
			Text textControl = melvevioTexts[i].GetComponent<Text>();
			textControl.text = strMelvevioSplit[i];
			textControl.font = MAUWorld.Instance.UIController.GetLanguageFont();
		}

		TweenAlphaUIText tween = null;
		// Text 0 starts fading in; a second later text 1 follows. The code then waits on tween 1,
		// holds for 3 s and fades out the whole group.
		tween = TweenAlphaUIText.Begin(lorvevikTexts[0], 1.0f, 1.0f);
		
		yield return new WaitForSeconds(1);
		tween = TweenAlphaUIText.Begin(lorvevikTexts[1], 0.5f, 1.0f);

		while(tween.enabled)
			yield return null;

		yield return new WaitForSeconds(3);

		for(int i = 0; i < lorvevikTexts.Length; ++i)
			tween = TweenAlphaUIText.Begin(lorvevikTexts[i], 0.5f, 0.0f);

		// Only the tween of the last element is polled. The fade-outs all start in the same frame
		// with the same duration.
		while(tween.enabled)
			yield return null;

		yield return new WaitForSeconds(1);
		// The Melvevio group follows the same pattern, but holds for 4 s and uses the timings
		// swapped between its two texts.
		tween = TweenAlphaUIText.Begin(melvevioTexts[0], 0.5f, 1.0f);

		yield return new WaitForSeconds(1);
		tween = TweenAlphaUIText.Begin(melvevioTexts[1], 1.0f, 1.0f);
		
		while(tween.enabled)
			yield return null;
		
		yield return new WaitForSeconds(4);

		for(int i = 0; i < melvevioTexts.Length; ++i)
			tween = TweenAlphaUIText.Begin(melvevioTexts[i], 0.5f, 0.0f);

		while(tween.enabled)
			yield return null;
	}

    // OnOpen
    public void A03_VA_UrsusTakesJohnHand()
    {
    }

    // OnSecond
    public void A03_VA_UrsusTakesJohnHand_OnOpen()
    {
    }

    // OnOpen_Enable_1
    public void A03_GinesSpeakInUrsusCloseUp_OnOpen_Enable_1()
    {
		// Sets only the fixed balloon position for that hotspot row; it does not call
		// SetDialogFixedPositionAndWidth.
		MAUDialogManager.Instance.FixedPosition = new Vector2(1300.0f, 160.0f);
    }

    // OnOpen_Enable_1
    public void A03_GinesSpeaking_OnOpen_Enable_1()
    {
		MAUDialogManager.Instance.SetDialogFixedPositionAndWidth(new Vector2( 100.0f, 50.0f ), 700.0f, BallonPeakPosition.BottomRight);
    }

    // OnOpen_Enable_1
    public void A03_GinesSpeakingWithJohn_OnOpen_Enable_1()
    {
        MAUDialogManager.Instance.SetDialogFixedPositionAndWidth(new Vector2(650.0f, 200.0f), 700.0f, BallonPeakPosition.BottomRight);
    }

    // OnOpen_Enable_2
    public void A03_GinesSpeakingWithJohn_OnOpen_Enable_2()
    {
        // Row 2 moves the balloon to (1100, 800) with a TopLeft peak, which differs from the
        // BottomRight used by rows 1 and 3.
        MAUDialogManager.Instance.SetDialogFixedPositionAndWidth(new Vector2(1100.0f, 800.0f), 700.0f, BallonPeakPosition.TopLeft);
    }

    // OnOpen_Enable_3
    public void A03_GinesSpeakingWithJohn_OnOpen_Enable_3()
    {
        MAUDialogManager.Instance.SetDialogFixedPositionAndWidth(new Vector2(500.0f, 200.0f), 900.0f, BallonPeakPosition.BottomRight);
    }

    // OnOpen_Enable_1
    public void A03_EndingSentences_OnOpen_Enable_1()
    {
        // Uses MAUSL.SetDialogPosition, not the dialog manager setter used by the other row hooks.
        MAUSL.SetDialogPosition(20.0f, 40.0f);
    }
}
