/*
 * Handles the Conv_A03_Gines conversation that A03.Take0 loads. Opening it disables click-to-exit
 * and unlocks input so the player can choose lines. Most per-level and per-choice hooks are empty.
 * Two hooks, one in Lv2 and one in Lv3, close the conversation, restore click-to-exit, hide the
 * cursor and start A03.Take1 through the a03 reference.
 */
using UnityEngine;

public class A03_Gines : MonoBehaviour
{
    //********************************************************
    // Public variables
    //********************************************************
	public A03 a03;

	// OnOpen
	public void Conv_A03_Gines ()
	{
        // The player cannot leave by clicking until one of the exit hooks turns this back on.
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
    }

	// OnOpen
	public void Conv_A03_Gines_OnOpen ()
	{
        // Undoes the input lock that A03 applies in Take0 and in OnDialogEnds.
        MAUSL.UnlockInputAndShowCursor();
    }

    // OnOpen_Enable_1
    public void Conv_A03_Gines_OnOpen_Enable_1()
    {
    }

    // OnOpen_Enable_2
    public void Conv_A03_Gines_OnOpen_Enable_2()
    {
    }

    // OnOpen_Enable_3
    public void Conv_A03_Gines_OnOpen_Enable_3()
    {
    }

    // Lv1
    public void Conv_A03_Gines_Lv1 ()
	{
    }

    // Lv1_Ch1_1
    public void Conv_A03_Gines_Lv1_Ch1_1 ()
	{
    }

    // Lv1_Ch1_2
    public void Conv_A03_Gines_Lv1_Ch1_2 ()
	{
    }

    // Lv1_Ch1_3
    public void Conv_A03_Gines_Lv1_Ch1_3 ()
	{
    }

    // Lv1_Ch1_4
    public void Conv_A03_Gines_Lv1_Ch1_4 ()
	{
    }

    // Lv1_Ch1_5
    public void Conv_A03_Gines_Lv1_Ch1_5 ()
	{
    }

    // Lv1_Ch1_6
    public void Conv_A03_Gines_Lv1_Ch1_6 ()
	{
    }

    // Lv1_Ch1_7
    public void Conv_A03_Gines_Lv1_Ch1_7 ()
	{
    }

    // Lv1_Ch1_8
    public void Conv_A03_Gines_Lv1_Ch1_8 ()
	{
    }

    // Lv1_Ch2_1
    public void Conv_A03_Gines_Lv1_Ch2_1 ()
	{
    }

    // Lv1_Ch2_2
    public void Conv_A03_Gines_Lv1_Ch2_2 ()
	{
    }

    // Lv1_Ch2_3
    public void Conv_A03_Gines_Lv1_Ch2_3 ()
	{
    }

    // Lv1_Ch2_4
    public void Conv_A03_Gines_Lv1_Ch2_4 ()
	{
    }

    // Lv1_Ch2_5
    public void Conv_A03_Gines_Lv1_Ch2_5 ()
	{
    }

    // Lv1_Ch2_6
    public void Conv_A03_Gines_Lv1_Ch2_6 ()
	{
    }

    // Lv1_Ch2_7
    public void Conv_A03_Gines_Lv1_Ch2_7 ()
	{
    }

    // Lv1_Ch2_8
    public void Conv_A03_Gines_Lv1_Ch2_8 ()
	{
    }

    // Lv1_Ch3_1
    public void Conv_A03_Gines_Lv1_Ch3_1 ()
	{
    }

    // Lv1_Ch3_2
    public void Conv_A03_Gines_Lv1_Ch3_2 ()
	{
    }

    // Lv1_Ch3_3
    public void Conv_A03_Gines_Lv1_Ch3_3 ()
	{
    }

    // Lv1_Ch3_4
    public void Conv_A03_Gines_Lv1_Ch3_4 ()
	{
    }

    // Lv1_Ch3_5
    public void Conv_A03_Gines_Lv1_Ch3_5 ()
	{
    }

    // Lv1_Ch3_6
    public void Conv_A03_Gines_Lv1_Ch3_6 ()
	{
    }

    // Lv1_Ch3_7
    public void Conv_A03_Gines_Lv1_Ch3_7 ()
	{
    }

    // Lv1_Ch3_8
    public void Conv_A03_Gines_Lv1_Ch3_8 ()
	{
    }

    // Lv1_Ch4_1
    public void Conv_A03_Gines_Lv1_Ch4_1 ()
	{
    }

    // Lv1_Ch4_2
    public void Conv_A03_Gines_Lv1_Ch4_2 ()
	{
    }

    // Lv1_Ch4_3
    public void Conv_A03_Gines_Lv1_Ch4_3 ()
	{
    }

    // Lv1_Ch4_4
    public void Conv_A03_Gines_Lv1_Ch4_4 ()
	{
    }

    // Lv1_Ch4_5
    public void Conv_A03_Gines_Lv1_Ch4_5 ()
	{
    }

    // Lv1_Ch4_6
    public void Conv_A03_Gines_Lv1_Ch4_6 ()
	{
    }

    // Lv1_Ch4_7
    public void Conv_A03_Gines_Lv1_Ch4_7 ()
	{
    }

    // Lv1_Ch4_8
    public void Conv_A03_Gines_Lv1_Ch4_8 ()
	{
    }

    // Lv1_Ch5_1
    public void Conv_A03_Gines_Lv1_Ch5_1 ()
	{
    }

    // Lv1_Ch5_2
    public void Conv_A03_Gines_Lv1_Ch5_2 ()
	{
    }

    // Lv1_Ch5_3
    public void Conv_A03_Gines_Lv1_Ch5_3 ()
	{
    }

    // Lv1_Ch5_4
    public void Conv_A03_Gines_Lv1_Ch5_4 ()
	{
    }

    // Lv1_Ch5_5
    public void Conv_A03_Gines_Lv1_Ch5_5 ()
	{
    }

    // Lv1_Ch5_6
    public void Conv_A03_Gines_Lv1_Ch5_6 ()
	{
    }

    // Lv1_Ch5_7
    public void Conv_A03_Gines_Lv1_Ch5_7 ()
	{
    }

    // Lv1_Ch5_8
    public void Conv_A03_Gines_Lv1_Ch5_8 ()
	{
    }

    // Lv2
    public void Conv_A03_Gines_Lv2 ()
	{
    }

    // Lv2_Enable_2
    public void Conv_A03_Gines_Lv2_Enable_2 ()
	{
		// Order matters: the conversation closes and the cursor is hidden and locked before Take1
		// starts its own dialog viewport.
		MAUSL.Conv_Exit();
		MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;
        MAUWorld.Instance.UIController.Cursor.HideAndLock();

        StartCoroutine( a03.Take1());
    }

    // Lv3
    public void Conv_A03_Gines_Lv3 ()
	{
    }

    // Lv3_Enable_1
    public void Conv_A03_Gines_Lv3_Enable_1 ()
	{
    }

    // Lv3_Enable_2
    public void Conv_A03_Gines_Lv3_Enable_2 ()
	{
		// This hook mirrors Conv_A03_Gines_Lv2_Enable_2, so both levels end the conversation the
		// same way.
		MAUSL.Conv_Exit();
		MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;
        MAUWorld.Instance.UIController.Cursor.HideAndLock();

        StartCoroutine( a03.Take1());
    }
}
