/*
 * Drives the opening of this scene through handlers named after scene rows and hotspots. Opening
 * starts the Paris ambience, locks UI buttons and the inventory, and fades in; row 3 then opens
 * the PaulineTablet hotspot. Each of that hotspot's first five activations plays a reaction,
 * inserts text rows and moves Pauline's viewport further right. The fifth activation sets
 * N01_PaulineEntersToInterphone to True and reopens OnOpen after one second, so rows 2 and 3 are
 * skipped instead of 4 and 90, and row 90 walks the player to the intercom and loads
 * Conv_N01_Intercom.
 */
using System.Collections;
using UnityEngine;

public class N01 : MonoBehaviour
{
    public GameObject m_DummyIntroPauline;
    public MAUViewport3D m_Pauline_VP;

    public void N01_OnOpen()
    {
        MAUSL.PlaySound(MAUSoundType.Ambience, "Paris", false, 0f);
        MAUSL.SetProgressIncident("NP_BeginN01");
        MAUWorld.Instance.ChangePlayerControl(2);
        MAUWorld.Instance.UIController.UIButtonsLocked = true;
        MAUInventoryManager.Instance.Lock = true;
        MAUWorld.Instance.Veil.FadeIn(1f);
        MAUWorld.Instance.LockInput = false;
    }

    public void N01_OnOpen_OnOpen()
    {
    }

    public void N01_OnOpen_OnOpen_Enable_2()
    {
        // While the incident is still False, rows 4 and 90 are skipped so the tablet phase runs.
        // After OpenOnOpenHotspot sets it to True, rows 2 and 3 are skipped instead, and row 90
        // starts the intercom sequence.
        if (MAUSL.CheckIncidentState("N01_PaulineEntersToInterphone", "False"))
        {
            MAUSL.SkipDialogPhrase(new int[]
            {
                4,
                90
            });
        }
        else
        {
            MAUSL.SkipDialogPhrase(new int[]
            {
                2,
                3
            });
        }
    }

    public void N01_OnOpen_OnOpen_Enable_3()
    {
        MAUWorld.Instance.LockInput = true;
        base.StartCoroutine(this.IntroN01_Parte1_Coroutine(0.1f, 320, 160, false));
    }

    /// <summary>
    /// When bCloseVP is true, this waits for every viewport to finish closing before the delay. The
    /// hotspot opens only after the viewport has moved, so each reopening shows it at the new
    /// position.
    /// </summary>
    private IEnumerator IntroN01_Parte1_Coroutine(float fTimeToWait, int iX, int iY, bool bCloseVP)
    {
        if (bCloseVP)
        {
            yield return base.StartCoroutine(MAUSL.CloseAllViewports_Coroutine());
        }
        yield return new WaitForSeconds(fTimeToWait);
        this.m_Pauline_VP.SetScreenPosition(iX, iY);
        MAUSL.OpenHotspot("PaulineTablet", true);
    }

    public void N01_OnOpen_OnOpen_Enable_4()
    {
    }

    public void N01_OnOpen_OnOpen_Enable_90()
    {
        base.StartCoroutine(this.PaulineEntersInScreenCoroutine());
    }

    private IEnumerator PaulineEntersInScreenCoroutine()
    {
        // Input stays locked through the walk and the sound; Conv_N01_Intercom_OnOpen in
        // N01_Intercom unlocks it once the conversation opens.
        MAUSL.LockInputAndHideCursor();
        yield return base.StartCoroutine(MAUSL.Character_Goto_Coroutine(MAUWorld.Instance.CurrentPlayer, this.m_DummyIntroPauline.transform));
        yield return new WaitForSeconds(0.5f);
        MAUSL.SetAnimTrigger("Pauline_Amsterdan_Abierta", "Call");
        yield return new WaitForSeconds(0.75f);
        MAUSL.PlaySoundOnce(MAUSoundType.FX, "D_TELEFONILLO_CALLE", false, 0f, -1f, false);
        yield return new WaitForSeconds(1f);
        MAUSL.Conv_Load("Conv_N01_Intercom");
        // Set after loading so the intercom conversation cannot be dismissed with a click.
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
    }

    public void N01_PaulineTablet_OnOpen()
    {
        MAUSL.SetAnimState("Pauline_N01", "Idle", 0, 0f);
    }

    public void N01_PaulineTablet_OnOpen_Enable_2()
    {
        // The activation count picks one of five reactions; a count of 0 or above 5 matches no
        // branch and does nothing.
        if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 1)
        {
            MAUSL.SetAnimTrigger("Pauline_N01", "Asco");
            MAUSL.InsertRowsTextOnly("Video", "VN_IntroN03", "OnOpen", "Enable", new int[]
            {
                22
            });
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 2)
        {
            MAUSL.SetAnimTrigger("Pauline_N01", "Rolleye");
            MAUSL.InsertRowsTextOnly("Conv", "N03_Baxter", "Lv1", "Ch3", new int[]
            {
                4
            });
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 3)
        {
            MAUSL.SetAnimTrigger("Pauline_N01", "Aja");
            MAUSL.InsertRowsTextOnly("Conv", "N03_Baxter", "Lv2", "Enable", new int[]
            {
                6
            });
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 4)
        {
            MAUSL.SetAnimTrigger("Pauline_N01", "Creido");
            MAUSL.InsertRowsTextOnly("Video", "VN_BacktoN03", "OnOpen", "Enable", new int[]
            {
                8
            });
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 5)
        {
            MAUSL.SetAnimTrigger("Pauline_N01", "Flipar");
            MAUSL.InsertRowsTextOnly("Conv", "N03_Treason", "Lv1", "Enable", new int[]
            {
                10,
                18
            });
        }
    }

    public void N01_PaulineTablet_OnOpen_Enable_4()
    {
        // Spreads the viewport over five steps across a 1760-wide band starting at x=160. For
        // example, with OriginalWidth 560, num is 240, so the first open places it at x=400 and the fourth
        // at x=1120.
        int num = (1760 - this.m_Pauline_VP.OriginalWidth) / 5;
        // Counts 1 to 4 close any open viewports, then wait 1 to 2 seconds before moving the
        // viewport one more step right at y=180.
        if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 1)
        {
            base.StartCoroutine(this.IntroN01_Parte1_Coroutine(1f, 160 + num, 180, true));
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 2)
        {
            base.StartCoroutine(this.IntroN01_Parte1_Coroutine(2f, 160 + num * 2, 180, true));
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 3)
        {
            base.StartCoroutine(this.IntroN01_Parte1_Coroutine(1.5f, 160 + num * 3, 180, true));
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 4)
        {
            base.StartCoroutine(this.IntroN01_Parte1_Coroutine(1f, 160 + num * 4, 180, true));
        }
        else if (MAUSL.GetActivatedTimes("PaulineTablet_OnOpen") == 5)
        {
            // The fifth activation ends the tablet phase instead of reopening the tablet.
            MAUSL.CloseAllViewports();
            MAUSL.LockInputAndHideCursor();
            // Invoke looks the method up by its name string, so renaming OpenOnOpenHotspot
            // silently stops the sequence.
            base.Invoke("OpenOnOpenHotspot", 1f);
        }
    }

    public void OpenOnOpenHotspot()
    {
        // Must be set before OnOpen reopens, because N01_OnOpen_OnOpen_Enable_2 reads it to choose
        // which rows to skip.
        MAUSL.SetIncident("N01_PaulineEntersToInterphone", "True", false);
        MAUSL.OpenHotspot("OnOpen", true);
    }
}
