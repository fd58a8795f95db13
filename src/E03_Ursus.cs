/*
 * Drives the Ursus conversation. The level 1 handlers are empty except the phrase 8 handler of
 * each of the four choices, which starts UrsusGruntAndExitConv. That coroutine locks input and
 * plays a grunt on the Ursus animator with a matching sound, soft for choices 1 and 2 and hard for
 * choices 3 and 4. It then exits the conversation and unlocks input.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class E03_Ursus : MonoBehaviour
{
	// ----------------------------------------------------------------------------------------------------
	// Conv_E03_Ursus
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E03_Ursus								() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E03_Ursus_OnOpen
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E03_Ursus_OnOpen							() {}
	
	// ----------------------------------------------------------------------------------------------------
	// Conv_E03_Ursus_Lv1
	// ----------------------------------------------------------------------------------------------------
	public 		void		Conv_E03_Ursus_Lv1								() {}
	public 		void		Conv_E03_Ursus_Lv1_Enable_2						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch1_1						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch1_4						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch1_8						()
	{
		StartCoroutine(UrsusGruntAndExitConv(false));
	}
	public 		void		Conv_E03_Ursus_Lv1_Ch2_1						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch2_4						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch2_8						()
	{
		StartCoroutine(UrsusGruntAndExitConv(false));
	}

	public 		void		Conv_E03_Ursus_Lv1_Ch3_1						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch3_4						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch3_8						()
	{
		StartCoroutine(UrsusGruntAndExitConv(true));
	}

	public 		void		Conv_E03_Ursus_Lv1_Ch4_1						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch4_2						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch4_4						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch4_6						() {}
	public 		void		Conv_E03_Ursus_Lv1_Ch4_8						()
	{
		StartCoroutine(UrsusGruntAndExitConv(true));
	}
	
	// ----------------------------------------------------------------------------------------------------
	IEnumerator UrsusGruntAndExitConv(bool hard)
	{
		MAUSL.LockInputAndHideCursor();
		
		// The animator is looked up on the Ursus_Scriptorium child of the URSUS conversation
		// viewport, so that viewport must be open when the coroutine starts.
		Animator ursusAnimator = MAUDialogManager.Instance.ConversationSettings.GetConversationViewportFromCharacter("URSUS").transform.Find("Ursus_Scriptorium").GetComponent<Animator>();
		
		yield return new WaitForSeconds(0.3f);
		
		if(hard)
		{
			ursusAnimator.SetTrigger("GruntHard");
			// Integer Random.Range excludes its maximum, so the hard sound always gets suffix 0
			// and the soft sound gets suffix 0 or 1.
			MAUSL.PlaySoundOnce(MAUSoundType.FX, "E_URSUS_SPEAK_HARD" + Random.Range(0,1));
		}
		else
		{
			ursusAnimator.SetTrigger("GruntSoft");
			MAUSL.PlaySoundOnce(MAUSoundType.FX, "E_URSUS_SPEAK_SOFT" + Random.Range(0,2));
		}
		
		yield return new WaitForSeconds(1.5f);
		
		// The conversation exits 1.8 s after the choice: 0.3 s before the grunt and 1.5 s after
		// it.
		MAUSL.Conv_Exit();

		MAUSL.UnlockInputAndShowCursor();
	}
}
