/*
 * Handles the rows of the Baxter conversation and the jump into the kid conversation. Start tells
 * the viewport manager not to open secondary character viewports during conversations and
 * subscribes to row and dialog-end events; OnDestroy undoes both. The first conversation call
 * finds the John, Baxter and Gines viewports by name, and the listeners do nothing until then.
 * Level 1 records the choice branches taken and moves to level 2 once two are recorded; level 2's
 * row 90 exits, plays a video and loads Conv_N03_KidBaxter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class N03_Baxter : MonoBehaviour
{
    private MAUViewport3D JohnVP;

    private MAUViewport3D BaxterVP;

    private MAUViewport3D GinesVP;

    /// <summary>
    /// Loaded in Conv_N03_Baxter_OnOpen; the Ch handlers dereference it, so they rely on OnOpen
    /// having run first.
    /// </summary>
    private MAUIncidentObject incidentChLv1;

    private void Start()
    {
        MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = true;
        MAUMessaging.AddListener(GameEvent.PlayDialogRow, new MAUMessaging.Callback(this.OnPlayDialogRow), false);
        MAUMessaging.AddListener(GameEvent.DialogEnds, new MAUMessaging.Callback(this.OnDialogEnds), false);
    }

    private void OnDestroy()
    {
        MAUViewportManager.Instance.AvoidOpenSecondaryCharacterViewportInConversation = false;
        MAUMessaging.RemoveListener(GameEvent.PlayDialogRow, new MAUMessaging.Callback(this.OnPlayDialogRow));
        MAUMessaging.RemoveListener(GameEvent.DialogEnds, new MAUMessaging.Callback(this.OnDialogEnds));
    }

    private bool OnPlayDialogRow(GameEvent gameEvent, object[] param)
    {
        // Row events can arrive before Conv_N03_Baxter has found the viewports; they are ignored
        // until all three are set.
        if (this.JohnVP == null || this.BaxterVP == null || this.GinesVP == null)
        {
            return false;
        }
        MAUScriptRow mAUScriptRow = (MAUScriptRow)param[0];
        string text = mAUScriptRow.GetTranslatedTextWithQuotes("en");
        string character = mAUScriptRow.Character;
        if (character != null)
        {
            // John or Baxter rows show Baxter alone, and Gines rows show both Baxter and Gines.
            // Other speakers leave the viewports as they are.
            if (character == "JOHN" || character == "BAXTER")
            {
                this.BaxterVP.Show();
                this.GinesVP.Hide();
                return false;
            }
            if (character == "GINES")
            {
                this.BaxterVP.Show();
                this.GinesVP.Show();
                return false;
            }
        }
        return false;
    }

    private bool OnDialogEnds(GameEvent gameEvent, object[] param)
    {
        if (this.JohnVP == null || this.BaxterVP == null || this.GinesVP == null)
        {
            return false;
        }
        return false;
    }

    private IEnumerator HideNoPlayerVPWhenDialogEnds()
    {
        // Waits one frame, then, if no dialog is showing, leaves only John's viewport visible.
        yield return null;
        if (!MAUDialogManager.Instance.IsShowingDialog)
        {
            this.JohnVP.Show();
            this.BaxterVP.Hide();
            this.GinesVP.Hide();
        }
        yield break;
    }

    private void SetBaxterRight()
    {
        this.BaxterVP.SetScreenPosition(988, 113);
        // Keeps the balloon peak of character setup entry 1 on the same side as the viewport:
        // x=988 for right and x=212 for left.
        MAUDialogManager.Instance.ConversationSettings.m_CharactersSetup[1].balloonPeakPosition = BallonPeakPosition.TopRight;
    }

    private void SetBaxterLeft()
    {
        this.BaxterVP.SetScreenPosition(212, 113);
        MAUDialogManager.Instance.ConversationSettings.m_CharactersSetup[1].balloonPeakPosition = BallonPeakPosition.TopLeft;
    }

    public void Conv_N03_Baxter()
    {
        MAUViewportManager.Instance.HideConversationViewports();
        if (this.JohnVP == null || this.BaxterVP == null || this.GinesVP == null)
        {
            // Scans the conversation's viewports by name. A later match with the same name
            // overwrites an earlier one, and a missing name leaves that field null.
            using (IEnumerator<MAUViewport3D> enumerator = ((IEnumerable<MAUViewport3D>)MAUDialogManager.Instance.ConversationSettings.m_Viewports).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    MAUViewport3D item = enumerator.Current;
                    if (item.Name == "John")
                    {
                        this.JohnVP = item;
                    }
                    if (item.Name == "Baxter")
                    {
                        this.BaxterVP = item;
                    }
                    if (item.Name == "Gines")
                    {
                        this.GinesVP = item;
                    }
                }
            }
        }
    }

    public void Conv_N03_Baxter_OnOpen()
    {
        MAUSL.UnlockInputAndShowCursor();
        this.incidentChLv1 = (MAUWorld.Instance.GetIncident("N03_ConvBaxterChLv1") as MAUIncidentObject);
    }

    public void Conv_N03_Baxter_Lv1()
    {
    }

    public void Conv_N03_Baxter_Lv1_Enable_14()
    {
        // On any later entry into level 1 after it has already been chosen, row 14 is skipped.
        if (MAUSL.Conv_Level_GetChosenTimes("N03_Baxter", 1) > 0)
        {
            MAUSL.SkipDialogPhrase(new int[]
            {
                14
            });
        }
    }

    public void Conv_N03_Baxter_Lv1_Ch1_1()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch1_2()
    {
        // Records this branch; later rows compare the number of recorded branches with 2.
        this.incidentChLv1.AddStatus("Ch1");
    }

    public void Conv_N03_Baxter_Lv1_Ch1_4()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch1_6()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch1_8()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch1_10()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch1_12()
    {
        // Rows 12 and 14 play only once at least two branches have been recorded.
        if (this.incidentChLv1.Count < 2)
        {
            MAUSL.SkipDialogPhrase(new int[]
            {
                12,
                14
            });
        }
    }

    public void Conv_N03_Baxter_Lv1_Ch1_14()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch1_90()
    {
        // Two recorded branches move the conversation to level 2.
        if (this.incidentChLv1.Count == 2)
        {
            MAUSL.Conv_SetNextLevel(2);
        }
    }

    public void Conv_N03_Baxter_Lv1_Ch2_1()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_2()
    {
        this.incidentChLv1.AddStatus("Ch2");
    }

    public void Conv_N03_Baxter_Lv1_Ch2_4()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_6()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_8()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_10()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_12()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_14()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch2_16()
    {
        if (this.incidentChLv1.Count < 2)
        {
            MAUSL.SkipDialogPhrase(new int[]
            {
                16
            });
        }
    }

    public void Conv_N03_Baxter_Lv1_Ch2_90()
    {
        if (this.incidentChLv1.Count == 2)
        {
            MAUSL.Conv_SetNextLevel(2);
        }
    }

    public void Conv_N03_Baxter_Lv1_Ch3_1()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch3_2()
    {
        this.incidentChLv1.AddStatus("Ch3");
    }

    public void Conv_N03_Baxter_Lv1_Ch3_4()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch3_6()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch3_8()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch3_10()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch3_12()
    {
    }

    public void Conv_N03_Baxter_Lv1_Ch3_90()
    {
        // Instead of switching level itself, Ch3 replays Ch1's rows 12, 14 and 90 once more than
        // one branch is recorded; Ch1's row 90 is where level 2 is set.
        if (this.incidentChLv1.Count > 1)
        {
            MAUSL.PlayRows("Conv", "N03_Baxter", "Lv1", "Ch1", new int[]
            {
                12,
                14,
                90
            });
        }
    }

    public void Conv_N03_Baxter_Lv2()
    {
    }

    public void Conv_N03_Baxter_Lv2_Enable_2()
    {
    }

    public void Conv_N03_Baxter_Lv2_Enable_4()
    {
    }

    public void Conv_N03_Baxter_Lv2_Enable_6()
    {
    }

    public void Conv_N03_Baxter_Lv2_Enable_8()
    {
    }

    public void Conv_N03_Baxter_Lv2_Enable_90()
    {
        this.GoToKidBaxterConversation();
    }

    public void Conv_N03_Baxter_Lv2_Ch1_2()
    {
    }

    private void GoToKidBaxterConversation()
    {
        MAUSL.LockInputAndHideCursor();
        // Registered before Conv_Exit so the close event is caught; the video starts only after
        // the conversation viewports have closed.
        MAUMessaging.AddListener(GameEvent.ConversationViewportsClosed, new MAUMessaging.Callback(this.OnBaxterConversationClosed), true);
        MAUSL.Conv_Exit();
    }

    private bool OnBaxterConversationClosed(GameEvent gameEvent, object[] param)
    {
        base.StartCoroutine(this.VN_AsylumAndN03_KidBaxter());
        return false;
    }

    private IEnumerator VN_AsylumAndN03_KidBaxter()
    {
        // Suspends the Baxter music so ExecuteBacktoN03 in N03 can restore it later.
        MAUSL.SuspendMusic("N03_Baxter");
        MAUSL.PlaySound(MAUSoundType.Music, "N03_LittleVic", false, 0f);
        yield return base.StartCoroutine(MAUSL.ShowVideoFullScreenConv_Coroutine("VN_Asylum", true, string.Empty, string.Empty, string.Empty));
        MAUSL.Conv_Load("Conv_N03_KidBaxter");
        // Set after loading so the kid conversation cannot be closed with a click.
        MAUWorld.Instance.UIController.ConversationController.ExitWithClickEnabled = false;
        yield break;
    }
}
