/*
 * Defines handlers for the E01_Ursus conversation, and none of these methods does anything.
 */
using UnityEngine;

public class E01_Ursus : MonoBehaviour
{
	// Variables
	// Functions
	public void Conv_E01_Ursus()
	{
	
	}
	public void Conv_E01_Ursus_OnOpen()
	{
	
	}
	public void Conv_E01_Ursus_Lv1()
	{
	
	}
	public void Conv_E01_Ursus_Lv1_Enable_2()
	{
	
	}
	public void Conv_E01_Ursus_Lv1_Enable_4()
	{
	
	}
}
