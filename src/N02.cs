/*
 * Runs a patrol sequence in which Gines follows a path, Lenny trails him, and Pauline waits hidden
 * or in a box, each placement chosen from incidents. Start caches Gines's path executor and
 * Lenny's follower, hooks dialog rows to place speech balloons, and starts N02Behaviour, which
 * waits for the world to initialize. If the N04 puzzle is unfinished, it plays lines picked by how
 * often the atrium was opened and starts the patrol; otherwise it stages the key theft.
 * OnPathFinished acts once, either returning to N04 or finishing the theft before returning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class N02 : MonoBehaviour
{
    public MAUNonPlayer lenny;

    public MAUNonPlayer gines;

    private MAUExecutePath ginesPath;

    private MAUFollowerNonPlayer lennyFollower;

    public Transform pathLeftInterior;

    public Transform pathLeftExterior;

    public Transform pathRigthInterior;

    public Transform pathRigthExterior;

    public Transform pathKeyGines;

    public Transform lennyFollowingGinesLeftSide;

    public Transform lennyFollowingGinesRightSide;

    /// <summary>
    /// Guards OnPathFinished so that only its first call starts a follow-up sequence; nothing in
    /// this class resets it.
    /// </summary>
    private bool pathFinished;

    /// <summary>
    /// Counter read by PlayDialogRows to choose which option's rows play, and incremented after
    /// each use.
    /// </summary>
    private MAUIncidentInteger incidentAtriumOpenedTimes;

    private void Start()
    {
        this.ginesPath = this.gines.GetComponent<MAUExecutePath>();
        this.lennyFollower = this.lenny.GetComponent<MAUFollowerNonPlayer>();
        MAUMessaging.AddListener(GameEvent.PlayDialogRow, new MAUMessaging.Callback(this.OnPlayDialogRow), false);
        base.StartCoroutine(this.N02Behaviour());
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.PlayDialogRow, new MAUMessaging.Callback(this.OnPlayDialogRow));
        MAUSL.StopSound(MAUSoundType.Generic, "N_SILLA_GINES_MOVIMIENTO_LOOP");
    }

    private bool OnPlayDialogRow(GameEvent gameEvent, object[] param)
    {
        MAUScriptRow mAUScriptRow = (MAUScriptRow)param[0];
        // Gines's lines get an 800-wide balloon at (50, 50); everyone else's sit at half the
        // reference width. For example, with a reference width of 1920, the balloon is 660 wide at
        // x=960.
        if (mAUScriptRow.Character == "GINES")
        {
            MAUDialogManager.Instance.FixedWidth = 800f;
            MAUSL.SetDialogPosition(50f, 50f);
        }
        else
        {
            MAUDialogManager.Instance.FixedWidth = (float)MAUConstants.REFERENCE_RESOLUTION_WIDTH / 2f - 300f;
            MAUSL.SetDialogPosition((float)MAUConstants.REFERENCE_RESOLUTION_WIDTH / 2f, 50f);
        }
        return false;
    }

    private IEnumerator N02Behaviour()
    {
        // Waits one frame, then keeps waiting until MAUWorld exists and reports it is initialized,
        // because incidents are read right after.
        yield return null;
        while (MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized)
        {
            yield return null;
        }
        MAUSL.LockInputAndHideCursor();
        this.incidentAtriumOpenedTimes = (MAUWorld.Instance.GetIncident("N04_AtriumOpenedTimes") as MAUIncidentInteger);
        // Requires an N04 component on the same GameObject; otherwise GetComponent returns null
        // and this call throws.
        base.GetComponent<N04>().SetVoices(true, false);
        if (MAUSL.CheckIncidentState("N04_PuzzleCompeted", "False"))
        {
            MAUWorld.Instance.Veil.FadeIn(0.3f);
            this.PlayDialogRows();
            // Lenny walks faster on the changed slope path: 0.65 against 0.55.
            this.lenny.Agent.speed = (MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged") ? 0.65f : 0.55f);
            string currentIncidentState;
            currentIncidentState = MAUSL.GetCurrentIncidentState("N04_PatrolSide");
            switch (currentIncidentState)
            {
                case "Left":
                    this.ginesPath.ExecutePath(MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged") ? this.pathLeftExterior : this.pathLeftInterior, true);
                    // Lenny's follow side depends on both the patrol side and the slope. Left with
                    // the changed path uses the left point and Left without it uses the right
                    // point; Right is the reverse. A patrol side other than Left or Right starts
                    // no path.
                    this.SetLennyPositionAndFollow(MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged") ? this.lennyFollowingGinesLeftSide : this.lennyFollowingGinesRightSide);
                    break;
                case "Right":
                    this.ginesPath.ExecutePath(MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged") ? this.pathRigthExterior : this.pathRigthInterior, true);
                    this.SetLennyPositionAndFollow(MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged") ? this.lennyFollowingGinesRightSide : this.lennyFollowingGinesLeftSide);
                    break;
            }
            if (MAUSL.CheckIncidentState("N02_ChangeBox", "True"))
            {
                // Builds the dummy and animation names from N04_BoxPlaced; for example, a state of
                // "2" gives DummyPlace2Box and Place2Box.
                MAUSL.SetGOTransform("Pauline_Amsterdan_Abierta", "DummyPlace" + MAUSL.GetCurrentIncidentState("N04_BoxPlaced") + "Box", false);
                MAUSL.SetAnimState("Pauline_Amsterdan_Abierta", "Place" + MAUSL.GetCurrentIncidentState("N04_BoxPlaced") + "Box", 0, 0f);
            }
            else
            {
                currentIncidentState = MAUSL.GetCurrentIncidentState("N04_PatrolSide");
                switch (currentIncidentState)
                {
                    case "Left":
                        MAUSL.SetGOTransform("Pauline_Amsterdan_Abierta", "DummyHiddenBox" + MAUSL.GetCurrentIncidentState("N04_BoxPlaced"), false);
                        MAUSL.SetAnimState("Pauline_Amsterdan_Abierta", "Box_Idle", 0, 0f);
                        break;
                    case "Right":
                        MAUSL.SetGOTransform("Pauline_Amsterdan_Abierta", "DummyHiddenWall", false);
                        MAUSL.SetAnimState("Pauline_Amsterdan_Abierta", "Wall_Idle", 0, 0f);
                        break;
                }
                // Triggers Pauline's Look animation one second after she is placed.
                base.StartCoroutine(this.LookAfterDelay());
            }
        }
        else
        {
            base.StartCoroutine(this.StealLennyKey_0());
        }
        yield break;
    }

    private IEnumerator LookAfterDelay()
    {
        yield return new WaitForSeconds(1f);
        MAUSL.SetAnimTrigger("Pauline_Amsterdan_Abierta", "Look");
        yield break;
    }

    public static string GetOptionLetter(int value)
    {
        string result;
        // Maps value modulo 8 onto OptionA to OptionH, so 10 gives remainder 2 and OptionC. A
        // negative value yields a negative remainder in C#, for example -3, which falls to the
        // default and gives OptionA.
        switch (value % 8)
        {
            case 0:
                result = "OptionA";
                break;
            case 1:
                result = "OptionB";
                break;
            case 2:
                result = "OptionC";
                break;
            case 3:
                result = "OptionD";
                break;
            case 4:
                result = "OptionE";
                break;
            case 5:
                result = "OptionF";
                break;
            case 6:
                result = "OptionG";
                break;
            case 7:
                result = "OptionH";
                break;
            default:
                result = "OptionA";
                break;
        }
        return result;
    }

    private void PlayDialogRows()
    {
        // Plays rows 2, 4 and 6 of the option for the current count. The count is then
        // incremented, so the next visit uses the next option and the options cycle after eight.
        MAUSL.PlayRows("N04", "Atrium", "OnOpen", N02.GetOptionLetter(this.incidentAtriumOpenedTimes.Value), new int[]
        {
            2,
            4,
            6
        });
        MAUSL.PlayDialog();
        this.incidentAtriumOpenedTimes.IncrementValue(1);
    }

    public void OnPathFinished()
    {
        // Only the first call acts; later calls return at once.
        if (this.pathFinished)
        {
            return;
        }
        this.pathFinished = true;
        if (MAUSL.CheckIncidentState("N04_PuzzleCompeted", "False"))
        {
            base.StartCoroutine(this.ReturnToN04());
        }
        else
        {
            base.StartCoroutine(this.StealLennyKey_1());
        }
    }

    private IEnumerator ReturnToN04()
    {
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        // Waits for the 0.3 s fade to finish before resetting N02_ChangeBox and switching scene.
        yield return new WaitForSeconds(0.3f);
        MAUSL.SetIncident("N02_ChangeBox", "False", false);
        MAUSL.OpenScene("N04_AtriumAlley|0", false);
        yield break;
    }

    private IEnumerator StealLennyKey_0()
    {
        // Places Pauline at the exit box, sends Gines along the key path with Lenny on the right,
        // and fades in. The theft continues in StealLennyKey_1 when OnPathFinished is called with
        // the puzzle completed.
        MAUSL.SetGOTransform("Pauline_Amsterdan_Abierta", "DummyExitBox", false);
        MAUSL.SetAnimState("Pauline_Amsterdan_Abierta", "ExitBox_Idle", 0, 0f);
        this.ginesPath.ExecutePath(this.pathKeyGines, true);
        this.SetLennyPositionAndFollow(this.lennyFollowingGinesRightSide);
        MAUWorld.Instance.Veil.FadeIn(1f);
        yield return new WaitForSeconds(1.1f);
        yield return new WaitForSeconds(1f);
        yield break;
    }

    private IEnumerator StealLennyKey_1()
    {
        yield return base.StartCoroutine(MAUSL.OpenVideoViewport_Coroutine("VN_PaulineTakesKey", false, false, true, true));
        // Marks the key as taken as soon as the video viewport coroutine finishes.
        MAUSL.SetIncident("N00_KeyN", "Taken", false);
        this.ginesPath.ExecutePath(this.pathRigthExterior, true);
        this.SetLennyPositionAndFollow(this.lennyFollowingGinesRightSide);
        yield return new WaitForSeconds(1.5f);
        yield return base.StartCoroutine(MAUSL.CloseAllViewports_Coroutine());
        MAUSL.SetAnimTrigger("Pauline_Amsterdan_Abierta", "ExitBox");
        MAUSL.SetAnimTrigger("Box_N02_Grande_Salir", "ExitBox");
        yield return new WaitForSeconds(1.5f);
        // ReturnToN04 starts its own fade-out as well, then waits 0.3 s before changing scene.
        MAUWorld.Instance.Veil.FadeOut(0.3f, 0f);
        base.StartCoroutine(this.ReturnToN04());
        yield break;
    }

    private void SetLennyPositionAndFollow(Transform point)
    {
        // The agent is disabled while the transform is set directly and re-enabled afterwards;
        // following then restarts toward the new point.
        this.lennyFollower.StopFollow();
        this.lenny.Agent.enabled = false;
        // Places Lenny behind the point along its forward axis: 1.4 units normally, 0.05 on the
        // changed slope path. For a point at z=10 facing +z, Lenny starts at z=8.6.
        this.lenny.transform.position = point.position - point.transform.forward * ((!MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged")) ? 1.4f : 0.05f);
        this.lenny.transform.rotation = point.rotation;
        this.lenny.Agent.enabled = true;
        this.lennyFollower.FollowTo(point);
    }

    public void ChangeLennyFollowPoint()
    {
        base.StartCoroutine(this.ChangeLennyFollowPoint_Coroutine());
    }

    private IEnumerator ChangeLennyFollowPoint_Coroutine()
    {
        // Uses a shorter delay on the changed slope path: 0.2 s instead of 0.75 s.
        yield return new WaitForSeconds(MAUSL.CheckIncidentState("N04_SlopePuzzle", "PathChanged") ? 0.2f : 0.75f);
        if (this.lennyFollower != null && this.lennyFollower.followingPoint != null)
        {
            // Swaps sides: a left follow point becomes right, and any other point becomes left.
            // Nothing happens if the follower or its point is null.
            if (this.lennyFollower.followingPoint == this.lennyFollowingGinesLeftSide)
            {
                this.lennyFollower.FollowTo(this.lennyFollowingGinesRightSide);
            }
            else
            {
                this.lennyFollower.FollowTo(this.lennyFollowingGinesLeftSide);
            }
        }
        yield break;
    }
}
