/*
 * Skips one dialog phrase on repeat within a single conversation; OnOpen clears phraseShowed, and
 * Lv1_Enable_4 lets phrase 4 through once per conversation.
 */
using UnityEngine;

public class E01_Gines : MonoBehaviour
{
	// Variables
	bool phraseShowed;
	// Functions
	public void Conv_E01_Gines()
	{
	
	}
	public void Conv_E01_Gines_OnOpen()
	{
		phraseShowed = false;
	}
	public void Conv_E01_Gines_Lv1()
	{
	
	}
	/// <summary>
	/// The first call after OnOpen only sets the flag so phrase 4 shows, and each later call in the
	/// same conversation skips it.
	/// </summary>
	public void Conv_E01_Gines_Lv1_Enable_4()
	{
		if(phraseShowed)
			MAUSL.SkipDialogPhrase(4);
		else
			phraseShowed = true;
	}
	public void Conv_E01_Gines_Lv1_Ch1_1()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch1_2()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch1_4()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch1_6()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch1_8()
	{ }
	public void Conv_E01_Gines_Lv1_Ch1_10()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch1_12()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch2_1()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch2_2()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch2_4()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch2_6()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch3_1()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch3_2()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch3_4()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch3_8()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch3_10()
	{
	
	}
	public void Conv_E01_Gines_Lv1_Ch3_14()
	{
	
	}
}
