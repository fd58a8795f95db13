/*
 * Shows phrase 2 of the E01_Toribio level 1 dialog only until level 1 has been chosen, and every
 * other handler does nothing.
 */
using UnityEngine;

public class E01_Toribio : MonoBehaviour
{
	// Variables
	// Functions
	public void Conv_E01_Toribio()
	{
	
	}
	public void Conv_E01_Toribio_OnOpen()
	{
	
	}
	public void Conv_E01_Toribio_Lv1()
	{
		
	}
	public void Conv_E01_Toribio_Lv1_Enable_2()
	{
		// A count of 0 lets phrase 2 play, and any count above 0 skips it.
		if(MAUSL.Conv_Level_GetChosenTimes("E01_Toribio", 1) > 0)
			MAUSL.SkipDialogPhrase(2);
	}
	public void Conv_E01_Toribio_Lv1_Ch1_1()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch1_2()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch1_4()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch1_6()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch1_8()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch2_1()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch2_2()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch2_4()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch2_6()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch2_8()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch3_1()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch3_2()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch3_4()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch3_6()
	{
	
	}
	public void Conv_E01_Toribio_Lv1_Ch3_8()
	{
	
	}
}
