/*
 * Handlers for the Conv_I01_Kovac conversation, which I01 loads when the VI_Kovak1 video ends.
 * Opening it releases the input lock taken before that video; level 1 skips phrases depending on
 * options already chosen, and the last row of each level 2 chapter calls ShouldGoToLv3, which
 * moves on to level 3 once all four level 2 options have been chosen. Row 90 of level 3 plays
 * VI_Kovak2, and its state listener exits the conversation when the video starts and opens
 * I06_NYhotel_Sunset|0 when it ends.
 */
using UnityEngine;

public class I01_Kovac : MonoBehaviour
{
    /// <summary>
    /// Row 90 of level 3 declares a local of the same name, so that method does not assign this
    /// field.
    /// </summary>
    public MAUViewportVideo VideoI01;

    #region Family Briefing 
    public void Conv_I01_Kovac()
    {

    }

    public void Conv_I01_Kovac_OnOpen()
    {
        // The conversation is loaded while input is still locked from I01, so it is released here
        // on open.
        MAUSL.UnlockInputAndShowCursor();
    }
    #endregion

    #region Level 1
    public void Conv_I01_Kovac_Lv1()
    {
    }

    public void Conv_I01_Kovac_Lv1_Enable_2()
    {

    }

    public void Conv_I01_Kovac_Lv1_Enable_4()
    {


    }

    public void Conv_I01_Kovac_Lv1_Enable_6()
    {
        // If level 1 has been chosen before, phrases 6 and 8 are skipped, so returning to it does
        // not repeat them.
        if ( MAUSL.Conv_Level_GetChosenTimes("I01_Kovac",1) > 0 ) 
        {
            MAUSL.SkipDialogPhrase(6,8);
        }
    }

    public void Conv_I01_Kovac_Lv1_Enable_8()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch1_1()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch1_2()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch1_4()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch1_6()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch1_8()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch1_10()
    {

    }

    //Check if in previous phrase has been used Angry or Surprised or Puzzled phrases
    public void Conv_I01_Kovac_Lv1_Ch1_12()
    {
        // I don't know what to think, it's all the same to me
        if (MAUSL.Conv_Option_GetChosenTimes("I01_Kovac", 1, 2) > 0
            || MAUSL.Conv_Option_GetChosenTimes("I01_Kovac", 1, 3) > 0)
        {
            // Choosing option 2 or 3 in level 1 skips phrase 12; if neither was chosen, it plays.
            MAUSL.SkipDialogPhrase(12);

        }
    }

    public void Conv_I01_Kovac_Lv1_Ch1_14()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_1()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_2()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_4()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_6()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_8()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_10()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_12()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_14()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch2_16()
    {

    }

    //Check if the player was "Surprised" or Angry or "Unfaithful" in previous chapter
    public void Conv_I01_Kovac_Lv1_Ch2_18()
    {
        // and i think Im gonna need some advice
        if (MAUSL.Conv_Option_GetChosenTimes("I01_Kovac", 1, 1) > 0 ||
            MAUSL.Conv_Option_GetChosenTimes("I01_Kovac", 1, 3) > 0)
        {
            // Having chosen option 1 or 3 of level 1 skips phrase 20 at the end of chapter 2.
            MAUSL.SkipDialogPhrase(20);
        }
    }

    public void Conv_I01_Kovac_Lv1_Ch2_20()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_1()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_2()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_4()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_6()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_8()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_10()
    {

    }

    public void Conv_I01_Kovac_Lv1_Ch3_12()
    {


    }
    #endregion

    #region Level 2
    public void Conv_I01_Kovac_Lv2()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_1()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_2()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_4()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_6()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_8()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_10()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_12()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_14()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch1_16()
    {

    }

    //LAST
    public void Conv_I01_Kovac_Lv2_Ch1_18()
    {
        // Every level 2 chapter calls the check on its last row, so the switch to level 3 happens
        // right after whichever chapter completes the set.
        ShouldGoToLv3();

    }

    public void Conv_I01_Kovac_Lv2_Ch2_1()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_2()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_4()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_6()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_8()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_10()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_12()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch2_14()
    {

    }

    //LAST
    public void Conv_I01_Kovac_Lv2_Ch2_16()
    {
        ShouldGoToLv3();
    }

    public void Conv_I01_Kovac_Lv2_Ch3_1() 
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch3_2()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch3_4()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch3_6()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch3_8()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch3_10()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch3_12()
    {
        ShouldGoToLv3();
    }

    public void Conv_I01_Kovac_Lv2_Ch4_1()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch4_2()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch4_4()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch4_6()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch4_8()
    {

    }

    public void Conv_I01_Kovac_Lv2_Ch4_10()
    {

    }

    //LAST
    public void Conv_I01_Kovac_Lv2_Ch4_12()
    {
        ShouldGoToLv3();
    }

    //
    // Check if the four chapters have been completed, if so skip the dialog and move to level 3
    //
    void ShouldGoToLv3()
    {
        // Counts level 2 options 1 to 4 in order and stops at the first never chosen, so the count
        // reaches 4 only when all four were chosen; with 1, 2 and 4 chosen it stops at 2 and the
        // level stays, and the order they were chosen in does not matter.
        int iUsedOptions = 0;
        for (int i = 1; i < 5; i++)
        {
            if (MAUSL.Conv_Option_GetChosenTimes("I01_Kovac", 2, i) > 0)
            {
                iUsedOptions++;
            }
            else
            {
                break;
            }
        }

        if (iUsedOptions == 4)
        {
            MAUSL.Conv_SetNextLevel(ConversationLevel.Three);
        }
    }
    #endregion

    #region Level 3
    public void Conv_I01_Kovac_Lv3()
    {

    }

    public void Conv_I01_Kovac_Lv3_Enable_2()
    {

    }

    public void Conv_I01_Kovac_Lv3_Enable_4()
    {

    }

    public void Conv_I01_Kovac_Lv3_Enable_6()
    {

    }

    public void Conv_I01_Kovac_Lv3_Enable_8()
    {

    }

    public void Conv_I01_Kovac_Lv3_Enable_90()
    {
        // Input is locked for the closing video, and the VI_Kovak1 viewport left open by I01 is
        // closed before VI_Kovak2 is shown.
        MAUSL.LockInputAndHideCursor();
        
        MAUSL.CloseViewport("VI_Kovak1", false);
        MAUViewportVideo VideoI01 = MAUWorld.Instance.ShowVideoFullScreenFromMAUSL("VI_Kovak2", string.Empty, string.Empty, string.Empty);

        //avoid mask show
        if (VideoI01 != null)
        {
            // As with VI_Kovak1 in I01, the video is kept from closing itself, can be skipped and
            // gets camera depth -1; the listener is registered only if the video was created.
            VideoI01.m_AutoClose = false;
            VideoI01.AvoidAutoclose = true;
            VideoI01.AllowSkip = true;
            VideoI01.CameraDepth = -1;//debe ocultar to do y mostrar solo los objetos en la layer especificada

            MAUMessaging.AddListener(GameEvent.VideoStateChange, OnVideoStateChange, false);
        }

    }

    bool OnVideoStateChange(GameEvent gameEvent, object[] param)
    {
        if (param.Length > 0)
        {
            MAUViewportVideo vp = (MAUViewportVideo)param[0];
            if (vp.VideoName == "VI_Kovak2")
            {
                if (vp.VideoState == VideoState.Playing)
                {
                    // The conversation is exited as soon as the video reports Playing.
                    MAUSL.Conv_Exit();
                }
                else if (vp.VideoState == VideoState.End)
                {
                    // On End the listener removes itself, the viewport closes, click-to-exit
                    // turned off in I01 is turned back on, and I06_NYhotel_Sunset|0 is opened.
                    MAUMessaging.RemoveListener(GameEvent.VideoStateChange, OnVideoStateChange);
                    MAUViewportManager.Instance.CloseViewport("VI_Kovak2", true);

                    MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;//To be able to click on the door

                    MAUSL.OpenScene("I06_NYhotel_Sunset|0",false);
                }
            }
        }

        return false;
    }
    #endregion
}
