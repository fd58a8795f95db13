using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Using namespaces of MADPlatform

/// <summary>
/// This class contains the I01_Intro Scene methods.
/// </summary>
public class I01 : MonoBehaviour 
{
    private MAUViewportVideo VideoI01;
    private bool bIsPhoneConvOver = false;

    public void I01_OnOpen()
    {
        MAUSL.PlaySound(MAUSoundType.Music, "Amanda", false, 0f);
        
        MAUSL.SetProgressIncident("IP_EntersInKovakConversation");
        // The fade runs over 3 seconds while input is locked, so nothing can be clicked before the
        // call starts.
        MAUWorld.Instance.Veil.FadeIn(3.0f);

        MAUSL.LockInputAndHideCursor();

        StartCoroutine(ShowPhoneCall());
    }

    IEnumerator ShowPhoneCall()
    {
        yield return StartCoroutine(MAUSL.ShowVideoFullScreenConv_Coroutine("VI_Kovak0", true, string.Empty, string.Empty, string.Empty));

        // Automatically show call conv, disable inventory and animate actor to the clock
        MAUSL.UnlockInputAndShowCursor();
        // Opening a hotspot animates from the last click position, so a fixed point is set before
        // opening it from code.
        MAUUtils.LastClickPosition = new Vector2(560f, 528f);//Added so the Open Hotspot Anim happens

        MAUSL.OpenHotspot("PhoneCall", true);
    }

    public void I01_OnOpen_OnOpen()
    {

    }

    //Cannot be used here becaus the player should be able to click while that.
    public void I01_OnOpen_OnOpen_Enable_90()
    {

    }

    public void I01_PhoneCall() //open
    {

    } 

    public void I01_PhoneCall_OnOpen()
    {
    }

    public void I01_PhoneCall_OnOpen_Enable_2()
    {
        // Rows 2 and 8 fix the balloon peak, and rows 4, 6 and 10 fix the balloon position at 500,
        // 60, for the voices on the call.
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.TopLeft;
    }

    public void I01_PhoneCall_OnOpen_Enable_4()
    {
        MAUDialogManager.Instance.FixedPosition = new Vector2(500, 60);
    }

    public void I01_PhoneCall_OnOpen_Enable_6()
    {
        MAUDialogManager.Instance.FixedPosition = new Vector2(500, 60);
    }

    public void I01_PhoneCall_OnOpen_Enable_8()
    {
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.TopLeft;
    }

    public void I01_PhoneCall_OnOpen_Enable_10()
    {
        MAUDialogManager.Instance.FixedPosition = new Vector2(500, 60);
    }

    public void I01_PhoneCall_OnOpen_Enable_90()
    {
        // Turns off the high-pass filter on this voice once the call part ends.
        MAUWorld.Instance.SoundController.GetVoice("KOVAC").gameObject.GetComponent<AudioHighPassFilter>().enabled = false;

        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
       
        // The previous video viewport is closed before the next one opens.
        MAUSL.CloseViewport("VI_Kovak0", false);//cannot be null if no breaks
        VideoI01 = MAUWorld.Instance.ShowVideoFullScreenFromMAUSL("VI_Kovak1", string.Empty, string.Empty, string.Empty);

        //avoid mask show
        if (VideoI01 != null)
        {
            // With autoclose off, the video stays up after it ends until the End handling shows
            // its last frame.
            VideoI01.m_AutoClose = false;
            VideoI01.AvoidAutoclose = true;
            VideoI01.AllowSkip = true;
            VideoI01.CameraDepth = -1;//debe ocultar to do y mostrar solo los objetos en la layer especificada

            // The listener is added only if the video was created, and it is removed again when
            // the video reaches End.
            MAUMessaging.AddListener(GameEvent.VideoStateChange, OnVideoStateChange, false);
        }
    }

    //
    //For disable control of the player after the Kovak video finishes
    //
    bool OnVideoStateChange(GameEvent gameEvent, object[] param)
    {
        if (param.Length > 0)
        {
            MAUViewportVideo vp = (MAUViewportVideo)param[0];
            if (vp.VideoName == "VI_Kovak1")
            {
                if (vp.VideoState == VideoState.Playing)
                {
                    // The veil must follow the video camera before it hides, or it would fade on
                    // the wrong camera.
                    MAUWorld.Instance.Veil.mainCamera = VideoI01.videoPlayer.GetCamera();
                    MAUSL.CloseViewport("PhoneCall_VP", true);
                    
                    MAUWorld.Instance.HideVeil(0.3f,true);//this will hide the vp Phonecall_VP
                }
                else if (vp.VideoState == VideoState.End)
                {
                    MAUWorld.Instance.Veil.SetLastFrameOfVideo("VI_Kovak1"); 
                    MAUMessaging.RemoveListener(GameEvent.VideoStateChange, OnVideoStateChange);
                    // Loading the conversation only at End keeps it from starting over the video.
                    MAUSL.Conv_Load("Conv_I01_Kovac");
                }
            }
        }

        // Returning false leaves the event to any other listeners.
        return false;
    }
}
