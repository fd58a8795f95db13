/*
 * Runs the hotspot and dialog handlers for J05, choosing which dialog rows play based on incident
 * states, mainly whether J05_Callum is Awake. When opened it moves kegs from ground to cart using
 * the J05_KegsLeft count, and either schedules Callum's repeating wipe animation or puts him in
 * the sleeping pose. Using the flask on the cart cloth starts a coroutine that sets Callum to
 * Asleep, plays a full-screen video and then applies the same sleeping pose. Several handlers
 * delay item grants and incident changes until the current dialog row ends.
 */
using UnityEngine;
using System.Collections;

public class J05 : MonoBehaviour {
    /// <summary>
    /// KegsGround[0] --> KegsCartVP[0] is the last one to take, but in KegsCart they are from [0] to [5].
    /// </summary>
    public GameObject[] KegsGround;

    /// <summary>
    /// KegsCart 1st is the hotspot, 2nd is in the cart parent. KegsCart[5] --> KegsCartVP[5] is the first to take, but in KegsGround they are from [5] to [0].
    /// </summary>
    public GameObject[] KegsCart;
    /// <summary>
    /// Indexed in parallel with KegsCart; J05_OnOpen activates the same indices in both arrays.
    /// </summary>
    public GameObject[] KegsCartVP;
    /// <summary>
    /// Receives the IsSleeping bool and the Wipe trigger.
    /// </summary>
    public Animator CallumAnimController;
    /// <summary>
    /// A separate animator for the cart viewport, synced to Callum's state in J05_Cart_OnOpen.
    /// </summary>
    public Animator CallumAnimControllerCartVP;
    public GameObject CallumHP;
    public MAUViewport3D CallumCharacterViewport;
    /// <summary>
    /// Handed to CallumCharacterViewport by SetCallumSleeps in place of its current camera.
    /// </summary>
    public Camera CallumSleepingCamera;

    public void J05_OnOpen()
    {
        MAUWorld.Instance.Veil.FadeIn(0.3f);
        MAUWorld.Instance.LockInput = false;
        MAUWorld.Instance.UIController.Cursor.UnlockAndShow();

        // Random.Range with int arguments excludes the upper bound, so the first wipe fires after
        // 5 or 6 seconds.
        if (MAUSL.CheckIncidentState("J05_Callum", "Awake"))
        {
            Invoke("Callum_Wipe", Random.Range(5, 7));
        }
        else
        {
            SetCallumSleeps();
        }

        try
        {
            // The stored count minus one is the last ground index kept. For "4", leftedKegs is 3
            // and the loop moves indices 5 and 4 to the cart; "6" moves none and "0" moves all
            // six. The indices assume arrays of length six.
            int leftedKegs = int.Parse(MAUSL.GetCurrentIncidentState("J05_KegsLeft")) - 1;

            for (int i = 5; i > leftedKegs; i--)
            {
                // The activeSelf checks let repeated opens run without side effects; KegsCartVP is
                // activated every time.
                if (KegsGround[i].activeSelf)
                    KegsGround[i].SetActive(false);

                if (!KegsCart[i].activeSelf)
                    KegsCart[i].SetActive(true);

                KegsCartVP[i].SetActive(true);
            }
        }
        catch (System.FormatException formatException)
        {
            // A non-numeric count is only logged, so the kegs stay as they are but the sound and
            // input steps below still run.
            Debug.LogWarning(formatException);
            Debug.LogError("J05 FORMAT EXCEPTION: For some reason J05_KegsLeft couldn't be parsed!");
        }

        MAUSL.PlaySound(MAUSoundType.Ambience, "Valle");
        MAUSL.UnlockInputAndShowCursor();
    }

    /// <summary>
    /// Moves and resizes the hotspot to fixed world values, sets the sleep animation and switches
    /// the viewport camera. It runs on open when Callum is not Awake and after the flask video, so
    /// both routes end in the same pose.
    /// </summary>
    void SetCallumSleeps()
    {
        CallumHP.transform.position = new Vector3(-8.8f, 1.65f, 24.88f);
        CallumHP.transform.localScale = new Vector3(4.1f, 3.6f, 1.5f);
        CallumAnimController.SetBool("IsSleeping", true);
        CallumCharacterViewport.SetCamera(CallumSleepingCamera);
    }

    public void J05_OnOpen_OnOpen()
    {
        MAUSavedGamesManager.Instance.AutoSaveSceneChanged();
    }

    /// <summary>
    /// Reschedules itself every 15 to 29 whole seconds while Callum is Awake. Once the state
    /// changes, the next call does nothing and the chain ends.
    /// </summary>
    void Callum_Wipe()
    {
        if (MAUSL.CheckIncidentState("J05_Callum", "Awake"))
        {
            CallumAnimController.SetTrigger("Wipe");
            Invoke("Callum_Wipe", Random.Range(15, 30));
        }
    }

    public void J05_Callum() { }

    public void J05_Callum_OnOpen()
    {        
        MAUSL.SkipDialogPhrase(new int[] { 2 });
    }

    // 2
    public void J05_Callum_OnOpen_Enable_2() { }
    public void J05_Callum_OnOpen_Flask_2() { }
    public void J05_Callum_OnOpen_CrossbowArrowQuiverHandsaw_2() { }
    public void J05_Callum_OnOpen_Radish_90()
    {
        // Reuses rows 2 and 4 of the Cart Cloth Radish dialog.
        MAUSL.PlayRows("J05", "Cart", "Cloth", "Radish", new int[] { 2, 4 });
    }

    public void J05_Callum_Nose() { }
    // 2
    public void J05_Callum_Nose_Enable_2() { }


    public void J05_Callum_Chest() { }
    // 2
    public void J05_Callum_Chest_Enable_2() { }

    public void J05_Cart() { }

    public void J05_Cart_OnOpen()
    {
        // Enables the Flask action on Cart_Cloth only if the flask has never been used with the
        // cloth and Callum is Awake. After the flask coroutine sets him Asleep, the action turns
        // off.
        MAUSL.HotspotActionEnabled("Flask", "Cart_Cloth", (MAUSL.Item_GetUsedTimesWith("Flask", "Cart_Cloth", false) == 0 && MAUSL.CheckIncidentState("J05_Callum", "Awake")), false);
        // Keeps the cart viewport's animator in step with the main Callum state.
        CallumAnimControllerCartVP.SetBool("IsSleeping", !MAUSL.CheckIncidentState("J05_Callum", "Awake"));
    }

    public void J05_Cart_Cloth() { }

    // 2
    public void J05_Cart_Cloth_Enable_2()
    {
        // Awake plays phrase 2; any other state plays phrase 4.
        if (MAUSL.CheckIncidentState("J05_Callum", "Awake"))
            MAUSL.KeepPhrase(new int[] { 2 });
        else
            MAUSL.KeepPhrase(new int[] { 4 });
    }

    // 4
    public void J05_Cart_Cloth_Enable_4() { }

    // 1
    public void J05_Cart_Cloth_Flask_1()
    {
        MAUSL.SkipDialogPhrase(new int[] { 2 });
        MAUSL.LockInputAndHideCursor();
        // Keeps the dialog from moving on while the coroutine below runs; the coroutine sets
        // Paused back to false just before the video.
        MAUDialogManager.Instance.Paused = true;
        StartCoroutine(UseFlaskWithCloth());        
    }

    // 2
    public void J05_Cart_Cloth_Flask_2() { }

    IEnumerator UseFlaskWithCloth()
    {
        // Removes any pending wipe so no Wipe trigger fires during the transition.
        CancelInvoke("Callum_Wipe");
        MAUSL.SetIncident("J05_Callum", "Asleep", false);

        yield return new WaitForSeconds(2f);
        MAUSL.CloseAllItemToUseWithWindows();

        MAUInventoryManager.Instance.CurrentInventory.Show(false, 0f);
        yield return new WaitForSeconds(0.2f);

        MAUSL.CloseAllViewports();
        MAUWorld.Instance.Veil.FadeOut(0.5f);
        yield return new WaitForSeconds(1f);
        MAUDialogManager.Instance.Paused = false;

        // Waits for the full-screen video coroutine to finish before putting Callum to sleep and
        // fading back in.
        yield return StartCoroutine(MAUSL.ShowVideoFullScreen_Coroutine("VJ_ClothFlask", true));
        SetCallumSleeps();
        MAUSL.SetGOTransform("John_Iglesia", "DummyAfterCallumSleepVideo", true);
        MAUWorld.Instance.Veil.FadeIn(0.3f);
        MAUSL.UnlockInputAndShowCursor();
        MAUSL.SetProgressIncident("JP_MultipleFlaskCloth");
    }

    // 2
    public void J05_Cart_Cloth_Radish_2()
    {
        if (MAUSL.CheckIncidentState("J05_Callum", "Awake"))
            MAUSL.KeepPhrase(new int[] { 2 });
        else
            MAUSL.KeepPhrase(new int[] { 4 });
    }

    public void J05_Cart_Cloth_Radish_4() { }

    public void J05_Cart_Cloth_Arrow_2() { }

    public void J05_Cart_LeatherStripes() { }

    // 2
    public void J05_Cart_LeatherStripes_Enable_2()
    {
        // Rows 2 and 4 play only while Callum is Awake and J00_LeatherStripes is not Lost;
        // otherwise row 6 plays, and that row grants the item.
        if (MAUSL.CheckIncidentState("J05_Callum", "Awake") && !MAUSL.CheckIncidentState("J00_LeatherStripes", "Lost"))
            MAUSL.KeepPhrase(new int[] { 2, 4 });
        else
            MAUSL.KeepPhrase(new int[] { 6 });
    }

    // 4
    public void J05_Cart_LeatherStripes_Enable_4() { }

    // 6
    public void J05_Cart_LeatherStripes_Enable_6()
    {
        // The item and progress are granted only after row 6 finishes.
        MAUSL.ExecuteOnCurrentRowEnds(TakeLeatherStripesOnRowEnds);
    }

    void TakeLeatherStripesOnRowEnds()
    {
        MAUSL.GetItem("Cart_LeatherStripes");
        MAUSL.SetProgressIncident("JP_GetItemLeatherStripes");
    }

    public void J05_Cart_KegsCart() { }

    // 2
    public void J05_Cart_KegsCart_Enable_2()
    {
        // When Awake, only row 2 plays and it can grant the info. When asleep, rows 4 and 6 play
        // and row 6 grants it.
        if (MAUSL.CheckIncidentState("J05_Callum", "Awake"))
        {
            MAUSL.KeepPhrase(new int[] { 2 });

            if (MAUSL.GetCurrentIncidentState("J00_InfoFreeFergus") == "NotAvailable")
                MAUSL.ExecuteOnCurrentRowEnds(GetInfoFreeFergus);
        }
        else
        {
            MAUSL.KeepPhrase(new int[] { 4, 6 });
        }
    }

    void GetInfoFreeFergus()
    {
        // Locks input until the InventoryItemsAnimationEnds event fires, which runs the registered
        // unlock handler. Setting J00_InfoFreeFergus to Available makes both NotAvailable checks
        // fail afterwards, so the info is granted only once.
        MAUSL.LockInputAndHideCursor();
        MAUInventoryManager.Instance.DontCloseInventoryNextTime = true;
        MAUMessaging.AddListener(GameEvent.InventoryItemsAnimationEnds, MAUSL.UnlockInputAndShowCursorOnEvent, true);
        MAUSL.SetIncident("J00_InfoFreeFergus", "Available", false);
        MAUSL.SetProgressIncident("JP_GetInfoBarrel");
    }

    // 4
    public void J05_Cart_KegsCart_Enable_4() { }

    // 6
    public void J05_Cart_KegsCart_Enable_6()
    {
        if (MAUSL.GetCurrentIncidentState("J00_InfoFreeFergus") == "NotAvailable")
            MAUSL.ExecuteOnCurrentRowEnds(GetInfoFreeFergus);
    }

    // 2
    public void J05_Cart_KegsCart_Handsaw_2() { }

    // 2
    public void J05_Cart_KegsCart_LeatherStripes_2() { }

    public void J05_KegsGround() { }

    public void J05_KegsGround_OnOpen() { }

    // 2
    public void J05_KegsGround_OnOpen_Enable_2()
    {        
        // The checks run in order: one keg left plays row 6 whatever else is true; otherwise
        // NotSaid plays row 2; any other state plays row 4.
        if (MAUSL.CheckIncidentState("J05_KegsLeft", "1"))
            MAUSL.KeepPhrase(new int[] { 6 });        
        else if (MAUSL.CheckIncidentState("J05_CallumSaidKegsRow", "NotSaid"))
            MAUSL.KeepPhrase(new int[] { 2 });
        else
            MAUSL.KeepPhrase(new int[] { 4 });        
    }

    // 4
    public void J05_KegsGround_OnOpen_Enable_4() { }

    // 6
    public void J05_KegsGround_OnOpen_Enable_6() { }

    // 90
    public void J05_KegsGround_OnOpen_Handsaw_90()
    {
        // Delegates to the Cart KegsCart Handsaw dialog instead of having its own rows.
        MAUSL.PlayRows("J05", "Cart", "KegsCart", "Handsaw", new int[] { 2 });
    }

    // 90
    public void J05_KegsGround_OnOpen_LeatherStripes_90()
    {
        MAUSL.PlayRows("J05", "Cart", "KegsCart", "LeatherStripes", new int[] { 2 });
    }

    public void J05_RoseWindow() { }

    public void J05_RoseWindow_OnOpen() { }

    // 90
    public void J05_RoseWindow_OnOpen_Enable_90()
    {
        // Plays rows from J03's RoseWindow dialog, not from J05.
        MAUSL.PlayRows("J03", "RoseWindow", "OnOpen", "Enable", new int[] { 2, 4 });
    }

    // 90
    public void J05_RoseWindow_OnOpen_CrossbowArrow_90()
    {
        MAUSL.PlayRows("J03", "RoseWindow", "OnOpen", "Crossbow|Arrow", new int[] { 2 });
    }

    public void J05_ExitJ04() { }
}
