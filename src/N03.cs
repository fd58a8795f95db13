/*
 * Plays the video transitions around the Baxter conversations. The intro loads Conv_N03_Baxter,
 * the return loads Conv_N03_Treason, and the outro hands the next level to player 1 and opens the
 * hacking scene. Each one locks input before its full-screen video.
 */
using System.Collections;
using UnityEngine;

public class N03 : MonoBehaviour
{
    public void N03_OnOpen()
    {
        MAUSL.SetProgressIncident("NP_BeginN03");
        base.StartCoroutine(this.IntroN03());
    }

    public void N03_OnOpen_OnOpen()
    {
    }

    private IEnumerator IntroN03()
    {
        MAUSL.PlaySound(MAUSoundType.Music, "N03_Baxter", false, 0f);
        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
        // An instant fade-out followed by a 0.3 s fade-in starts the scene from black.
        MAUWorld.Instance.Veil.FadeOut(0f, 0f);
        MAUWorld.Instance.Veil.FadeIn(0.3f);
        yield return base.StartCoroutine(MAUSL.ShowVideoFullScreenConv_Coroutine("VN_IntroN03", true, string.Empty, string.Empty, string.Empty));
        MAUSL.Conv_Load("Conv_N03_Baxter");
    }

    public void ExecuteBacktoN03()
    {
        // Switches the music from the N03_LittleVic track, started in N03_Baxter, back to
        // N03_Baxter.
        MAUSL.SuspendMusic("N03_LittleVic");
        MAUSL.RestoreMusic("N03_Baxter");
        base.StartCoroutine(this.BacktoN03());
    }

    private IEnumerator BacktoN03()
    {
        MAUSL.LockInputAndHideCursor();
        yield return base.StartCoroutine(MAUSL.ShowVideoFullScreenConv_Coroutine("VN_BacktoN03", true, string.Empty, string.Empty, string.Empty));
        MAUSL.Conv_Load("Conv_N03_Treason");
    }

    public void ExecuteOutroN03()
    {
        base.StartCoroutine(this.OutroN03());
    }

    private IEnumerator OutroN03()
    {
        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        MAUSL.SuspendMusic("N03_Baxter");
        yield return base.StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VN_BaxterDies", true, string.Empty, string.Empty, string.Empty));
        // Re-enables click-to-exit, which the intro and N03_Baxter turned off.
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = true;
        yield return new WaitForSeconds(2f);
        MAUWorld.Instance.GiveNextLevelControlToPlayerNumber(1);
        MAUSL.OpenScene("H02_HackingBaxter|0", true);
        yield break;
    }
}
