/*
 * Gates the E01_Giuseppe conversation on incident states and on how often level 1 has been chosen,
 * and all its other handlers do nothing.
 */
using UnityEngine;

public class E01_Giuseppe : MonoBehaviour
{
	// Variables
	// Functions
	public void Conv_E01_Giuseppe()
	{
	
	}
	public void Conv_E01_Giuseppe_OnOpen()
	{
	
	}
	/// <summary>
	/// Option "4" is offered only while the desk thread incident is not Enabled and the thread info
	/// incident is Available; otherwise it is removed.
	/// </summary>
	public void Conv_E01_Giuseppe_Lv1()
	{
		if(MAUSL.CheckIncidentState("E02_GiuseppesDesk_Thread", "Enabled") 
		   || !MAUSL.CheckIncidentState("E00_InfoThreadGiuseppe", "Available"))
			MAUSL.Conv_RemoveOption("4");
	}
	public void Conv_E01_Giuseppe_Lv1_Enable_4()
	{
		// A chosen count above 0 for level 1 skips phrase 4, so it plays only before level 1 has
		// been chosen.
		if(MAUSL.Conv_Level_GetChosenTimes("E01_Giuseppe", 1) > 0)
			MAUSL.SkipDialogPhrase(4);
			
	}
	public void Conv_E01_Giuseppe_Lv1_Ch1_1()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch1_2()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch1_4()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch1_6()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch1_10()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch2_1()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch2_2()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch2_4()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch2_6()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch3_1()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch3_2()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch3_4()
	{ }
	public void Conv_E01_Giuseppe_Lv1_Ch3_6()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch4_1()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch4_2()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch4_4()
	{ }
	public void Conv_E01_Giuseppe_Lv1_Ch4_6()
	{
	
	}
	public void Conv_E01_Giuseppe_Lv1_Ch4_10()
	{
	
	}
}
