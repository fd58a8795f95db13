/*
 * Drives the conversation "Conv_N07_Boris" from the GameObject that also carries N07. Handlers
 * named by level, choice and row choose phrases from incident states and from how often the
 * conversation, levels and options have been chosen. Two fields carry state between calls:
 * enterToGiveInfoTaupe, set by N07 when InfoTaupe is given, makes the opening jump into level 1
 * choice 2, and lv1OnOpenSaid stops the level 1 intro from repeating within one opening. On the
 * first conversation, an exit callback plays level 2 rows. Choice 2 row 90 and level 2 row 90 end
 * the conversation, and the former can leave toward N05 through N07.GoToN05WithPauline.
 */
using UnityEngine;


public class N07_Boris : MonoBehaviour {

    /// <summary>
    /// Set by N07.N07_Boris_OnOpen_InfoTaupe_2 and read in Conv_N07_Boris_OnOpen. It is cleared
    /// only in Conv_N07_Boris_Lv1_Ch2_90.
    /// </summary>
    public bool enterToGiveInfoTaupe = false;
    /// <summary>
    /// Reset on every opening and set after the first run of Lv1 Enable_2, so the intro phrases
    /// play at most once per opening.
    /// </summary>
    bool lv1OnOpenSaid = false;

    public void Conv_N07_Boris()
    {



    }

    #region Events Action

    private void OnDestroy()
    {
        // Drops the exit callback so the controller no longer holds OnConversationExitFirstTime,
        // which points at this destroyed component.
        MAUWorld.Instance.UIController.ConversationController.OnConversationExit = null;
    }

    #endregion

    #region .oO Scene Actions Functions Oo.
    public void Conv_N07_Boris_OnOpen()
    {
        lv1OnOpenSaid = false;
        MAUSL.UnlockInputAndShowCursor();
        // The exit callback is set only when the conversation's activation count is exactly 1.
        if (MAUSL.Conv_GetActivatedTimes("N07_Boris") == 1)
        {
            MAUWorld.Instance.UIController.ConversationController.OnConversationExit = OnConversationExitFirstTime;
        }

        if (enterToGiveInfoTaupe == true)
        {
            // Flushes any queued dialog, passes -2 as the next level, and plays the Lv1 Ch2 rows
            // with rows 1 and 2 excluded. This brings in the row 4 handler, which picks phrases by
            // Boris's status.
            MAUDialogManager.Instance.FlushQueue();
            MAUDialogManager.Instance.SetNextConversationLevel(-2);
            MAUSL.PlayRowsBut("Conv", "N07_Boris", "Lv1", "Ch2", new int[] { 1, 2 });
        }
    }

    void OnConversationExitFirstTime()
    {
        // Runs after the first conversation is left. It queues the Lv2 Enable rows and clears the
        // options before playing them. Lv2 Enable_90 then marks RaddishN Lost and exits.
        MAUSL.PlayRows("Conv", "N07_Boris", "Lv2", "Enable");
        MAUWorld.Instance.UIController.ConversationController.RemoveOptions();
        MAUSL.PlayDialog();
    }
    public void Conv_N07_Boris_Lv1()
    {
        if (MAUSL.CheckIncidentState("N00_InfoTaupe", "NotAvailable"))
        {
            // Option 2 is offered only when InfoTaupe is in some state other than NotAvailable.
            MAUSL.Conv_RemoveOption("2");
        }
    }
    public void Conv_N07_Boris_Lv1_Enable_2()
    {
        // The long intro plays only on the first activation while level 1 has never been chosen.
        // AwakeTied keeps phrase 6 and AwakeUntied drops it. Any other status makes no call here.
        // Later visits keep only 18 and 20.
        if (MAUSL.Conv_GetActivatedTimes("N07_Boris") == 1
            && MAUSL.Conv_Level_GetChosenTimes("N07_Boris", 1) == 0
        )
        {
            switch (MAUSL.GetCurrentIncidentState("N07_BorisStatus"))
            {
                case "AwakeTied":
                    MAUSL.KeepPhrase(new int[] { 2, 4, 6, 8, 10, 12, 14, 16 });
                    break;
                case "AwakeUntied":
                    MAUSL.KeepPhrase(new int[] { 2, 4, 8, 10, 12, 14, 16 });
                    break;
            }
        }
        else
        {
            MAUSL.KeepPhrase(new int[] { 18, 20 });
        }

        if (lv1OnOpenSaid)
        {
            // On a second Lv1 entry within one opening, every intro phrase, 2 through 20, is
            // skipped.
            MAUSL.SkipDialogPhrase(new int[] { 2, 4, 6, 8, 10, 12, 14, 16, 18, 20 });
        }
        lv1OnOpenSaid = true;
    }
    public void Conv_N07_Boris_Lv1_Enable_4()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_6()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_8()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_10()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_12()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_14()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_16()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_18()
    {
    }
    public void Conv_N07_Boris_Lv1_Enable_20()
    {
    }


    public void Conv_N07_Boris_Lv1_Ch1_1()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_2()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_4()
    {
        // No tapar la boca, antes de pasar por aquí si se pasó por la línea cuarta para pedir ayuda (no tomarla como que se eligió)
        if (MAUSL.Conv_Option_GetChosenTimes("N07_Boris", 1, 1) > 1)
        {
            MAUSL.KeepPhrase(new int[] { 8, 10 });
        }
    }
    public void Conv_N07_Boris_Lv1_Ch1_6()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_8()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_10()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_12()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_14()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_16()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_18()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_20()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_22()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch1_24()
    {
    }



    public void Conv_N07_Boris_Lv1_Ch2_1()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_2()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_4()
    {
        // Está despierto a medias y sólo tiene atado las muñecas
        switch (MAUSL.GetCurrentIncidentState("N07_BorisStatus"))
        {
            case "AwakeTied":
                // Phrase 14 is added only after option 1 of level 1 has been chosen at least once.
                // Compared with the AwakeTied lists, the AwakeUntied lists replace 18 with 22.
                if (MAUSL.Conv_Option_GetChosenTimes("N07_Boris", 1, 1) == 0)
                {
                    MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 16, 18, 20, 90 });
                }
                else
                {
                    MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 14, 16, 18, 20, 90 });
                }
                break;
            case "AwakeUntied":
                if (MAUSL.CheckIncidentState("N05_Door", "Closed"))
                {
                    if (MAUSL.Conv_Option_GetChosenTimes("N07_Boris", 1, 1) == 0)
                    {
                        MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 16, 20, 22, 90 });
                    }
                    else
                    {
                        MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 14, 16, 20, 22, 90 });
                    }
                }
                else
                {
                    if (MAUSL.Conv_Option_GetChosenTimes("N07_Boris", 1, 1) == 0)
                    {
                        MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 16, 20, 22, 90 });
                    }
                    else
                    {
                        MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 14, 16, 20, 22, 90 });
                    }
                }
                break;
        }

    }
    public void Conv_N07_Boris_Lv1_Ch2_6()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_8()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_10()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_12()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_14()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_16()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_18()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_20()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_22()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch2_90()
    {
        // For an untied Boris, the flag is cleared, input is locked, the conversation is exited
        // and N07's exit is started, with ending true when the door is Opened. The coroutine runs
        // on this component, so it stops if this component is destroyed. For a tied Boris, the
        // conversation is exited only when the InfoTaupe flag is set; otherwise it continues.
        if (MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeUntied"))
        {  
            enterToGiveInfoTaupe = false;
            MAUSL.LockInputAndHideCursor();
            MAUSL.Conv_Exit();
            StartCoroutine(((N07)GetComponent("N07")).GoToN05WithPauline(MAUSL.CheckIncidentState("N05_Door", "Opened")));
        }
        else if(enterToGiveInfoTaupe == true)
        {
            enterToGiveInfoTaupe = false;
            MAUSL.Conv_Exit();
        }
    }

    public void Conv_N07_Boris_Lv1_Ch3_1()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_2()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_4()
    {
        // Phrase 10 is kept only if option 1 has been chosen and option 2 never has. For example,
        // counts 1 and 0 include 10, while counts 1 and 1 omit it.
        if (MAUSL.Conv_Option_GetChosenTimes("N07_Boris", 1, 1) > 0
            && MAUSL.Conv_Option_GetChosenTimes("N07_Boris", 1, 2) == 0
        )
        {
            MAUSL.KeepPhrase(new int[] { 4, 6, 8, 10, 12, 14, 16 });
        }
        else
        {
            MAUSL.KeepPhrase(new int[] { 4, 6, 8, 12, 14, 16 });
        }
    }
    public void Conv_N07_Boris_Lv1_Ch3_6()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_8()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_10()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_12()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_14()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch3_16()
    {
    }



    public void Conv_N07_Boris_Lv1_Ch4_1()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch4_2()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch4_4()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch4_6()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch4_8()
    {
    }



    public void Conv_N07_Boris_Lv1_Ch5_1()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch5_2()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch5_4()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch5_6()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch5_8()
    {
    }
    public void Conv_N07_Boris_Lv1_Ch5_10()
    {
    }



    public void Conv_N07_Boris_Lv2()
    {
    }
    public void Conv_N07_Boris_Lv2_Enable_4()
    {
    }
    public void Conv_N07_Boris_Lv2_Enable_90()
    {
        // Marking RaddishN Lost lets EnableHotspotsAccordingBorisStatus in N07 show Boris_Raddish
        // for an untied Boris. The animators are refreshed before the conversation is exited.
        MAUSL.SetIncident("N00_RaddishN", "Lost", false);
        ((N07)GetComponent("N07")).UpdateBorisAnimator();
        MAUSL.Conv_Exit();
    }


    public void Conv_N07_Boris_Lv2_Ch1_2()
    {
    }
    #endregion
}
