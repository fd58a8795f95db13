using UnityEngine;
using System.Collections;

public class K03_Thugs : MonoBehaviour {

	public K03 k03;
	public bool enterToEndOutro2;
	public int enterToLevel = -1;


	private MAUViewport3D PaulineVP;
	private MAUViewport3D JuliusVP;
	private MAUViewport3D MarkusVP;
	
	private Transform[] juliusPosition = new Transform[2];
	private GameObject[] juliusPlane = new GameObject[2];
	private Light[] juliusLights = new Light[2];
	private GameObject julius;
	private GameObject juliusGlasses;
	private AnimStatus juliusStatus;

	private Transform[] markusPosition = new Transform[2];
	private GameObject[] markusPlane = new GameObject[2];
	private Light[] markusLights = new Light[2];
	private GameObject markus;
	private AnimStatus markusStatus;
	
	private AnimStatus paulineStatus = AnimStatus.LookingMarkus;

	private int moneyA;
	private int moneyB;
	
	private enum AnimStatus
	{
		LookingPauline,
		LookingJulius,
		LookingMarkus
	}


	void Start ()
	{
		MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = true;
		
		MAUMessaging.AddListener(GameEvent.PlayDialogRow, OnPlayDialogRow);
		MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds);
	}


	void OnDestroy()
	{
		MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = false;

		MAUMessaging.RemoveListener(GameEvent.PlayDialogRow,  OnPlayDialogRow);
		MAUMessaging.RemoveListener(GameEvent.DialogEnds,  OnDialogEnds);
	}
	
	
	private void JuliusLookAtPauline()
	{
		if(juliusStatus != AnimStatus.LookingPauline)
		{
			MAUSL.SetAnimTrigger("Julius_Conv", "LookAtPauline");
			juliusStatus = AnimStatus.LookingPauline;
		}
	}

	
	private void JuliusLookAtMarkus()
	{
		if(juliusStatus != AnimStatus.LookingMarkus)
		{
			MAUSL.SetAnimTrigger("Julius_Conv", "LookAtMarkus");
			juliusStatus = AnimStatus.LookingMarkus;
		}
	}
	
	
	private void MarkusLookAtPauline()
	{
		if(markusStatus != AnimStatus.LookingPauline)
		{
			MAUSL.SetAnimTrigger("Markus_Conv", "LookAtPauline");
			markusStatus = AnimStatus.LookingPauline;
		}
	}
	
	
	private void MarkusLookAtJulius()
	{
		if(markusStatus != AnimStatus.LookingJulius)
		{
			MAUSL.SetAnimTrigger("Markus_Conv", "LookAtJulius");
			markusStatus = AnimStatus.LookingJulius;
		}
	}
	
	
	private void PaulineLookAtMarkus()
	{
		MAUSL.SetAnimParameter("Pauline_Conv", "LookAt", "I", "1");
		paulineStatus = AnimStatus.LookingMarkus;
	}


	private void PaulineLookAtJulius()
	{
		MAUSL.SetAnimParameter("Pauline_Conv", "LookAt", "I", "0");
		paulineStatus = AnimStatus.LookingJulius;
	}
	
	
	bool OnPlayDialogRow(GameEvent gameEvent, params object[] param)
	{
		if(PaulineVP == null || JuliusVP == null || MarkusVP == null)
			return false;

		MAUScriptRow row = (MAUScriptRow)param[0];
		string text = row.GetTranslatedTextWithQuotes("en");

		switch(row.Character)
		{
			case "JULIUS":
				SetHeroRight();
				JuliusVP.Show();
				if(text.Contains("toPauline"))
				{
					MarkusVP.Hide();
					PaulineVP.Show();
					JuliusLookAtPauline();
					PaulineLookAtJulius();
				}
				else if(text.Contains ("toThug"))
				{
					MarkusVP.Show();
					PaulineVP.Hide();
					JuliusLookAtMarkus();
				}
			break;
			
			case "MARKUS":
				SetHeroLeft();
				MarkusVP.Show();
				if(text.Contains("toPauline"))
				{
					JuliusVP.Hide();
					PaulineVP.Show();
					MarkusLookAtPauline();
					PaulineLookAtMarkus();
				}
				else if(text.Contains("toThug"))
				{
					JuliusVP.Show();
					PaulineVP.Hide();
					MarkusLookAtJulius();
				}
			break;

			case "PAULINE":
				switch(MAUDialogManager.Instance.ConversationSettings.m_HeroPosition)
				{
					case HeroPosition.Left:
						JuliusVP.Hide();
						MarkusVP.Show();
						break;
					
					default:
						JuliusVP.Show();
						MarkusVP.Hide();
						break;
				}
				PaulineVP.Show();
			break;
		}
		
		return false;
	}
	
	
	bool OnDialogEnds(GameEvent gameEvent, params object[] param)
	{
		if(PaulineVP == null || JuliusVP == null || MarkusVP == null)
			return false;

		StartCoroutine (HideThugsVPWhenDialogEnds ());
		return false;
	}
	
	IEnumerator HideThugsVPWhenDialogEnds()
	{
		// We wait for the end of the frame because we want to be sure that no other dialog is being processed. 
		yield return null;
		if(!MAUDialogManager.Instance.IsShowingDialog)
		{
			PaulineVP.Show ();
			MarkusVP.Hide ();
			JuliusVP.Hide ();
		}
	}


	#region Custom K03 functions
	public void Conv_K03_Thugs ()
	{
		MAUViewportManager.Instance.HideConversationViewports();

		if(PaulineVP == null || JuliusVP == null || MarkusVP == null)
		{
			MAUViewport3D[] viewportsInDialog = MAUDialogManager.Instance.ConversationSettings.m_Viewports;
			foreach(MAUViewport3D viewport in viewportsInDialog)
			{
				if (viewport.Name == "PaulineVP")
				{
					PaulineVP = viewport;
				}
				if (viewport.Name == "JuliusVP")
				{
					JuliusVP = viewport;
				}
				if (viewport.Name == "MarkusVP")
				{
					MarkusVP = viewport;
				}
			}
		}

		julius = JuliusVP.transform.GetChild(0).gameObject;
		juliusPosition[0] = JuliusVP.transform.GetChild(4).GetChild(0);
		juliusPosition[1] = JuliusVP.transform.GetChild(4).GetChild(1);
		juliusPlane[0] = JuliusVP.transform.GetChild(2).gameObject;
		juliusPlane[1] = JuliusVP.transform.GetChild(3).gameObject;
		juliusLights[0] = JuliusVP.transform.GetChild(5).GetChild(0).GetComponent<Light>();
		juliusLights[1] = JuliusVP.transform.GetChild(5).GetChild(1).GetComponent<Light>();
		juliusGlasses = julius.transform.GetChild(5).gameObject;
		
		markus = MarkusVP.transform.GetChild(0).gameObject;
		markusPosition[0] = MarkusVP.transform.GetChild(4).GetChild(0);
		markusPosition[1] = MarkusVP.transform.GetChild(4).GetChild(1);
		markusPlane[0] = MarkusVP.transform.GetChild(2).gameObject;
		markusPlane[1] = MarkusVP.transform.GetChild(3).gameObject;
		markusLights[0] = MarkusVP.transform.GetChild(5).GetChild(0).GetComponent<Light>();
		markusLights[1] = MarkusVP.transform.GetChild(5).GetChild(1).GetComponent<Light>();
	}
	
	
	public void JuliusInLondon (bool inLondon)
	{
		julius.transform.position = juliusPosition[inLondon ? 1 : 0].position;
		julius.transform.rotation = juliusPosition[inLondon ? 1 : 0].rotation;
		juliusPlane[0].SetActive(!inLondon);
		juliusPlane[1].SetActive(inLondon);
		juliusGlasses.SetActive(inLondon);
		
		juliusLights[0].intensity = inLondon ? 0.3f : 0.3f;
		juliusLights[1].intensity = inLondon ? 0.5f : 0.6f;
		
		juliusLights[0].color = inLondon ? new Color(114f/255f, 232f/255f, 1f) : Color.white;
		juliusLights[1].color = inLondon ? new Color(131f/255f, 188f/255f, 1f) : Color.white;
	}
	
	
	public void MarkusInLondon (bool inLondon)
	{
		markus.transform.position = markusPosition[inLondon ? 1 : 0].position;
		markus.transform.rotation = markusPosition[inLondon ? 1 : 0].rotation;
		markusPlane[0].SetActive(!inLondon);
		markusPlane[1].SetActive(inLondon);
		
		markusLights[0].intensity = inLondon ? 0.3f : 0.3f;
		markusLights[1].intensity = inLondon ? 0.5f : 0.6f;
		
		markusLights[0].color = inLondon ? new Color(114f/255f, 232f/255f, 1f) : Color.white;
		markusLights[1].color = inLondon ? new Color(131f/255f, 188f/255f, 1f) : Color.white;
		
		if(!inLondon)
		{
			MAUSL.SetAnimTrigger("Markus_Conv", "LookAtPauline");
			markusStatus = AnimStatus.LookingPauline;
			
			MAUSL.SetAnimState("Markus_Conv", "IdlePauline", 0, 0f);
		}
	}
	
	
	public void Conv_K03_Thugs_OnOpen ()
	{
		MAUSL.UnlockInputAndShowCursor();
		
		if(k03.currentCharacterTalk == "JULIUS")
		{
			SetHeroRight();
		}
		else if(k03.currentCharacterTalk == "MARKUS")
		{
			SetHeroLeft();
		}
		

		if(enterToLevel == -1  &&  MAUSL.Conv_GetActivatedTimes("K03_Thugs") > 1)
		{
			// Second time that you enter in the conversation
			SetHeroLeft();
		}

		if(enterToLevel != -1)
		{
			switch(enterToLevel)
			{
			case 11:
				SetHeroRight();
				break;
			case 12:
				SetHeroLeft();
				break;
			}
		}

		// ALL VIEWPORTS ought to be closed when entering the chose 2 minutes conv
		if(enterToEndOutro2)
		{
			SetHeroLeft();
			MAUDialogManager.Instance.SetNextConversationLevel(-2);
			MAUSL.PlayRows("K03", "Outro2", "OnOpen", "Enable");
		}
	}
	
	
	
	private void SetHeroRight()
	{
		PaulineVP.SetScreenPosition(988, 168);
		MAUViewportManager.Instance.RectifyPosition(PaulineVP);
		MAUDialogManager.Instance.ConversationSettings.m_HeroPosition = HeroPosition.Right;
		MAUDialogManager.Instance.ConversationSettings.m_CharactersSetup[0].balloonPeakPosition = BallonPeakPosition.TopRight;
	}


	private void SetHeroLeft()
	{
		PaulineVP.SetScreenPosition(212, 168);
		MAUViewportManager.Instance.RectifyPosition(PaulineVP);
		MAUDialogManager.Instance.ConversationSettings.m_HeroPosition = HeroPosition.Left;
		MAUDialogManager.Instance.ConversationSettings.m_CharactersSetup[0].balloonPeakPosition = BallonPeakPosition.TopLeft;
	}
	
	
	
	public void Conv_K03_Thugs_Lv1 ()
	{
		if(k03.currentCharacterTalk == "JULIUS")	
			PaulineLookAtJulius();
		else if(k03.currentCharacterTalk == "MARKUS")
			PaulineLookAtMarkus();

		#region Update options showed in conv menu
		if(MAUSL.Conv_Option_GetChosenTimes("K02_Mayhem", 1, 2) == 0)	// Opt 2 is marked on K02 as not chosen
		{
			#if !VK_DEBUG_ALLOW_ALL_OPTIONS_VISIBLE
			MAUSL.Conv_RemoveOption("2");
			#endif
		}
		
		if(MAUSL.CheckIncidentState("K00_InfoPlane", "NotAvailable")) 	// Already taken
		{
			MAUSL.Conv_RemoveOption("3");
		}
		
		if(MAUSL.Conv_Option_GetChosenTimes("K03_Thugs", 1, 3) == 0  ||  k03.currentCharacterTalk != "MARKUS")	// Opt 3 is marked on same cta as not chosen  OR  not talking with Markus
		{
			#if !VK_DEBUG_ALLOW_ALL_OPTIONS_VISIBLE
			MAUSL.Conv_RemoveOption("4");
			#endif
		}
		#endregion
	}
	
	
	public void Conv_K03_Thugs_Lv1_Enable_2 ()
	{
		if(MAUSL.Conv_GetActivatedTimes("K03_Thugs") > 1)
		{
			int[] phrasesToSkip = new int[]{ 2, 6, 8, 10, 12, 14, 16, 18, 20, 22, 24, 26, 28 };
			MAUSL.SkipDialogPhrase(phrasesToSkip);
		}

		if(enterToLevel != -1)
		{
			MAUDialogManager.Instance.FlushQueue();
			MAUDialogManager.Instance.SetNextConversationLevel(-2);
			
			switch(enterToLevel)
			{
				case 11:
					SetHeroRight();
					MAUSL.PlayRows("Conv", "K03_Thugs", "Lv11", "Enable");
				break;
				case 12:
					SetHeroLeft();
					MAUSL.PlayRows("Conv", "K03_Thugs", "Lv12", "Enable");
				break;
			}

			enterToLevel = -1;
		}
	}


	public void Conv_K03_Thugs_Lv1_Enable_6 ()
	{
	}

	
	public void Conv_K03_Thugs_Lv1_Enable_8 ()
	{
	}

	public void Conv_K03_Thugs_Lv1_Enable_10()
	{
		Invoke("MarkusLookAtJulius", 1);
	}
	
	public void Conv_K03_Thugs_Lv1_Enable_12()
	{
	}

	public void Conv_K03_Thugs_Lv1_Enable_14()
	{
		Invoke("JuliusLookAtPauline", 2);
	}

	public void Conv_K03_Thugs_Lv1_Enable_16()
	{
		JuliusLookAtMarkus();
		Invoke("JuliusLookAtPauline", 3);
	}


	public void Conv_K03_Thugs_Lv1_Enable_18()
	{
		JuliusLookAtMarkus();
	}
	
	public void Conv_K03_Thugs_Lv1_Enable_20()
	{
	}

	public void Conv_K03_Thugs_Lv1_Enable_22()
	{
		Invoke("JuliusLookAtPauline", 2.5f);
	}
	
	public void Conv_K03_Thugs_Lv1_Enable_24()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Enable_26()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Enable_28()
	{
		MAUSL.ExecuteOnCurrentRowEnds(LaunchEndConv);
	}
	
	
	
	#region Events on Conv level 1
	private void LaunchEndConv()
	{
		MAUSL.LockInputAndHideCursor();
		MAUSL.Conv_Exit();
	}
	
	
	IEnumerator ExitFirstTime()
	{
		MAUSL.Conv_Exit();
		yield return new WaitForSeconds(0.5f);		// A little pause

		yield return StartCoroutine(k03.FirstTimeAfterConversation());
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_4()
	{
		if(MAUSL.CheckIncidentState("K00_InfoAgreement", "NotAvailable"))
		{
			if(k03.currentCharacterTalk == "MARKUS")
			{
				int[] phrasesToKeep = new int[]{  4, 8, 10, 12, 14 };
				MAUSL.KeepPhrase(phrasesToKeep);
			}
			else
			{
				int[] phrasesToKeep = new int[]{
					4, 6, 8, 10, 12, 14
				};
				MAUSL.KeepPhrase(phrasesToKeep);
			}
		}
		else
		{
			int[] phrasesToKeep = new int[]{
				4, 16, 18, 20, 22, 24
			};
			MAUSL.KeepPhrase(phrasesToKeep);
		}
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_20()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_22()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch1_24()
	{
	}

	public void Conv_K03_Thugs_Lv1_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_4()
	{
		if(!MAUSL.CheckIncidentState("K00_Tablet", "Lost"))
		{
			if(k03.currentCharacterTalk == "MARKUS")
			{
				int[] phrasesToKeep = new int[]{  4, 8, 10, 12, 14, 16, 18, 20 };
				MAUSL.KeepPhrase(phrasesToKeep);
			}
			else
			{
				int[] phrasesToKeep = new int[]{  4, 6, 8, 10, 12, 14, 16, 18, 20 };
				MAUSL.KeepPhrase(phrasesToKeep);
			}
		}
		else
		{
			int[] phrasesToKeep = new int[]{ 22, 24, 26 };
			MAUSL.KeepPhrase(phrasesToKeep);
		}
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_20()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_22()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_24()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_26()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_28()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_30()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_32()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_34()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch2_36()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_20()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_22()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch3_24()
	{
	}

	public void Conv_K03_Thugs_Lv1_Ch4_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch4_20()
	{
	}

	public void Conv_K03_Thugs_Lv1_Ch5_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch5_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv1_Ch5_4()
	{
	}

	#endregion Events on Conv level 1



	public void Conv_K03_Thugs_Lv2()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch1_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch1_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch1_8()
	{
	}

	public void Conv_K03_Thugs_Lv2_Ch1_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch1_12()
	{
	}

	public void Conv_K03_Thugs_Lv2_Ch2_1()
	{
	}

	public void Conv_K03_Thugs_Lv2_Ch2_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_10()
	{
	}

	public void Conv_K03_Thugs_Lv2_Ch2_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch2_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_1()
	{
	}

	public void Conv_K03_Thugs_Lv2_Ch3_2()
	{
		MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_4()
	{
		if(MAUSL.Conv_Option_GetChosenTimes("K03_Thugs", 10, 1) == 0)
		{	// They ask for the money
			int[] phrasesToKeep = new int[]{
				4, 6,
				10, 12, 14, 16, 18, 20, 22, 24
			};
			MAUSL.KeepPhrase(phrasesToKeep);
		}
		else
		{	// They don't ask for the money
			int[] phrasesToKeep = new int[]{
				4, 6,
				8,
				16, 18, 20, 22, 24
			};
			MAUSL.KeepPhrase(phrasesToKeep);
		}
	}

	public void Conv_K03_Thugs_Lv2_Ch3_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_16()
	{
	}

	public void Conv_K03_Thugs_Lv2_Ch3_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_20()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_22()
	{
	}
	
	public void Conv_K03_Thugs_Lv2_Ch3_24()
	{
	}
	

	
	
	public void Conv_K03_Thugs_Lv3()
	{
	}
	
	public void Conv_K03_Thugs_Lv3_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv3_Ch1_2()
	{
		moneyA = 1;
	}
	
	public void Conv_K03_Thugs_Lv3_Ch1_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv3_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv3_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv3_Ch2_2()
	{
		moneyA = 2;
	}
	
	public void Conv_K03_Thugs_Lv3_Ch2_4()
	{
	}

	public void Conv_K03_Thugs_Lv3_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv3_Ch3_1()
	{
	}

	public void Conv_K03_Thugs_Lv3_Ch3_2()
	{
		moneyA = 3;
	}
	
	public void Conv_K03_Thugs_Lv3_Ch3_4()
	{
		MAUSL.PlayRows("Conv", "K03_Thugs", "Lv3", "Ch2", 6);
	}
	
	public void Conv_K03_Thugs_Lv4()
	{
	}
	
	public void Conv_K03_Thugs_Lv4_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv4_Ch1_2()
	{
		moneyB = 1;
	}
	
	public void Conv_K03_Thugs_Lv4_Ch1_4()
	{
	}

	public void Conv_K03_Thugs_Lv4_Ch1_6()
	{
	}

	public void Conv_K03_Thugs_Lv4_Ch1_8()
	{
	}

	public void Conv_K03_Thugs_Lv4_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv4_Ch2_2()
	{
		moneyB = 2;
	}
	
	public void Conv_K03_Thugs_Lv4_Ch2_4()
	{
		MAUSL.InsertRows("Conv", "K03_Thugs", "Lv4", "Ch1", 6);
	}

	public void Conv_K03_Thugs_Lv4_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv4_Ch3_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv4_Ch3_2()
	{
		moneyB = 3;
	}
	
	public void Conv_K03_Thugs_Lv4_Ch3_4()
	{
		MAUSL.InsertRows("Conv", "K03_Thugs", "Lv4", "Ch1", 6);
	}
	
	public void Conv_K03_Thugs_Lv4_Ch3_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv5 ()
	{
	}

	public void Conv_K03_Thugs_Lv5_Enable_2()
	{
	}

	public void Conv_K03_Thugs_Lv5_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_2()
	{
		MAUSL.SkipDialogPhrase(new int[] { 14, 16, 18, 20, 22, 24, 26, 28, 30 });
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_4()
	{
		moneyB = 1;
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_12()
	{
		MAUSL.InsertRowsTextOnly("Conv", "K03_Thugs", "Lv5", "Ch1", GetMoneyPhrase());
	}
	
	int GetMoneyPhrase()
	{
		switch(moneyA)
		{
		case 1:
			switch(moneyB)
			{
			case 1:
				return 14;
			case 2:
				return 16;
			case 3:
				return 18;
			}
			break;
		case 2:
			switch(moneyB)
			{
			case 1:
				return 20;
			case 2:
				return 22;
			case 3:
				return 24;
			}
			break;
		case 3:
			switch(moneyB)
			{
			case 1:
				return 26;
			case 2:
				return 28;
			case 3:
				return 30;
			}
			break;
		}
		
		return 14;
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_18()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_20()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_22()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_24()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_26()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_28()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_30()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_32()
	{
		switch(moneyA)
		{
		case 1:
			switch(moneyB)
			{
			case 1:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_1");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_1").Value ++;
				break;
			case 2:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_2");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_2").Value ++;
				break;
			case 3:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_3");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_3").Value ++;
				break;
			}
			break;
			
		case 2:
			switch(moneyB)
			{
			case 1:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_4");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_4").Value ++;
				break;
			case 2:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_5");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_5").Value ++;
				break;
			case 3:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_6");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_6").Value ++;
				break;
			}
			break;
			
		case 3:
			switch(moneyB)
			{
			case 1:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_7");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_7").Value ++;
				break;
			case 2:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_8");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_8").Value ++;
				break;
			case 3:
				Debug.LogWarning("OPTION: K03_MARKUS_CALCULATES_9");
				MAUAchievementsManager.GetVariable("K03_MARKUS_CALCULATES_9").Value ++;
				break;
			}
			break;
		}
	}
	
	public void Conv_K03_Thugs_Lv5_Ch1_34()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch2_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch2_4()
	{
		moneyB = 2;
		MAUSL.PlayRows("Conv", "K03_Thugs", "Lv5", "Ch1", 6, 8, 10, 12, 32, 34);
	}
	
	public void Conv_K03_Thugs_Lv5_Ch3_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch3_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv5_Ch3_4()
	{
		moneyB = 3;
		MAUSL.PlayRows("Conv", "K03_Thugs", "Lv5", "Ch1", 6, 8, 10, 12, 32, 34);
	}
	
	public void Conv_K03_Thugs_Lv6 ()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch1_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch1_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv6_Ch2_12()
	{
	}

	public void Conv_K03_Thugs_Lv7()
	{
	}
	
	public void Conv_K03_Thugs_Lv7_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv7_Ch1_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv7_Ch1_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv7_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv7_Ch1_8()
	{
	}

	public void Conv_K03_Thugs_Lv7_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv7_Ch2_2()
	{
		MAUSL.PlayRowsBut("Conv", "K03_Thugs", "Lv6", "Ch2", 1);
	}
	
	public void Conv_K03_Thugs_Lv8()
	{
	}

	public void Conv_K03_Thugs_Lv8_Enable_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Enable_4 ()
	{
	}

	public void Conv_K03_Thugs_Lv8_Enable_6 ()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch1_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch1_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch2_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch2_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv8_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv9()
	{
	}

	public void Conv_K03_Thugs_Lv9_Enable_2()
	{
	}

	public void Conv_K03_Thugs_Lv9_Enable_4()
	{
	}

	public void Conv_K03_Thugs_Lv9_Enable_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv9_Enable_8 ()
	{
	}

	public void Conv_K03_Thugs_Lv9_Enable_10 ()
	{
	}
	
	public void Conv_K03_Thugs_Lv9_Enable_12 ()
	{
	}
	
	public void Conv_K03_Thugs_Lv9_Enable_14 ()
	{
		MAUSL.InsertRowsTextOnly("Conv", "K03_Thugs", "Lv5", "Ch1", 12);
		MAUSL.InsertRowsTextOnly("Conv", "K03_Thugs", "Lv5", "Ch1", GetMoneyPhrase());
	}

	public void Conv_K03_Thugs_Lv9_Enable_20 ()
	{
	}

	public void Conv_K03_Thugs_Lv9_Enable_21 ()
	{
		if(MAUSL.CheckIncidentState("K00_InfoAgreement", "NotAvailable"))
		{
			MAUSL.LockInputAndHideCursor();
			MAUDialogManager.Instance.Paused = true;
			MAUSL.BallonDialogHide();
			MAUMessaging.AddListener(GameEvent.InventoryClosed, OnInfoAgreementTaken, true);
			MAUSL.SetIncident("K00_InfoPlane", "NotAvailable");
			MAUSL.SetIncident("K00_InfoAgreement", "Available");
		}
	}
	
	bool OnInfoAgreementTaken(GameEvent gameEvent, params object[] param)
	{
		MAUDialogManager.Instance.Paused = false;
		MAUSL.UnlockInputAndShowCursor();
		return false;
	}
	
	public void Conv_K03_Thugs_Lv9_Enable_22 ()
	{
		MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;
		MAUSL.SetIncident("K03_PlaneSolved", "Yes");
		MAUSL.ExecuteOnCurrentRowEnds(MAUSL.Conv_Exit);
	}

	public void Conv_K03_Thugs_Lv9_Ch1_2()
	{
	}

	//*****************
	//* Conv Level 10 *
	//*****************
	public void Conv_K03_Thugs_Lv10 ()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_4()
	{
		// Used to select the right anwser when they says "Who will be in charge of that"
		if(MAUSL.Conv_Option_GetChosenTimes("K03_Thugs", 2, 3) > 0)
		{
			int[] rowsToKeep = new int[]{ 4, 6, 14, 16 };
			MAUSL.KeepPhrase(rowsToKeep);
		}
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_10()
	{
		MAUSL.InsertRowsTextOnly("Conv", "K03_Thugs", "Lv2", "Ch3", 12);
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch1_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch2_16()
	{
		if(!MAUSL.CheckIncidentState("K00_3Teeth", "NotTaken"))	// If 3 teeth not taken, show another option
		{
			MAUSL.PlayRows("Conv", "K03_Thugs", "Lv13", "Enable", 2);
		}
	}

	public void Conv_K03_Thugs_Lv10_Ch3_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch3_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch3_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch3_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch3_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch3_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch3_12()
	{
	}

	public void Conv_K03_Thugs_Lv10_Ch4_1()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch4_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch4_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch4_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch4_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv10_Ch4_10()
	{
	}
	
	
	//*****************
	//* Conv Level 11 *
	//*****************
	public void Conv_K03_Thugs_Lv11()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_14()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_16()
	{
	}
	
	public void Conv_K03_Thugs_Lv11_Enable_18()
	{
		MAUSL.ExecuteOnCurrentRowEnds(VK_ExtractTeeth);
	}
	
	void VK_ExtractTeeth()
	{
		StartCoroutine (VK_ExtractTeethCoroutine());
	}
	
	private IEnumerator VK_ExtractTeethCoroutine()
	{
		// Same as 3 teeth in conv K04_level_2_Enable_7
		MAUSL.LockInputAndHideCursor();
		k03.After3TeethTaken = true;
		MAUSL.Conv_Exit();

		MAUWorld.Instance.Veil.FadeOut(0.3f, 0);
		yield return new WaitForSeconds(0.5f);
		yield return StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VK_ExtractTeeth", true));
		MAUWorld.Instance.Veil.FadeIn(0.3f);
		yield return new WaitForSeconds(1f);
		
		MAUMessaging.AddListener(GameEvent.InventoryClosed, On3TeethTaken, true);
		// Do this before 3TeethTaken Event, to ensure that there is at least teeth notTaken when FP is generating the map
		MAUSL.SetIncident("K00_InfoTeeth", "NotAvailable");
		// 3TeethTaken will have more logic than NotTaken. It will not be called here
		MAUSL.SetIncident("K00_3Teeth", "Taken");
	}

	bool On3TeethTaken(GameEvent gameEvent, params object[] param)
	{
		MAUSL.SetProgressIncident("KP_GetItemTeeth");
		enterToLevel = 12;
		MAUSL.Conv_Load("Conv_K03_Thugs");
		return false;
	}
	
	public void Conv_K03_Thugs_Lv11_Ch1_2()
	{
	}
	
	
	
	//*****************
	//* Conv Level 12 *
	//*****************
	public void Conv_K03_Thugs_Lv12()
	{
	}
	
	public void Conv_K03_Thugs_Lv12_Enable_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv12_Enable_4()
	{
	}
	
	public void Conv_K03_Thugs_Lv12_Enable_6()
	{
		MAUSL.ExecuteOnCurrentRowEnds(ExitConvAndFlushDialog);
	}
	
	void ExitConvAndFlushDialog()
	{
		MAUSL.Conv_Exit();
		MAUDialogManager.Instance.FlushQueue();
	}
	
	public void Conv_K03_Thugs_Lv12_Ch1_2()
	{
	}
	
	
	
	
	//** CONV 13
	public void Conv_K03_Thugs_Lv13()
	{
	}
	
	public void Conv_K03_Thugs_Lv13_Enable_2()
	{
	}
	
	public void Conv_K03_Thugs_Lv13_Enable_4()
	{
	}

	public void Conv_K03_Thugs_Lv13_Enable_6()
	{
	}
	
	public void Conv_K03_Thugs_Lv13_Enable_8()
	{
	}
	
	public void Conv_K03_Thugs_Lv13_Enable_10()
	{
	}
	
	public void Conv_K03_Thugs_Lv13_Enable_12()
	{
	}
	
	public void Conv_K03_Thugs_Lv13_Ch1_2()
	{
	}
	#endregion
}
