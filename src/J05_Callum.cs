using UnityEngine;

public class J05_Callum : MonoBehaviour
{
    public void Conv_J05_Callum() { }

    public void Conv_J05_Callum_OnOpen() { }

    public void Conv_J05_Callum_Lv1()
    {                
        // Option 4 needs option 2 of level 3 chosen at least once, and goes once option 4 of level 1 was chosen.
        if (MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 3, 2) == 0 || MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 1, 4) > 0)
            MAUSL.Conv_RemoveOption("4");

        // Option 5 appears only after the leather stripes have been activated at least once.
        if(MAUSL.GetActivatedTimes("Cart_LeatherStripes") == 0)
            MAUSL.Conv_RemoveOption("5");
    }

    // 2
    public void Conv_J05_Callum_Lv1_Enable_2()
    {
        // The opening lines play only on the first visit to level 1.
        if(MAUSL.Conv_Level_GetChosenTimes("J05_Callum", 1) > 0)
            MAUSL.SkipDialogPhrase(new int[] { 2, 4 });
    }

    // 4
    public void Conv_J05_Callum_Lv1_Enable_4() { }

    // 1
    public void Conv_J05_Callum_Lv1_Ch1_1() { }

    // 2
    public void Conv_J05_Callum_Lv1_Ch1_2() { }

    // 1
    public void Conv_J05_Callum_Lv1_Ch2_1() { }

    // 2
    public void Conv_J05_Callum_Lv1_Ch2_2()
    {
        // The first choice plays the full rows from level 3; later choices show only text,
        // alternating by parity: even counts use level 3 choice 1, odd counts of 3 or more use
        // choice 2.
        int chosenTimes = MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 1, 2);
        if (chosenTimes == 1)
        {
            MAUSL.PlayRows("Conv", "J05_Callum", "Lv3", "Ch3", new int[] { 6, 10 });
        }
        else
        {            
            MAUSL.SkipDialogPhrase(new int[] { 4, 6, 8 });
            MAUSL.InsertRowsTextOnly("Conv", "J05_Callum", "Lv1", "Ch2", new int[] { 4 });

            if (chosenTimes % 2 == 0)
                MAUSL.InsertRowsTextOnly("Conv", "J05_Callum", "Lv3", "Ch1", new int[] { 4, 6, 8, 10 });
            else
                MAUSL.InsertRowsTextOnly("Conv", "J05_Callum", "Lv3", "Ch2", new int[] { 4, 6, 8 });
        }
    }

    // 4
    public void Conv_J05_Callum_Lv1_Ch2_4() { }

    // 6
    public void Conv_J05_Callum_Lv1_Ch2_6() { }

    // 8
    public void Conv_J05_Callum_Lv1_Ch2_8() { }

    // 1
    public void Conv_J05_Callum_Lv1_Ch3_1() { }

    // 2
    public void Conv_J05_Callum_Lv1_Ch3_2() { }

    // 4
    public void Conv_J05_Callum_Lv1_Ch3_4() { }

    // 6
    public void Conv_J05_Callum_Lv1_Ch3_6() { }

    // 8
    public void Conv_J05_Callum_Lv1_Ch3_8() { }

    // 1
    public void Conv_J05_Callum_Lv1_Ch4_1() { }

    // 2
    public void Conv_J05_Callum_Lv1_Ch4_2() { }

    // 4
    public void Conv_J05_Callum_Lv1_Ch4_4() { }

    // 6
    public void Conv_J05_Callum_Lv1_Ch4_6() { }

    // 8
    public void Conv_J05_Callum_Lv1_Ch4_8() { }

    // 10
    public void Conv_J05_Callum_Lv1_Ch4_10() { }

    // 1
    public void Conv_J05_Callum_Lv1_Ch5_1() { }

    // 2
    public void Conv_J05_Callum_Lv1_Ch5_2()
    {
        // If this option has been chosen more than once, skip the last phrases
        if(MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 1, 5) > 1)
            MAUSL.SkipDialogPhrase(new int[] { 8, 10, 12 });
    }

    // 4
    public void Conv_J05_Callum_Lv1_Ch5_4() { }

    // 6
    public void Conv_J05_Callum_Lv1_Ch5_6() { }

    // 8
    public void Conv_J05_Callum_Lv1_Ch5_8() { }

    // 10
    public void Conv_J05_Callum_Lv1_Ch5_10() { }

    // 12
    public void Conv_J05_Callum_Lv1_Ch5_12() { }

    public void Conv_J05_Callum_Lv2() { }

    public void Conv_J05_Callum_Lv2_Ch1_1() { }

    public void Conv_J05_Callum_Lv2_Ch1_2() { }

    public void Conv_J05_Callum_Lv2_Ch1_4()
    {
        // Set even on repeat visits; the keg hotspot's dialog branches on this state.
        MAUSL.SetIncident("J05_CallumSaidKegsRow", "Said", false);

        // On any repeat of this option the two closing phrases are dropped.
        if (MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 2, 1) > 1)
            MAUSL.SkipDialogPhrase(new int[] { 10, 12 });
    }

    public void Conv_J05_Callum_Lv2_Ch1_6() { }

    public void Conv_J05_Callum_Lv2_Ch1_8() { }

    public void Conv_J05_Callum_Lv2_Ch1_10() { }

    public void Conv_J05_Callum_Lv2_Ch1_12() { }

    public void Conv_J05_Callum_Lv2_Ch2_1() { }

    public void Conv_J05_Callum_Lv2_Ch2_2() { }

    public void Conv_J05_Callum_Lv2_Ch2_4()
    {
        // On any repeat, the last four phrases of this answer are skipped.
        if (MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 2, 2) > 1)
            MAUSL.SkipDialogPhrase(new int[] { 8, 10, 12, 14 });
    }

    public void Conv_J05_Callum_Lv2_Ch2_6() { }

    public void Conv_J05_Callum_Lv2_Ch2_8() { }

    public void Conv_J05_Callum_Lv2_Ch2_10() { }

    public void Conv_J05_Callum_Lv2_Ch2_12() { }

    public void Conv_J05_Callum_Lv2_Ch2_14() { }

    public void Conv_J05_Callum_Lv3() { }

    public void Conv_J05_Callum_Lv3_Ch1_1() { }

    public void Conv_J05_Callum_Lv3_Ch1_2()
    {
        // On any repeat, phrases 8 and 10 are skipped.
        if (MAUSL.Conv_Option_GetChosenTimes("J05_Callum", 3, 1) > 1)
            MAUSL.SkipDialogPhrase(new int[] { 8, 10 });
    }

    public void Conv_J05_Callum_Lv3_Ch1_4() { }

    public void Conv_J05_Callum_Lv3_Ch1_6() { }

    public void Conv_J05_Callum_Lv3_Ch1_8() { }

    public void Conv_J05_Callum_Lv3_Ch1_10() { }

    public void Conv_J05_Callum_Lv3_Ch2_1() { }

    public void Conv_J05_Callum_Lv3_Ch2_2() { }

    public void Conv_J05_Callum_Lv3_Ch2_4() { }

    public void Conv_J05_Callum_Lv3_Ch2_6() { }

    public void Conv_J05_Callum_Lv3_Ch2_8() { }

    public void Conv_J05_Callum_Lv3_Ch3_1() { }

    public void Conv_J05_Callum_Lv3_Ch3_2() { }

    public void Conv_J05_Callum_Lv3_Ch3_6() { }

    public void Conv_J05_Callum_Lv3_Ch3_10() { }
}
