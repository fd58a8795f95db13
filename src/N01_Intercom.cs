/*
 * Handles the rows of the intercom conversation that N01 loads; most rows need no action. Opening
 * the conversation unlocks the input that was locked during Pauline's walk to the intercom.
 * Branches Ch2 and Ch3 end by replaying Ch1's rows 12 and 14, so every branch reaches Ch1_14. That
 * row fades out, exits the conversation, plays the closing video, opens the next scene and fades
 * out the Paris ambience started by N01.
 */
using System.Collections;
using UnityEngine;

public class N01_Intercom : MonoBehaviour
{
    public void Conv_N01_Intercom()
    {
    }

    public void Conv_N01_Intercom_OnOpen()
    {
        MAUSL.UnlockInputAndShowCursor();
    }

    public void Conv_N01_Intercom_Lv1()
    {
    }

    public void Conv_N01_Intercom_Lv1_Enable_2()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_1()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_2()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_4()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_6()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_8()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_10()
    {
        // Registers WaitForASecond to run when the current row finishes playing.
        MAUSL.ExecuteOnCurrentRowEnds(new MAUDialogManager.OnCurrentRowEndsType(this.WaitForASecond));
    }

    private void WaitForASecond()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_12()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch1_14()
    {
        base.StartCoroutine(this.OutroN01());
    }

    private IEnumerator OutroN01()
    {
        // Input stays locked through the video and the scene change; the conversation exits only
        // after the fade-out has started.
        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        MAUSL.Conv_Exit();
        yield return new WaitForSeconds(0.5f);
        yield return base.StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VN_AmandaGunPauline", true, string.Empty, string.Empty, string.Empty));
        MAUSL.OpenScene("N08_ThisIsTheEnd|0", false);
        // Fades the Paris ambience to zero over two seconds, after the scene switch has been
        // requested.
        MAUSL.FadeSound(MAUSoundType.Ambience, "Paris", 0f, 2f);
        yield break;
    }

    public void Conv_N01_Intercom_Lv1_Ch2_1()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch2_2()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch2_4()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch2_6()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch2_8()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch2_10()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch2_14()
    {
        // Rejoins the Ch1 branch at rows 12 and 14 so this choice also ends in the outro.
        MAUSL.PlayRows("Conv", "N01_Intercom", "Lv1", "Ch1", new int[]
        {
            12,
            14
        });
    }

    public void Conv_N01_Intercom_Lv1_Ch3_1()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch3_2()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch3_4()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch3_6()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch3_8()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch3_10()
    {
    }

    public void Conv_N01_Intercom_Lv1_Ch3_14()
    {
        MAUSL.PlayRows("Conv", "N01_Intercom", "Lv1", "Ch1", new int[]
        {
            12,
            14
        });
    }
}
