/*
 * Handles the Conv_J06_Intro conversation, with methods named by level, choice and row. Opening
 * the conversation unlocks input. The final row of each of the four level-1 choices waits until
 * the row ends and then checks whether to move to level 2. Level 2's row 16 replaces VJ_Intro0
 * with VJ_Intro1 and watches that video's state to leave the conversation and then the scene.
 */
using UnityEngine;

public class J06_Intro : MonoBehaviour
{
    public void Conv_J06_Intro() { }

    public void Conv_J06_Intro_OnOpen()
    {
        // Gives back the input that J06 locked before the intro video.
        MAUSL.UnlockInputAndShowCursor();
    }

    public void Conv_J06_Intro_Lv1() { }

    public void Conv_J06_Intro_Lv1_Ch1_1() { }

    public void Conv_J06_Intro_Lv1_Ch1_2() { }

    public void Conv_J06_Intro_Lv1_Ch1_4() { }

    public void Conv_J06_Intro_Lv1_Ch1_6() { }

    public void Conv_J06_Intro_Lv1_Ch1_8() { }

    public void Conv_J06_Intro_Lv1_Ch1_10()
    {
        MAUSL.ExecuteOnCurrentRowEnds(CheckSaidRowsForLv2);
    }

    public void Conv_J06_Intro_Lv1_Ch2_1() { }

    public void Conv_J06_Intro_Lv1_Ch2_2() { }

    public void Conv_J06_Intro_Lv1_Ch2_4() { }

    public void Conv_J06_Intro_Lv1_Ch2_6() { }

    public void Conv_J06_Intro_Lv1_Ch2_8()
    {
        MAUSL.ExecuteOnCurrentRowEnds(CheckSaidRowsForLv2);
    }

    public void Conv_J06_Intro_Lv1_Ch3_1() { }

    public void Conv_J06_Intro_Lv1_Ch3_2() { }

    public void Conv_J06_Intro_Lv1_Ch3_4() { }

    public void Conv_J06_Intro_Lv1_Ch3_6() { }

    public void Conv_J06_Intro_Lv1_Ch3_8() { }

    public void Conv_J06_Intro_Lv1_Ch3_10() { }

    public void Conv_J06_Intro_Lv1_Ch3_12()
    {
        MAUSL.ExecuteOnCurrentRowEnds(CheckSaidRowsForLv2);
    }

    public void Conv_J06_Intro_Lv1_Ch4_1() { }

    public void Conv_J06_Intro_Lv1_Ch4_2() { }

    public void Conv_J06_Intro_Lv1_Ch4_4() { }

    public void Conv_J06_Intro_Lv1_Ch4_6() { }

    public void Conv_J06_Intro_Lv1_Ch4_8() { }

    public void Conv_J06_Intro_Lv1_Ch4_10()
    {
        MAUSL.ExecuteOnCurrentRowEnds(CheckSaidRowsForLv2);
    }

    /// <summary>
    /// Check which lines in Lv1 have been said to continue the conversation or not
    /// </summary>
    void CheckSaidRowsForLv2()
    {
        // Level 2 needs options 1 and 3 both chosen, plus at least one of 2 or 4. For example,
        // choosing 1 and 3 leaves level 1 in place, and then choosing 4 sets level 2.
        if(MAUSL.Conv_Option_GetChosenTimes("J06_Intro", 1, 1) > 0 && MAUSL.Conv_Option_GetChosenTimes("J06_Intro", 1, 3) > 0)
            if(MAUSL.Conv_Option_GetChosenTimes("J06_Intro", 1, 2) > 0 || MAUSL.Conv_Option_GetChosenTimes("J06_Intro", 1, 4) > 0)
                MAUSL.Conv_SetNextLevel(2);
    }

    public void Conv_J06_Intro_Lv2() { }
    
    public void Conv_J06_Intro_Lv2_Enable_2() { }
    
    public void Conv_J06_Intro_Lv2_Enable_4() { }
    
    public void Conv_J06_Intro_Lv2_Enable_6() { }
    
    public void Conv_J06_Intro_Lv2_Enable_8() { }
    
    public void Conv_J06_Intro_Lv2_Enable_10() { }
    
    public void Conv_J06_Intro_Lv2_Enable_12() { }
    
    public void Conv_J06_Intro_Lv2_Enable_14() { }

    public void Conv_J06_Intro_Lv2_Enable_16()
    {
        // The video swap waits until row 16 has finished.
        MAUSL.ExecuteOnCurrentRowEnds(CloseConvAndContinueVideoOnRowEnds);
    }

    // From 16
    public void CloseConvAndContinueVideoOnRowEnds()
    {
        MAUSL.LockInputAndHideCursor();
        // Closes the first intro video before the second one starts.
        MAUSL.CloseViewport("VJ_Intro0", false);
        MAUViewportVideo video = MAUWorld.Instance.ShowVideoFullScreenFromMAUSL("VJ_Intro1");

        if (video != null)
        {
            // These settings and the listener are applied only when a video object comes back.
            video.AvoidAutoclose = true;
            video.AllowSkip = true;
            video.CameraDepth = -1f;
            MAUMessaging.AddListener(GameEvent.VideoStateChange, OnVideoStateChange);
        }
    }

    bool OnVideoStateChange(GameEvent gameEvent, object[] param)
    {
        // Events without parameters are ignored, and videos other than VJ_Intro1 fall through the
        // name check.
        if (param.Length > 0)
        {
            MAUViewportVideo video = (MAUViewportVideo)param[0];

            if (video.VideoName == "VJ_Intro1")
            {
                // Leaves the conversation as soon as VJ_Intro1 starts playing.
                if(video.VideoState == VideoState.Playing)
                    MAUSL.Conv_Exit();
                else if (video.VideoState == VideoState.End)
                {
                    // Unsubscribing at End stops later state changes from opening the scene again.
                    // Exit-by-click is turned back on before J04_ChurchOutside|3 opens.
                    MAUMessaging.RemoveListener(GameEvent.VideoStateChange, OnVideoStateChange);
                    MAUSL.PlaySound(MAUSoundType.Music, "Scotland");
                    MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;
                    MAUSL.OpenScene("J04_ChurchOutside|3", false);
                }
            }
        }

        return false;
    }
}
