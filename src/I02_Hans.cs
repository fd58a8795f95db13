/*
 * Handles the rows of the Conv_I02_Hans conversation, one public method per level and row. Levels
 * 1 and 3 skip their opening rows once the level has been chosen before. Levels 4–7, reached by
 * giving Hans an item through LoadConv in I02, each unlock input at row 2 and leave the
 * conversation and show the UI at row 90.
 */
using UnityEngine;


public class I02_Hans : MonoBehaviour
{
	public void Conv_I02_Hans()
	{
	}

	//##OnOpen##
	public void Conv_I02_Hans_OnOpen()
	{
	}

	#region Conv_I02 Hans_OnOpen
	public void Conv_I02_Hans_Lv1()
	{
	}

	//##Enable##
	public void Conv_I02_Hans_Lv1_Enable_2()
	{
		// The first talk is loaded from the intro while input is still locked. This row is where
		// that lock is lifted.
		MAUSL.UnlockInputAndShowCursor();
		// Once level 1 has been chosen, rows 2–8 of its opening are skipped on later visits.
		if (MAUSL.Conv_Level_GetChosenTimes("I02_Hans", 1) > 0)
		{
			MAUSL.SkipDialogPhrase(new int[] { 2, 4, 6, 8 });
		}
	}
	public void Conv_I02_Hans_Lv1_Enable_4()
	{
	}
	public void Conv_I02_Hans_Lv1_Enable_6()
	{
	}
	public void Conv_I02_Hans_Lv1_Enable_8()
	{
	}

	//##Ch1##
	public void Conv_I02_Hans_Lv1_Ch1_1()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch1_2()
	{
	}

	//##Ch2##
	public void Conv_I02_Hans_Lv1_Ch2_1()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch2_2()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch2_4()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch2_6()
	{
	}

	//##Ch3##
	public void Conv_I02_Hans_Lv1_Ch3_1()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch3_2()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch3_4()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch3_6()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch3_8()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch3_10()
	{
	}

	//##Ch4##
	public void Conv_I02_Hans_Lv1_Ch4_1()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch4_2()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch4_4()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch4_6()
	{
	}
	public void Conv_I02_Hans_Lv1_Ch4_8()
	{
	}
	#endregion
	public void Conv_I02_Hans_Lv2()
	{
	}

	#region Conv_I02 Hans_Lv2
	//##Ch1##
	public void Conv_I02_Hans_Lv2_Ch1_1()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch1_2()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch1_4()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch1_6()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch1_8()
	{
	}

	//##Ch2##
	public void Conv_I02_Hans_Lv2_Ch2_1()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch2_2()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch2_4()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch2_6()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch2_8()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch2_10()
	{
	}

	//##Ch3##
	public void Conv_I02_Hans_Lv2_Ch3_1()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch3_2()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch3_4()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch3_6()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch3_8()
	{
	}

	//##Ch4##
	public void Conv_I02_Hans_Lv2_Ch4_1()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch4_2()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch4_4()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch4_6()
	{
	}
	public void Conv_I02_Hans_Lv2_Ch4_8()
	{
	}
	#endregion
	public void Conv_I02_Hans_Lv3()
	{
		// Level 3 is the only level here that calls Conv_SetEnableGoBack, with arguments true and
		// 1.
		MAUSL.Conv_SetEnableGoBack(true, 1);
	}

	#region Conv_I02 Hans_Lv3
	//##Enable##
	public void Conv_I02_Hans_Lv3_Enable_2()
	{
		// Row 2 plays only the first time level 3 is chosen.
		if (MAUSL.Conv_Level_GetChosenTimes("I02_Hans", 3) > 0)
		{
			MAUSL.SkipDialogPhrase(new int[] { 2 });
		}
	}

	//##Ch1##
	public void Conv_I02_Hans_Lv3_Ch1_1()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch1_2()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch1_4()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch1_6()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch1_8()
	{
	}

	//##Ch2##
	public void Conv_I02_Hans_Lv3_Ch2_1()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch2_2()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch2_4()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch2_6()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch2_8()
	{
	}

	//##Ch3##
	public void Conv_I02_Hans_Lv3_Ch3_1()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch3_2()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch3_4()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch3_6()
	{
	}
	public void Conv_I02_Hans_Lv3_Ch3_8()
	{
	}
	#endregion
	public void Conv_I02_Hans_Lv4()
	{
	}

	#region Conv_I02 Hans_Lv4
	public void Conv_I02_Hans_Lv4_Enable_2()
	{
		// LoadConv locked input before opening this level, so its first row gives it back.
		MAUSL.UnlockInputAndShowCursor();
	}
	public void Conv_I02_Hans_Lv4_Enable_4()
	{
	}
	public void Conv_I02_Hans_Lv4_Enable_6()
	{
	}
	public void Conv_I02_Hans_Lv4_Enable_8()
	{
	}
	public void Conv_I02_Hans_Lv4_Enable_10()
	{
	}
	public void Conv_I02_Hans_Lv4_Enable_90()
	{
		// Row 90 closes the conversation and brings the UI back. Levels 5–7 end in the same way.
		MAUSL.Conv_Exit();
		MAUSL.ShowUI();
	}
	#endregion
	public void Conv_I02_Hans_Lv5()
	{
	}
	public void Conv_I02_Hans_Lv5_Enable_2()
	{
		MAUSL.UnlockInputAndShowCursor();
	}
	public void Conv_I02_Hans_Lv5_Enable_4()
	{
	}
	public void Conv_I02_Hans_Lv5_Enable_90()
	{
		MAUSL.Conv_Exit();
		MAUSL.ShowUI();
	}
	public void Conv_I02_Hans_Lv6()
	{
	}
	public void Conv_I02_Hans_Lv6_Enable_2()
	{
		MAUSL.UnlockInputAndShowCursor();
	}
	public void Conv_I02_Hans_Lv6_Enable_4()
	{
	}
	public void Conv_I02_Hans_Lv6_Enable_90()
	{
		MAUSL.Conv_Exit();
		MAUSL.ShowUI();
	}
	public void Conv_I02_Hans_Lv7()
	{
	}
	public void Conv_I02_Hans_Lv7_Enable_2()
	{
		MAUSL.UnlockInputAndShowCursor();
	}
	public void Conv_I02_Hans_Lv7_Enable_4()
	{
	}
	public void Conv_I02_Hans_Lv7_Enable_90()
	{
		MAUSL.Conv_Exit();
		MAUSL.ShowUI();
	}
}
