/*
 * Scripts one scene through handlers named after hotspots, dialog rows and item uses, most of
 * which read or write named incident states through MAUSL. Opening the scene plays ambience, fades
 * in, picks single or double inventory buttons from three incident checks, gives control to
 * character 2, and subscribes to ChangePlayer two frames later. Boris's status lives in the
 * incident "N07_BorisStatus" (AsleepTied, AsleepUntied, AwakeTied, AwakeUntied); handlers move it
 * from asleep to awake or from tied to untied, then call UpdateBorisAnimator so the animators
 * match. Several coroutines lock input, fade or close viewports, then open "N05_CellDoor|0", and
 * N07_Boris calls into this component for that exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class N07 : MonoBehaviour
{



    #region Events Action

    /// <summary>
    /// Waits two frames before subscribing, so the listener exists only a couple of updates after
    /// N07_OnOpen; a ChangePlayer event raised in that window is not handled here.
    /// </summary>
    private IEnumerator AddListeners()
    {
        yield return null;
        yield return null;

        MAUMessaging.AddListener(GameEvent.ChangePlayer, ChangePlayer);
    }

    #region Events Action
    /// <summary>
    /// Unsubscribes when the component is destroyed so the messaging system holds no handler that
    /// points at it.
    /// </summary>
    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ChangePlayer, ChangePlayer);
    }
    #endregion

    #endregion



    #region .oO Scene Actions Functions Oo.
    public void N07_OnOpen()
    {
        MAUSL.PlaySound(MAUSoundType.Ambience, "Sotano");

        MAUWorld.Instance.Veil.FadeIn(0.3f);
        MAUSL.UnlockInputAndShowCursor();

        // Si se ha entrado desde la puerta de celda y se han dado las instrucciones para salir de la prisión, las cosas que se pueden
        //  hacer son más
        if (MAUSL.CheckIncidentState("N05_Door", "Opened")
            && !MAUSL.CheckIncidentState("N00_Corkscrew", "NotTaken")
            && !MAUSL.CheckIncidentState("N00_InfoTaupe", "NotAvailable")
        )
        {
            // Reached only when all three checks pass: the door is Opened, the corkscrew is in any
            // state but NotTaken, and InfoTaupe is in any state but NotAvailable. If any one
            // fails, Double is used.
            MAUInventoryManager.Instance.SetButtonsMode(PlayerButtonsMode.Single);
        }
        else
        {
            MAUInventoryManager.Instance.SetButtonsMode(PlayerButtonsMode.Double);
        }

        // Se establece el control sobre Pauline
        MAUWorld.Instance.ChangePlayerControl(2);

        StartCoroutine(AddListeners());

        // Called last so both Boris animators reflect the saved status as soon as the scene opens.
        UpdateBorisAnimator();
    }
    public void N07_OnOpen_OnOpen()
    {
    }


    public void N07_OnOpen_OnOpen_Enable_2()
    {
        // In N07_Cell_FloorLights, phrase 2 is skipped and an autosave is requested. In any other
        // loaded scene, the exit is deferred until the current dialog row ends, so the row
        // finishes before ExitDarkN07 starts.
        if (MAUWorld.Instance.CurrentLoadedScene == "N07_Cell_FloorLights")
        {
            MAUSL.SkipDialogPhrase(new int[] { 2 });
            MAUSavedGamesManager.Instance.AutoSaveSceneChanged();
        }
        else { MAUSL.ExecuteOnCurrentRowEnds(N07_OnOpen_OnOpen_Enable_2_Ends); }
    }
    void N07_OnOpen_OnOpen_Enable_2_Ends()
    {
        StartCoroutine(ExitDarkN07());    // Teniendo las llaves y el destornillador se ha descubierto unn poco más la escena
    }
    private IEnumerator ExitDarkN07()
    {
        // Input is locked before the 0.3 s fade, and the wait matches the fade length, so nothing
        // can be clicked before the cell door scene opens.
        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0);
        yield return new WaitForSeconds(0.3f);

        MAUSL.OpenScene("N05_CellDoor|0");
    }

    public void N07_JohnSprite()
    {
    }
    public void N07_JohnSprite_OnOpen()
    {
    }
    public void N07_JohnSprite_Front()
    {
    }
    public void N07_JohnSprite_Front_Enable_2()
    {
        // The count is above 1 only from the second activation onward, so the first look at the
        // front plays its default phrases.
        if (MAUSL.GetActivatedTimes("JohnSprite_Front") > 1)
#pragma warning disable CS0612 // Type or member is obsolete
            MAUSL.KeepPhrase(new int[] { 2, 6, 90 });
#pragma warning restore CS0612 // Type or member is obsolete
    }
    public void N07_JohnSprite_Front_Enable_4()
    {
    }
    public void N07_JohnSprite_Front_Enable_6()
    {
    }
    public void N07_JohnSprite_Front_Enable_90()
    {
    }
    public void N07_JohnSprite_Front_RaddishN_2()
    {
    }
    public void N07_JohnSprite_Back()
    {
    }
    public void N07_JohnSprite_Back_Enable_2()
    {
    }
    public void N07_JohnSprite_Back_Corkscrew_2()
    {
    }
    public void N07_JohnSprite_Wrists()
    {
    }
    public void N07_JohnSprite_Wrists_Enable_2()
    {
    }
    public void N07_JohnSprite_Pocket()
    {
    }
    public void N07_JohnSprite_Pocket_Enable_2()
    {
    }
    public void N07_AlchemyTable()
    {
    }
    public void N07_AlchemyTable_OnOpen()
    {
    }
    public void N07_AlchemyTable_OnOpen_Enable_2()
    {
        // Phrase 2 plays only on the first opening of the table. From a count of 2 onward it is
        // skipped.
        if (MAUSL.GetActivatedTimes("AlchemyTable_OnOpen") > 1)
            MAUSL.SkipDialogPhrase(new int[] { 2 });
    }
    public void N07_AlchemyTable_Box()
    {
    }
    public void N07_AlchemyTable_Box_Enable_2()
    {
    }
    public void N07_AlchemyTable_RaddishN()
    {
    }
    public void N07_AlchemyTable_RaddishN_Enable_2()
    {
        // Input stays locked until an InventoryClosed event runs UnlockInputAndShowCursorOnEvent,
        // so control returns only when the inventory is closed. The progress incident is recorded
        // after the item is given.
        MAUSL.LockInputAndHideCursor();
        MAUMessaging.AddListener(GameEvent.InventoryClosed, MAUSL.UnlockInputAndShowCursorOnEvent, true);
        MAUSL.GetItem("AlchemyTable_RaddishN");
        MAUSL.SetProgressIncident("NP_GetItemRaddish");
    }
    public void N07_AlchemyTable_FancyFlask()
    {
    }
    public void N07_AlchemyTable_FancyFlask_Enable_2()
    {
    }
    public void N07_AlchemyTable_FlorenceFlask()
    {
    }
    public void N07_AlchemyTable_FlorenceFlask_Enable_2()
    {
    }
    public void N07_Kegs()
    {
    }
    public void N07_Kegs_OnOpen()
    {
    }
    public void N07_Kegs_OnOpen_Enable_2()
    {
    }
    public void N07_Kegs_OnOpen_Corkscrew_2()
    {
    }
    public void N07_Kegs_OnOpen_RaddishN_2()
    {
    }

    public void UpdateBorisAnimator()
    {
        // Both parameters are bools passed as strings with type "B". Awake is True for AwakeTied
        // and AwakeUntied, and Amordazado is True for AsleepTied and AwakeTied. For example,
        // AwakeTied sets both to True and AsleepUntied sets both to False.
        MAUSL.SetAnimParameter("Boris_N", "Awake", "B", ((MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")
            || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeUntied")) ? "True" : "False"));
        MAUSL.SetAnimParameter("Boris_N", "Amordazado", "B", ((MAUSL.CheckIncidentState("N07_BorisStatus", "AsleepTied")
            || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")) ? "True" : "False"));

        // Boris_N_CharVP is updated only when the loaded scene is N07_Cell_FloorLights. Elsewhere
        // only Boris_N is set.
        if (MAUWorld.Instance.CurrentLoadedScene == "N07_Cell_FloorLights")
        {
            MAUSL.SetAnimParameter("Boris_N_CharVP", "Awake", "B", ((MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")
                || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeUntied")) ? "True" : "False"));
            MAUSL.SetAnimParameter("Boris_N_CharVP", "Amordazado", "B", ((MAUSL.CheckIncidentState("N07_BorisStatus", "AsleepTied")
                || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")) ? "True" : "False"));
        }
    }

    public void N07_Boris()
    {
    }
    public void N07_Boris_OnOpen()
    {
        // The corkscrew action is enabled only when the corkscrew is in the OpenKnife state and
        // Boris is tied, whether asleep or awake. After he is untied, freeing him again is not
        // offered.
        MAUSL.HotspotActionEnabled("Corkscrew", "Boris_OnOpen",
            (MAUSL.CheckIncidentState("N00_Corkscrew", "OpenKnife")
            && (MAUSL.CheckIncidentState("N07_BorisStatus", "AsleepTied")
            || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")))
            , false);

        EnableHotspotsAccordingBorisStatus();

        UpdateBorisAnimator();

        // Movemos la cámara a un punto definido mediante empty solo si estamos en estados despiertos, que siempre estará lejos de Boris para no
        //  permitir que se le intente atar a la vez que se abre la conversación
        if (MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeUntied")
            || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")
        )
        {
            // The camera's position and rotation are copied from a child named "CameraPoint2" of
            // the current viewport object, so that child must exist.
            Transform cam = MAUViewportManager.Instance.CurrentViewport.ViewportCamera.transform;
            Transform camOut = MAUViewportManager.Instance.CurrentViewport.UnityGameObject.transform.Find("CameraPoint2");
            cam.position = camOut.position;
            cam.rotation = camOut.rotation;
        }
        
    }
    public void N07_Boris_OnOpen_Enable_1()
    {
        MAUSL.SkipDialogPhrase(new int[] { 2 });
    }
    public void N07_Boris_OnOpen_Enable_2()
    {
    }

    // Cambios en los hotspots según el estado de Boris
    private void EnableHotspotsAccordingBorisStatus()
    {
        // Tied states show Boris_Hands and hide Boris_Raddish. Untied states hide Boris_Hands and
        // show Boris_Raddish only once N00_RaddishN is Lost. Any other state, including an empty
        // one, matches no case and leaves both hotspots unchanged.
        switch (MAUSL.GetCurrentIncidentState("N07_BorisStatus"))
        {
            case "AsleepTied":
            case "AwakeTied":
                MAUSL.EnableHotspot("Boris_Hands");
                MAUSL.DisableHotspot("Boris_Raddish");
                break;
            case "AsleepUntied":
            case "AwakeUntied":
                MAUSL.DisableHotspot("Boris_Hands");
                if (MAUSL.CheckIncidentState("N00_RaddishN", "Lost")) { MAUSL.EnableHotspot("Boris_Raddish"); }
                else { MAUSL.DisableHotspot("Boris_Raddish"); }
            break;
        }
    }


    public void N07_Boris_OnOpen_RaddishN_90()
    {
        // Using RaddishN on Boris (row 90) runs the awakening video.
        StartCoroutine(VN_BorisAwakens());
    }
    private IEnumerator VN_BorisAwakens()
    {

        // If the current viewport's name contains "Character", the buttons are locked and that
        // viewport is closed in favour of Boris_VP. Otherwise only the same 1.5 s and 0.2 s waits
        // run. Either way, 1.7 s pass before the video starts.
        MAUSL.LockInputAndHideCursor();
        MAUInventoryManager.Instance.CurrentInventory.Show(false, 0f);

        if (MAUViewportManager.Instance.CurrentViewport.Name.Contains("Character"))
        {
            // Propaga el evento de mostrar los botones antes de nada, para así poder ocultarlos tras un breve periodo
            //  haciendo transparentar a Pauline y bloqueando los botones
            MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.LockShowButtons(true);
            yield return new WaitForSeconds(1.5f);
            MAUSL.CloseAllItemToUseWithWindows();
            yield return new WaitForSeconds(0.2f);

            yield return StartCoroutine(MAUSL.CloseViewportWithButtons_Coroutine());
            MAUSL.OpenViewport("Boris_VP");

            yield return null;
        }
        else
        {
            // Solo espera por si se estuviera en una ventana emergente de uso de Item y así que le diera tiempo a acabar de petar
            yield return new WaitForSeconds(1.5f);
            MAUSL.CloseAllItemToUseWithWindows();
            yield return new WaitForSeconds(0.2f);
        }

        // VN que despierta a Boris
        yield return StartCoroutine(MAUSL.OverlapVideoInViewport_Coroutine("VN_BorisAwakens", false, null));
        
        // Only asleep states change: AsleepTied becomes AwakeTied and AsleepUntied becomes
        // AwakeUntied. An already awake Boris keeps his state even though the video played.
        switch (MAUSL.GetCurrentIncidentState("N07_BorisStatus"))
        {
            case "AsleepTied":
                MAUSL.SetIncident("N07_BorisStatus", "AwakeTied", false);
                break;
            case "AsleepUntied":
                MAUSL.SetIncident("N07_BorisStatus", "AwakeUntied", false);
                break;
            
        }
        UpdateBorisAnimator();

        yield return StartCoroutine(MAUSL.CloseAllViewports_Coroutine());

        // Input stays locked here. Conv_N07_Boris_OnOpen in N07_Boris unlocks it once the
        // conversation opens.
        MAUSL.Conv_Load("Conv_N07_Boris");
    }

    
    public void N07_Boris_OnOpen_Corkscrew_1()
    {
        // The dialog is paused before the video. VN_FreeBoris unpauses it only at its end, so the
        // kept phrases play after the cut.
        MAUDialogManager.Instance.Paused = true;
        switch (MAUSL.GetCurrentIncidentState("N07_BorisStatus"))
        {
            case "AsleepTied":
                // An asleep Boris is freed but stays asleep. Phrase 90 then reaches
                // N07_Boris_OnOpen_Corkscrew_90, which refreshes the hotspots for the untied
                // state.
                MAUSL.KeepPhrase(new int[] { 1, 90 });
                StartCoroutine(VN_FreeBoris("AsleepUntied", true));
                break;
            case "AwakeTied":
                // The third phrase for an awake, tied Boris is chosen like this. InfoTaupe Given
                // with the door Closed gives 4, which leads to SinglePlayer via Corkscrew_4_Ends.
                // Given with the door not Closed gives 6, which leads to AllDone. InfoTaupe not
                // Given gives 90, which only refreshes the hotspots.
                if (MAUSL.CheckIncidentState("N00_InfoTaupe", "Given"))
                {
                    // Aún no se salió de la prisión por lo que no sirve de nada la primera conversación coordinada con la salida
                    //  por la puerta
                    if (MAUSL.CheckIncidentState("N05_Door", "Closed")) { MAUSL.KeepPhrase(new int[] { 1, 2, 4 }); }
                    else { MAUSL.KeepPhrase(new int[] { 1, 2, 6 }); }
                }
                else
                {
                    MAUSL.KeepPhrase(new int[] { 1, 2, 90 });
                    
                }
                StartCoroutine(VN_FreeBoris("AwakeUntied", false));
                break;
        }


    }

    /// <summary>
    /// Stages the scene exactly as VN_BorisAwakens does. After the video, it writes the given
    /// state, updates the animators, unlocks input, resumes the dialog paused by
    /// N07_Boris_OnOpen_Corkscrew_1 and records the progress incident.
    /// </summary>
    private IEnumerator VN_FreeBoris(string newBorisState, bool asleep)
    {

        MAUSL.LockInputAndHideCursor();
        MAUInventoryManager.Instance.CurrentInventory.Show(false, 0f);

        if (MAUViewportManager.Instance.CurrentViewport.Name.Contains("Character"))
        {
            // Propaga el evento de mostrar los botones antes de nada, para así poder ocultarlos tras un breve periodo
            //  haciendo transparentar a Pauline y bloqueando los botones
            MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.LockShowButtons(true);
            yield return new WaitForSeconds(1.5f);
            MAUSL.CloseAllItemToUseWithWindows();
            yield return new WaitForSeconds(0.2f);

            yield return StartCoroutine(MAUSL.CloseViewportWithButtons_Coroutine());
            MAUSL.OpenViewport("Boris_VP");

            yield return null;
        }
        else
        {
            // Solo espera por si se estuviera en una ventana emergente de uso de Item y así que le diera tiempo a acabar de petar
            yield return new WaitForSeconds(1.5f);
            MAUSL.CloseAllItemToUseWithWindows();
            yield return new WaitForSeconds(0.2f);
        }

        // VN que despierta/libera a Boris
        yield return StartCoroutine(MAUSL.OverlapVideoInViewport_Coroutine("VN_FreeBoris", false, null));

        MAUSL.SetIncident("N07_BorisStatus", newBorisState, false);
        UpdateBorisAnimator();

        yield return StartCoroutine(MAUSL.CloseAllViewports_Coroutine());
        MAUSL.UnlockInputAndShowCursor();
        MAUDialogManager.Instance.Paused = false;
        MAUSL.SetProgressIncident("NP_MultipleBorisCorkscrew");
    }


    public void N07_Boris_OnOpen_Corkscrew_2()
    {
        MAUSL.SetDialogPosition(200, 200);
        MAUDialogManager.Instance.FixedWidth = 700;
        MAUDialogManager.Instance.FixedPeak = BallonPeakPosition.BottomRight;
    }
    public void N07_Boris_OnOpen_Corkscrew_4()
    {
        MAUSL.ExecuteOnCurrentRowEnds(N07_Boris_OnOpen_Corkscrew_4_Ends);
    }
    public void N07_Boris_OnOpen_Corkscrew_4_Ends()
    {
        StartCoroutine(GoToN05WithPauline(false));
    }
    /// <summary>
    /// Public so that N07_Boris can start it too. If ending is true, N05_State is set to AllDone;
    /// otherwise it is set to SinglePlayer. The 2 s wait matches the fade, and the button mode is
    /// switched to Single before the cell door scene opens.
    /// </summary>
    public IEnumerator GoToN05WithPauline(bool ending)
    {
        MAUSL.LockInputAndHideCursor();
        MAUWorld.Instance.Veil.FadeOut(2f, 0f);
        MAUInventoryManager.Instance.SetButtonsMode(PlayerButtonsMode.Single);
        yield return new WaitForSeconds(2f);

        if (ending)
            MAUSL.SetIncident("N05_State", "AllDone");
        else
            MAUSL.SetIncident("N05_State", "SinglePlayer");

        MAUSL.OpenScene("N05_CellDoor|0");
    }
    public void N07_Boris_OnOpen_Corkscrew_6()
    {
        MAUSL.ExecuteOnCurrentRowEnds(N07_Boris_OnOpen_Corkscrew_6_Ends);
    }
    public void N07_Boris_OnOpen_Corkscrew_6_Ends()
    {
        StartCoroutine(GoToN05WithPauline(true));
    }

    public void N07_Boris_OnOpen_Corkscrew_90()
    {
        // After freeing, Boris is untied, so Boris_Hands is disabled and Boris_Raddish follows the
        // N00_RaddishN state.
        EnableHotspotsAccordingBorisStatus();
    }

    public void N07_Boris_OnOpen_InfoTaupe_2()
    {
        // Only an awake Boris takes InfoTaupe here. Phrase 2 is skipped, queued dialog is flushed,
        // and N07_Boris is flagged so that its opening jumps to level 1 choice 2. N07_Boris must
        // be on the same GameObject. An asleep Boris leaves phrase 2 to play.
        if (MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeTied")
            || MAUSL.CheckIncidentState("N07_BorisStatus", "AwakeUntied")
        )
        {
            MAUSL.SkipDialogPhrase(new int[] { 2 });
            MAUDialogManager.Instance.FlushQueue();
            GetComponent<N07_Boris>().enterToGiveInfoTaupe = true;
            StartCoroutine(EnterToConversationToGiveItem());
        }
    }
    private IEnumerator EnterToConversationToGiveItem()
    {
        // Input stays locked across the 1.5 s wait and the conversation load.
        // Conv_N07_Boris_OnOpen is what unlocks it.
        MAUSL.LockInputAndHideCursor();
        yield return new WaitForSeconds(1.5f);
        MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();

        yield return StartCoroutine(MAUWorld.Instance.LoadConversation("Conv_N07_Boris"));
    }

    public void N07_Boris_Face()
    {
    }
    public void N07_Boris_Face_Enable_2()
    {
        // Asleep states keep phrase 2 and awake states keep phrase 4. Any other state makes no
        // call.
        switch (MAUSL.GetCurrentIncidentState("N07_BorisStatus"))
        {
            case "AsleepTied":
            case "AsleepUntied":
                MAUSL.KeepPhrase(new int[] { 2 });
                break;
            case "AwakeTied":
            case "AwakeUntied":
                MAUSL.KeepPhrase(new int[] { 4 });
                break;
        }
    }
    public void N07_Boris_Face_Enable_4()
    {
    }
    public void N07_Boris_Hands()
    {
    }
    public void N07_Boris_Hands_Enable_2()
    {
    }
    public void N07_Boris_Raddish()
    {
    }
    public void N07_Boris_Raddish_Enable_2()
    {
    }
    #endregion



    private bool ChangePlayer(GameEvent gameEvent, params object[] param)
    {
        MAUSL.LockInputAndHideCursor();
        MAUViewportManager.Instance.CloseAllViewports();

        // Unity's overloaded comparison makes a destroyed component equal null, so no coroutine is
        // started on a destroyed object. The handler returns false in every case.
        if (this != null)
            StartCoroutine(ChangeScene());

        return false;
    }

    private IEnumerator ChangeScene()
    {
        // The 0.3 s pause precedes a 1 s fade whose wait matches its length. The listener is
        // removed after OpenScene is called, and OnDestroy removes it again if the component is
        // destroyed.
        MAUWorld.Instance.UIController.Cursor.Hide();
        yield return new WaitForSeconds(0.3f);
        MAUWorld.Instance.Veil.FadeOut(1f, 0);
        yield return new WaitForSeconds(1f);

        MAUWorld.Instance.OpenScene("N05_CellDoor|0", false);
        MAUMessaging.RemoveListener(GameEvent.ChangePlayer, ChangePlayer);
    }
}
