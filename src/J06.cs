/*
 * When opened, waits one second, locks input, fades in and plays VJ_Intro0 full-screen. Once that
 * coroutine finishes, it loads the Conv_J06_Intro conversation with exit-by-click disabled.
 */
using UnityEngine;
using System.Collections;

public class J06 : MonoBehaviour
{
    MAUViewportVideo videoVJIntro;

    public void J06_OnOpen()
    {
        StartCoroutine(BeforeConversation());
    }

    IEnumerator BeforeConversation()
    {
        yield return new WaitForSeconds(1f);
        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.Veil.FadeIn(0.3f);
        yield return StartCoroutine(MAUSL.ShowVideoFullScreenConv_Coroutine("VJ_Intro0", true));
        MAUSL.Conv_Load("Conv_J06_Intro");
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
    }

    public void J06_OnOpen_OnOpen() { }

    public void J06_OnOpen_OnOpen_Enable_90() { }

}
