using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// MonoBehaviour whose public methods are named from item, event and row parts, matching the parts
/// passed to MAUSL.PlayRows below (for example "AfterVBSmartphone", "OnOpen", "Enable", row 10 and
/// B00_AfterVBSmartphone_OnOpen_Enable_10). State shared between the handlers lives in incidents
/// read and written through MAUSL, not in fields.
/// </summary>
public class B00 : MonoBehaviour
{
    private GameObject goVBPaulineShower;

    /// <summary>
    /// Holds the GameObject of the full-screen smartphone video viewport created in
    /// ViewSmartphoneVideo.
    /// </summary>
    private GameObject goVBSmartphone;

    /// <summary>
    /// Target that the "Pauline_Towel" character walks to, and that the player turns towards, in
    /// OnPaulineArrives.
    /// </summary>
    public Transform m_mirrorPosition;

    /// <summary>
    /// Must carry MAUPlayer and NavMeshAgent components, which B01_PaulineAppears uses to move it.
    /// </summary>
    public GameObject pauline;

    /// <summary>
    /// Its position and rotation are copied onto pauline before the shower video plays.
    /// </summary>
    public Transform paulineShowerPosition;

    /// <summary>
    /// Set by OnEndDialog and polled each frame by OnPaulineArrives; nothing in this class resets
    /// it, so it stays true once set.
    /// </summary>
    private bool dialogEnd;

    private void Start()
    {
        // Runs CheckReminder at once and then every 10 seconds until CheckReminder cancels itself.
        base.InvokeRepeating("CheckReminder", 0f, 10f);
    }

    private void CheckReminder()
    {
        // The empty branch skips this tick without cancelling, so polling keeps retrying while the
        // world is not loaded or the incident is absent.
        if (!MAUWorld.isLoaded || !MAUWorld.Instance.HasIncident("B01_Reminder"))
        {
        }
        else if (MAUSL.CheckIncidentState("B01_Reminder", "NotViewed"))
        {
            // While the reminder is NotViewed, every tick beeps and vibrates, so the alert repeats
            // every 10 seconds.
            MAUSL.PlaySoundOnce(MAUSoundType.FX, "B_BEEP_MSG_RECIBIDO", false, 0f, 0.5f, false);
            MAUGamePad.Instance.Vibrate(MAUGamePad.VibrationMotor.Small, 0.5f, 0.2f);
        }
        else if (MAUSL.CheckIncidentState("B01_Reminder", "Viewed"))
        {
            // B00_SmartphoneB_Screen_Enable_2 sets Viewed, which stops the polling; any other
            // state keeps polling silently.
            base.CancelInvoke("CheckReminder");
        }
    }

    public void B00_SmartphoneB()
    {
    }

    public void B00_SmartphoneB_OnOpen()
    {
    }

    public void B00_SmartphoneB_OnOpen_Enable_2()
    {
        // Count 0 keeps phrase 2. Later, phrase 4 is kept only while the incident is NotSaid. Once
        // B00_SmartphoneB_OnOpen_Enable_4 has set it to Said, later opens skip both 2 and 4.
        if (MAUSL.GetActivatedTimes("SmartphoneB_Screen_Item") == 0)
        {
            MAUSL.KeepPhrase(new int[] { 2 });
        }
        else if (MAUSL.CheckIncidentState("B00_Smartphone_OnOpen_Enable_4", "NotSaid"))
        {
            MAUSL.KeepPhrase(new int[] { 4 });
        }
        else
        {
            MAUSL.SkipDialogPhrase(new int[] { 2, 4 });
        }
    }

    public void B00_SmartphoneB_OnOpen_Enable_4()
    {
        // The incident name here must match the one checked in B00_SmartphoneB_OnOpen_Enable_2.
        MAUSL.SetIncident("B00_Smartphone_OnOpen_Enable_4", "Said", false);
    }

    public void B00_SmartphoneB_Screen()
    {
    }

    public void B00_SmartphoneB_Screen_Enable_2()
    {
        // Setting Viewed is what lets CheckReminder cancel its repeating beep.
        MAUSL.SetIncident("B01_Reminder", "Viewed", false);
    }

    public void B00_SmartphoneB_Screen_Enable_90()
    {
        // Runs as a coroutine so the video can wait for the veil fade.
        base.StartCoroutine(ViewSmartphoneVideo());
    }

    private IEnumerator ViewSmartphoneVideo()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSL.HideUI();
        // Cleared so the inventory does not reappear when a dialog ends during the video.
        MAUInventoryManager.Instance.CurrentInventory.ShowInventoryOnDialogEnds = false;
        MAUSL.CloseAllViewports();
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        // The 0.5 s wait outlasts the 0.3 s fade, so the inventory hides and the video starts
        // behind a fully faded veil.
        yield return new WaitForSeconds(0.5f);
        MAUInventoryManager.Instance.CurrentInventory.Show(false, 0f);
        // onSmartphoneVideoEnds receives control when this video finishes.
        goVBSmartphone = MAUSL.ShowVideoFullScreen("VB_Smartphone", new MAUViewportVideo.OnVideoEnds(this.onSmartphoneVideoEnds), string.Empty, string.Empty, string.Empty).gameObject;
        // The shower sound is lowered to 0.1 only while B01_PaulineAppeared is False, i.e. before
        // OnPaulineArrives has completed.
        if (MAUSL.CheckIncidentState("B01_PaulineAppeared", "False"))
        {
            MAUSL.FadeSound(MAUSoundType.FX, "B01_Ducha", 0.1f, 0.5f);
        }
    }

    private void onSmartphoneVideoEnds()
    {
        // Input stays locked here. It is unlocked either in the else branch or at the end of
        // B01_PaulineAppears.
        MAUSL.LockInputAndHideCursor();
        MAUInventoryManager.Instance.Lock = false;
        // The first viewing starts the appearance sequence. After OnPaulineArrives sets the
        // incident to True, later viewings only fade back in and restore input and UI.
        if (MAUSL.CheckIncidentState("B01_PaulineAppeared", "False"))
        {
            MAUSL.SuspendMusic("B01_John");
            MAUSL.FadeSound(MAUSoundType.FX, "B01_Ducha", 0.5f, 0.5f);
            base.StartCoroutine(this.B01_PaulineAppears());
        }
        else
        {
            MAUWorld.Instance.Veil.FadeIn(0.3f);
            MAUSL.UnlockInputAndShowCursor();
            MAUSL.ShowUI();
        }
    }

    /// <summary>
    /// Timeline: fade in 0.3 s, wait 1 s, InfoWeb becomes Available, wait 5 s, fade out and wait
    /// 0.3 s, then silence the shower, move pauline, play the shower video, fade in, run the
    /// arrival, and unlock input 2 s later.
    /// </summary>
    private IEnumerator B01_PaulineAppears()
    {
        MAUWorld.Instance.Veil.FadeIn(0.3f);
        yield return new WaitForSeconds(1f);
        MAUSL.SetIncident("B00_InfoWeb", "Available", false);
        yield return new WaitForSeconds(5f);
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        yield return new WaitForSeconds(0.3f);
        MAUSL.FadeSound(MAUSoundType.FX, "B01_Ducha", 0f, 0.2f);
        MAUSL.PlaySound(MAUSoundType.Music, "B01_Pauline", false, 0f);
        MAUSL.EnableGameObject("Pauline_Towel");
        // Movement is locked and the NavMeshAgent disabled while the transform is set, so the
        // agent does not keep its old navmesh position. Re-enabling both places the agent at the
        // new spot.
        this.pauline.GetComponent<MAUPlayer>().LockMovement(true);
        this.pauline.GetComponent<NavMeshAgent>().enabled = false;
        this.pauline.transform.position = this.paulineShowerPosition.position;
        this.pauline.transform.rotation = this.paulineShowerPosition.rotation;
        this.pauline.GetComponent<NavMeshAgent>().enabled = true;
        this.pauline.GetComponent<MAUPlayer>().LockMovement(false);
        // Waits until the shower video coroutine finishes before fading back in.
        yield return base.StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VB_PaulineShower", true, string.Empty, string.Empty, string.Empty));
        MAUWorld.Instance.Veil.FadeIn(0.3f);
        yield return new WaitForSeconds(0.3f);
        // Blocks until the whole arrival, including its dialog, has finished.
        yield return base.StartCoroutine(this.OnPaulineArrives());
        yield return new WaitForSeconds(2f);
        MAUSL.UnlockInputAndShowCursor();
        yield break;
    }

    private IEnumerator OnPaulineArrives()
    {
        MAUSL.LockInputAndHideCursor();
        // "MeshBlock" is disabled only for the walk to the mirror and re-enabled once the
        // character has arrived and turned.
        MAUSL.DisableGameObject("MeshBlock", false);
        yield return base.StartCoroutine(MAUSL.Character_Goto_Coroutine("Pauline_Towel", this.m_mirrorPosition));
        yield return base.StartCoroutine(MAUSL.Character_RotateTowards_Coroutine(MAUSceneSettings.Instance.PlayerOne, this.m_mirrorPosition));
        MAUSL.EnableGameObject("MeshBlock");
        // Set True here. DisablePaulineMirrorAnimation sets it back to False when dialog row 16
        // ends.
        MAUSL.SetAnimParameter("Pauline_Towel", "PaulineInMirror", "B", "True");
        yield return new WaitForSeconds(1.5f);
        // Rows 10, 12, 14 and 16 match the B00_AfterVBSmartphone_OnOpen_Enable_10 to _16 handlers,
        // each of which places the dialog balloon.
        MAUSL.PlayRows("Item", "AfterVBSmartphone", "OnOpen", "Enable", new int[] { 10, 12, 14, 16 });
        MAUDialogManager.Instance.PlayDialog();
        // The listener is added after PlayDialog, and the loop below polls dialogEnd once per
        // frame until OnEndDialog sets it.
        MAUMessaging.AddListener(GameEvent.DialogEnds, new MAUMessaging.Callback(this.OnEndDialog), true);
        while (!this.dialogEnd)
        {
            yield return null;
        }
        MAUInventoryManager.Instance.SetButtonsMode(PlayerButtonsMode.Double);
        // Setting True makes later smartphone videos skip the shower fades and the appearance
        // sequence.
        MAUSL.SetIncident("B01_PaulineAppeared", "True", false);
        yield return new WaitForSeconds(0.2f);
        MAUWorld.Instance.ShowVeil(0.2f);
        // The player swap happens under the 0.2 s veil, with UI shown 0.5 s later.
        MAUInventoryManager.Instance.CurrentInventory.Players.SwapPlayers(0.2f);
        MAUSL.EnableHotspot("PaulineJohn");
        yield return new WaitForSeconds(0.5f);
        MAUSL.ShowUI();
        MAUSL.SetProgressIncident("BP_JohnShowVideoAndPaulineEnters");
        yield break;
    }

    /// <summary>
    /// Only raises the flag that OnPaulineArrives polls, and returns false.
    /// </summary>
    public bool OnEndDialog(GameEvent gameEvent, object[] param)
    {
        this.dialogEnd = true;
        return false;
    }


    public void B00_SmartphoneB_Screen_InfoWeb_2()
    {
    }

    public void B00_SmartphoneB_Screen_InfoWeb_3()
    {
    }

    public void B00_SmartphoneB_Screen_InfoWeb_90()
    {
    }

    public void B00_AfterVBSmartphone()
    {
    }

    public void B00_AfterVBSmartphone_OnOpen()
    {
    }

    public void B00_AfterVBSmartphone_OnOpen_Enable_10()
    {
        // Rows 10 and 14 use y 200 with x 1350 and 1250, rows 12 and 16 use x 850 at y 250, and
        // all four fix the peak to BottomRight.
        MAUSL.SetDialogPosition(1350f, 200f);
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.BottomRight;
    }

    public void B00_AfterVBSmartphone_OnOpen_Enable_12()
    {
        MAUSL.SetDialogPosition(850f, 250f);
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.BottomRight;
    }

    public void B00_AfterVBSmartphone_OnOpen_Enable_14()
    {
        MAUSL.SetDialogPosition(1250f, 200f);
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.BottomRight;
    }

    public void B00_AfterVBSmartphone_OnOpen_Enable_16()
    {
        MAUSL.SetDialogPosition(850f, 250f);
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.BottomRight;
        // Row 16 is the last of the rows played in OnPaulineArrives, so the mirror animation is
        // cleared when that dialog row finishes.
        MAUSL.ExecuteOnCurrentRowEnds(new MAUDialogManager.OnCurrentRowEndsType(this.DisablePaulineMirrorAnimation));
    }

    private void DisablePaulineMirrorAnimation()
    {
        MAUSL.SetAnimParameter("Pauline_Towel", "PaulineInMirror", "B", "False");
    }

    public void B00_TokenB()
    {
    }

    public void B00_TokenB_OnOpen()
    {
    }

    public void B00_TokenB_Y()
    {
    }

    public void B00_TokenB_Y_Enable_2()
    {
    }

    public void B00_TokenB_NewYorkCity()
    {
    }

    public void B00_TokenB_NewYorkCity_Enable_2()
    {
    }

    public void B00_Diary()
    {
    }

    public void B00_Diary_OnOpen()
    {
        // Activation 1 always opens the viewport and activation 2 never does. Every other count, 0
        // included, opens it by chance: Range(0, 100) yields 0 to 99, and 0 to 49 pass, so 50 out
        // of 100.
        switch (MAUSL.GetActivatedTimes("Diary_Item"))
        {
            case 1:
                MAUSL.OpenViewport("DiaryOpened_VP", true, false, true);
                break;
            case 2:
                break;
            default:
                if (UnityEngine.Random.Range(0, 100) < 50)
                {
                    MAUSL.OpenViewport("DiaryOpened_VP", true, false, true);
                }
                break;
        }
    }

    public void B00_Diary_OnOpen_Enable_2()
    {
        // Keeps the inventory from reappearing when this diary dialog ends.
        MAUInventoryManager.Instance.CurrentInventory.ShowInventoryOnDialogEnds = false;
    }

    public void B00_InfoWebB()
    {
    }

    public void B00_InfoWebB_OnOpen()
    {
    }

    public void B00_InfoWebB_OnOpen_Enable_2()
    {
    }

    public void B00_InfoWebB_OnOpen_Enable_90()
    {
    }

    public void B00_HairDryer()
    {
    }

    public void B00_HairDryer_OnOpen()
    {
    }

    public void B00_HairDryer_OnOpen_Enable_90()
    {
    }

    public void B00_HairDryer_Handle()
    {
    }

    public void B00_HairDryer_Handle_Enable_90()
    {
        MAUSL.LockInputAndHideCursor();
        // Input stays locked until the dryer video finishes and its callback unlocks it.
        MAUSL.OverlapVideoInViewport("VB_DryerOpens", true, (MAUVideoPlayer.OnVideoFinished)MAUSL.UnlockInputAndShowCursor);
    }

    public void B00_HairDryer_Mouth()
    {
    }

    public void B00_HairDryer_Mouth_Enable_2()
    {
    }

    public void B00_HairDryer_Gun()
    {
    }

    public void B00_HairDryer_Gun_Enable_90()
    {
        // Marks progress for taking the gun from the dryer.
        MAUSL.SetProgressIncident("BP_GetItemGun");
    }

    public void B00_HairSpray()
    {
    }

    public void B00_HairSpray_OnOpen()
    {
        // The current item must have a first child containing a "Tapa001" transform.
        GameObject gameObject = MAUWorld.Instance.InventoryViewer.CurrentItem.gameObject.transform.GetChild(0).Find("Tapa001").gameObject;
        // Zero-duration tweens set the cap's alpha at once, so reopening the item matches the
        // stored open state.
        if (MAUSL.CheckIncidentState("B00_HairSprayOpen", "True"))
        {
            TweenAlpha.Begin(gameObject, 0f, 0f);
            gameObject.SetActive(false);
            MAUSL.DisableHotspot("HairSpray_Cap_Item");
            MAUSL.EnableHotspot("HairSpray_Silencer_Item");
        }
        else
        {
            TweenAlpha.Begin(gameObject, 0f, 1f);
            gameObject.SetActive(true);
            // While closed, the cap can be removed only if the silencer has not been taken and the
            // gun holds no silencer.
            if (MAUSL.CheckIncidentState("B00_Silencer", "Taken") || MAUSL.CheckIncidentState("B00_Gun", "WithSilencer") || MAUSL.CheckIncidentState("B00_Gun", "WithBulletSilencer"))
            {
                MAUSL.DisableHotspot("HairSpray_Cap_Item");
            }
            else
            {
                MAUSL.EnableHotspot("HairSpray_Cap_Item");
            }
            MAUSL.DisableHotspot("HairSpray_Silencer_Item");
        }
    }

    public void B00_HairSpray_OnOpen_Enable_90()
    {
    }

    public void B00_HairSpray_Cap()
    {
    }

    public void B00_HairSpray_Cap_Enable_2()
    {
    }

    public void B00_HairSpray_Cap_Enable_90()
    {
        base.StartCoroutine(this.RemoveHairSprayCap());
    }

    private IEnumerator RemoveHairSprayCap()
    {
        MAUSL.LockInputAndHideCursor();
        // The video callback unlocks input, so unlocking does not depend on this coroutine
        // finishing.
        MAUSL.OverlapVideoInViewport("VB_UnscrewTube", true, (MAUVideoPlayer.OnVideoFinished)MAUSL.UnlockInputAndShowCursor);
        yield return new WaitForSeconds(0.1f);
        GameObject cap = MAUWorld.Instance.InventoryViewer.CurrentItem.gameObject.transform.GetChild(0).Find("Tapa001").gameObject;
        // Fades the cap to alpha 0 over 1 s. The loop polls the tween's enabled flag each frame
        // until the fade ends, and only then hides the cap.
        TweenAlpha tween = TweenAlpha.Begin(cap, 1f, 0f);
        while (tween.enabled)
        {
            yield return null;
        }
        cap.SetActive(false);
        MAUSL.DisableHotspot("HairSpray_Cap_Item");
        MAUSL.EnableHotspot("HairSpray_Silencer_Item");
        // Stored so B00_HairSpray_OnOpen shows the can open on later views.
        MAUSL.SetIncident("B00_HairSprayOpen", "True", false);
        yield break;
    }

    public void B00_HairSpray_Silencer()
    {
    }

    public void B00_HairSpray_Silencer_Enable_2()
    {
    }

    public void B00_HairSpray_Silencer_Enable_90()
    {
        base.StartCoroutine(this.RestoreHairSprayCap());
    }

    private IEnumerator RestoreHairSprayCap()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSL.HideHotspotsUI();
        MAUSL.DisableHotspot("HairSpray_Cap_Item");
        // The 2 s delay comes before the cap reappears and fades to alpha 1 over 1 s.
        yield return new WaitForSeconds(2f);
        GameObject cap = MAUWorld.Instance.InventoryViewer.CurrentItem.gameObject.transform.GetChild(0).Find("Tapa001").gameObject;
        cap.SetActive(true);
        TweenAlpha tween = TweenAlpha.Begin(cap, 1f, 1f);
        while (tween.enabled)
        {
            yield return null;
        }
        MAUSL.SetIncident("B00_HairSprayOpen", "False", false);
        MAUSL.DisableHotspot("HairSpray_Silencer_Item");
        // Waits one extra frame after updating incident and hotspot before returning input and
        // hotspot UI.
        yield return null;
        MAUSL.UnlockInputAndShowCursor();
        MAUSL.ShowHotspotsUI();
        MAUSL.SetProgressIncident("BP_GetItemSilencer");
        yield break;
    }

    public void B00_Cream()
    {
    }

    public void B00_Cream_OnOpen()
    {
        // The current item must have a first child containing a "Tapa" transform.
        GameObject gameObject = MAUWorld.Instance.InventoryViewer.CurrentItem.gameObject.transform.GetChild(0).Find("Tapa").gameObject;
        // A WithBullet cream shows without its cap and exposes the bullet hotspot. Taken exposes
        // the cap hotspot. One incident holds one state, so this method never enables both
        // hotspots.
        if (MAUSL.CheckIncidentState("B00_Cream", "WithBullet"))
        {
            TweenAlpha.Begin(gameObject, 0f, 0f);
            gameObject.SetActive(false);
        }
        else
        {
            TweenAlpha.Begin(gameObject, 0f, 1f);
            gameObject.SetActive(true);
        }
        if (MAUSL.CheckIncidentState("B00_Cream", "Taken"))
        {
            MAUSL.EnableHotspot("Cream_Cap_Item");
        }
        else
        {
            MAUSL.DisableHotspot("Cream_Cap_Item");
        }
        if (MAUSL.CheckIncidentState("B00_Cream", "WithBullet"))
        {
            MAUSL.EnableHotspot("Cream_Bullet_Item");
        }
        else
        {
            MAUSL.DisableHotspot("Cream_Bullet_Item");
        }
    }

    public void B00_Cream_OnOpen_Enable_90()
    {
    }

    public void B00_Cream_Cap()
    {
    }

    public void B00_Cream_Cap_Enable_90()
    {
        base.StartCoroutine(this.RemoveCap());
    }

    /// <summary>
    /// Unlike RemoveHairSprayCap, this sets no incident and changes no hotspot. It only fades and
    /// hides the cap while the video callback restores input.
    /// </summary>
    private IEnumerator RemoveCap()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSL.OverlapVideoInViewport("VB_UnscrewCream", true, (MAUVideoPlayer.OnVideoFinished)MAUSL.UnlockInputAndShowCursor);
        yield return new WaitForSeconds(0.1f);
        GameObject creamCap = MAUWorld.Instance.InventoryViewer.CurrentItem.gameObject.transform.GetChild(0).Find("Tapa").gameObject;
        TweenAlpha tween = TweenAlpha.Begin(creamCap, 1f, 0f);
        while (tween.enabled)
        {
            yield return null;
        }
        creamCap.SetActive(false);
        yield break;
    }

    public void B00_Cream_Bullet()
    {
    }

    public void B00_Cream_Bullet_Enable_90()
    {
        // Set before the cap is restored, for the inventory manager to read on its next close.
        MAUInventoryManager.Instance.DontCloseInventoryNextTime = true;
        base.StartCoroutine(this.RestoreCap());
    }

    private IEnumerator RestoreCap()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSL.HideHotspotsUI();
        // Same timing as RestoreHairSprayCap: 2 s delay, then a 1 s fade back to alpha 1 before
        // input returns.
        yield return new WaitForSeconds(2f);
        GameObject creamCap = MAUWorld.Instance.InventoryViewer.CurrentItem.gameObject.transform.GetChild(0).Find("Tapa").gameObject;
        creamCap.SetActive(true);
        TweenAlpha tween = TweenAlpha.Begin(creamCap, 1f, 1f);
        while (tween.enabled)
        {
            yield return null;
        }
        MAUSL.UnlockInputAndShowCursor();
        MAUSL.ShowHotspotsUI();
        MAUSL.SetProgressIncident("BP_GetItemBullet");
        yield break;
    }

    public void B00_Gun()
    {
    }

    public void B00_Gun_OnOpen()
    {
    }

    public void B00_Gun_OnOpen_Enable_2()
    {
    }

    public void B00_Gun_OnOpen_Bullet_2()
    {
        MAUSL.LockInputAndHideCursor();
        // Picks the silencer video when the gun state is WithSilencer or WithBulletSilencer, and
        // the plain one otherwise. Input unlocks when the video finishes.
        MAUSL.OverlapVideoInViewport(!MAUSL.CheckIncidentState("B00_Gun", "WithSilencer") && !MAUSL.CheckIncidentState("B00_Gun", "WithBulletSilencer") ? "VB_LoadGun_NoSilencer" : "VB_LoadGun_Silencer", true, (MAUVideoPlayer.OnVideoFinished)MAUSL.UnlockInputAndShowCursor);
        // The completion progress fires only when the gun holds both bullet and silencer.
        if (MAUSL.CheckIncidentState("B00_Gun", "WithBulletSilencer"))
        {
            MAUSL.SetProgressIncident("BP_MultipleGunCompleted");
        }
    }

    public void B00_Gun_OnOpen_Silencer_2()
    {
        MAUSL.LockInputAndHideCursor();
        MAUSL.OverlapVideoInViewport("VB_ScrewSilencer", true, (MAUVideoPlayer.OnVideoFinished)MAUSL.UnlockInputAndShowCursor);
        // Same completion rule as the bullet handler, so whichever part is added last completes
        // the gun.
        if (MAUSL.CheckIncidentState("B00_Gun", "WithBulletSilencer"))
        {
            MAUSL.SetProgressIncident("BP_MultipleGunCompleted");
        }
    }

    public void B00_Bullet()
    {
    }

    public void B00_Bullet_OnOpen()
    {
    }

    public void B00_Bullet_OnOpen_Enable_2()
    {
    }

    public void B00_Bullet_OnOpen_Enable_4()
    {
    }

    public void B00_Bullet_OnOpen_Enable_90()
    {
    }

    public void B00_Bullet_OnOpen_Gun_90()
    {
        // Plays the gun's Bullet row 2, whose handler is B00_Gun_OnOpen_Bullet_2, and pauses the
        // dialog until UseGunWithBulletOrSilencer resumes it.
        MAUSL.PlayRows("Item", "Gun", "OnOpen", "Bullet", new int[] { 2 });
        MAUDialogManager.Instance.Paused = true;
        base.StartCoroutine(this.UseGunWithBulletOrSilencer());
    }

    /// <summary>
    /// Shared by the bullet and silencer handlers: it waits 2 s, closes the use-with windows, waits
    /// 0.5 s, shows the gun, then unpauses the dialog and restores input and cursor.
    /// </summary>
    private IEnumerator UseGunWithBulletOrSilencer()
    {
        MAUSL.CursorHide();
        MAUWorld.Instance.LockInput = true;
        yield return new WaitForSeconds(2f);
        MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
        yield return new WaitForSeconds(0.5f);
        MAUSL.ShowItemCurrentViewport("Gun", false);
        MAUDialogManager.Instance.Paused = false;
        MAUWorld.Instance.LockInput = false;
        MAUSL.CursorShow();
        yield break;
    }

    public void B00_Silencer()
    {
    }

    public void B00_Silencer_OnOpen()
    {
    }

    public void B00_Silencer_OnOpen_Enable_2()
    {
    }

    public void B00_Silencer_OnOpen_Gun_90()
    {
        // Same flow as B00_Bullet_OnOpen_Gun_90, using the gun's Silencer row 2.
        MAUSL.PlayRows("Item", "Gun", "OnOpen", "Silencer", new int[] { 2 });
        MAUDialogManager.Instance.Paused = true;
        base.StartCoroutine(this.UseGunWithBulletOrSilencer());
    }

    public void B00_InfoWrinkles()
    {
    }

    public void B00_InfoWrinkles_OnOpen()
    {
    }

    public void B00_InfoWrinkles_OnOpen_Enable_2()
    {
    }

    public void B00_InfoWrinkles_OnOpen_Enable_4()
    {
    }

    public void B00_InfoWrinkles_OnOpen_Enable_90()
    {
    }
}
