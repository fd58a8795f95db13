using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The script language facade: the functions that the script engine's commands (MAUScriptEngine)
/// and the scene scripts call. Each one forwards to the manager that owns the job (MAUWorld,
/// MAUDialogManager, MAUViewportManager, MAUHotspotManager, MAUInventoryManager, the sound
/// controller...). The *_Coroutine functions are started by the caller and end when what they
/// started is over.
/// </summary>
public static class MAUSL
{
    /// <summary>
    /// Camera depth of a video overlapped on a viewport, above the viewport camera (depth 0).
    /// </summary>
    private const int OVERLAP_VIDEO_DEPTH = 1;

    /// <summary>
    /// Name that scripts use for the character the player controls.
    /// </summary>
    private const string CURRENT_PLAYER = "PLAYER";

    #region Input and cursor

    /// <summary>
    /// Locks the player's input and hides the cursor until UnlockInputAndShowCursor. Calls do not
    /// nest: one unlock releases any number of locks.
    /// </summary>
    public static void LockInputAndHideCursor()
    {
        MAUWorld.Instance.LockInput = true;
        MAUWorld.Instance.UIController.Cursor.HideAndLock();
    }

    /// <summary>
    /// Parameterless, so it can be given as a MAUVideoPlayer.OnVideoFinished callback.
    /// </summary>
    public static void UnlockInputAndShowCursor()
    {
        MAUWorld.Instance.LockInput = false;
        MAUWorld.Instance.UIController.Cursor.UnlockAndShow();
    }

    /// <summary>
    /// MAUMessaging listener that unlocks input once, on the first event it receives, and then
    /// removes itself from that event.
    /// </summary>
    public static bool UnlockInputAndShowCursorOnEvent(GameEvent gameEvent, params object[] param)
    {
        MAUMessaging.RemoveListener(gameEvent, UnlockInputAndShowCursorOnEvent);
        UnlockInputAndShowCursor();
        return false;
    }

    public static void CursorShow()
    {
        MAUWorld.Instance.UIController.Cursor.Show();
    }

    public static void CursorHide()
    {
        MAUWorld.Instance.UIController.Cursor.Hide();
    }

    #endregion

    #region Incidents and progress

    public static bool HasIncident(string _strIncident)
    {
        return MAUWorld.Instance.HasIncident(_strIncident);
    }

    public static bool CheckIncidentState(string _strIncident, string _strState)
    {
        return MAUWorld.Instance.CheckIncident(_strIncident, _strState);
    }

    /// <summary>
    /// Empty when the incident does not exist (MAUWorld logs it).
    /// </summary>
    public static string GetCurrentIncidentState(string _strIncident)
    {
        MAUIIncident incident = MAUWorld.Instance.GetIncident(_strIncident);
        return incident != null ? incident.CurrentStatus : string.Empty;
    }

    /// <summary>
    /// Sets the status of an existing incident. A missing one is logged, and registered with that
    /// status only when _bCreateIfNotExists is set.
    /// </summary>
    public static void SetIncident(string _strIncident, string _strState, bool _bCreateIfNotExists = false)
    {
        if (MAUWorld.Instance.HasIncident(_strIncident))
        {
            MAUWorld.Instance.GetIncident(_strIncident).SetCurrentStatus(_strState);
        }
        else
        {
            Debug.LogError("[MAUSL] SetIncident: incident " + _strIncident + " doesn't exist");
            if (_bCreateIfNotExists)
            {
                new MAUIncidentObject(_strIncident, new List<string> { _strState });
            }
        }
    }

    /// <summary>
    /// The first status is the current one; the incident registers itself in MAUWorld.
    /// </summary>
    public static void RegisterIncident(string _strIncident, string[] _vStatus)
    {
        new MAUIncidentObject(_strIncident, new List<string>(_vStatus));
    }

    public static void SetProgressIncident(string _strIncident)
    {
        MAUProgress.Instance.SetIncidentProgress(_strIncident);
    }

    /// <summary>
    /// Times a hotspot was opened. Takes the hotspot's incident key, or its name as the hotspot
    /// manager knows it ("Door_OnOpen", "Diary_Item").
    /// </summary>
    public static int GetActivatedTimes(string _strHotspot)
    {
        string strKey = _strHotspot;
        if (!MAUWorld.Instance.HasIncident(strKey))
        {
            MAUHotspot hotspot = MAUHotspotManager.Instance.TryToFindHotspot(_strHotspot);
            strKey = (hotspot != null) ? hotspot.IncidentKey : HotspotIncidentKey(_strHotspot);
        }

        MAUIncidentHotspot incident = MAUWorld.Instance.HasIncident(strKey) ? MAUWorld.Instance.GetIncident(strKey) as MAUIncidentHotspot : null;
        return (incident != null) ? incident.ActivatedTimes : 0;
    }

    /// <summary>
    /// The key MAUHotspot.IncidentKey gives a hotspot of the current screen, for a hotspot that is
    /// not loaded: "A03_Door_OnOpenHS", or "A00_DiaryHS" for "Diary_Item".
    /// </summary>
    private static string HotspotIncidentKey(string _strHotspot)
    {
        string strScreen = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0, 3);
        if (_strHotspot.Contains("_Item"))
        {
            return strScreen[0] + "00_" + _strHotspot.Replace("_Item", string.Empty) + "HS";
        }
        return strScreen + "_" + _strHotspot + "HS";
    }

    #endregion

    #region Dialog

    public static void PlayRows(string _strScreen, string _strHotspot, string _strSubHotspot, string _strAction, params int[] _vRows)
    {
        MAUWorld.Instance.Script.PlayRows(_strScreen, _strHotspot, _strSubHotspot, _strAction, _vRows);
    }

    public static void PlayRowsBut(string _strScreen, string _strHotspot, string _strSubHotspot, string _strAction, params int[] _vRows)
    {
        MAUWorld.Instance.Script.PlayRowsBut(_strScreen, _strHotspot, _strSubHotspot, _strAction, _vRows);
    }

    public static void InsertRows(string _strScreen, string _strHotspot, string _strSubHotspot, string _strAction, params int[] _vRows)
    {
        MAUWorld.Instance.Script.InsertRows(_strScreen, _strHotspot, _strSubHotspot, _strAction, _vRows);
    }

    public static void InsertRowsTextOnly(string _strScreen, string _strHotspot, string _strSubHotspot, string _strAction, params int[] _vRows)
    {
        MAUWorld.Instance.Script.InsertRowsTextOnly(_strScreen, _strHotspot, _strSubHotspot, _strAction, _vRows);
    }

    /// <summary>
    /// Queues the row with that key ("Screen_Hotspot_SubHotspot_Action_PhraseID"). Hotspot names
    /// hold no '_', so the first two parts name the screen and the hotspot.
    /// </summary>
    public static void AddRow(string _strRowKey)
    {
        string[] vParts = _strRowKey.Split('_');
        List<MAUScriptRow> vRows = (vParts.Length > 1) ? MAUWorld.Instance.Script.GetRows(vParts[0], vParts[1]) : null;
        MAUScriptRow row = (vRows != null) ? vRows.Find(r => r.Key == _strRowKey) : null;

        if (row != null)
        {
            MAUDialogManager.Instance.AddRowToDialog(row);
        }
        else
        {
            Debug.LogError("[MAUSL] AddRow: row " + _strRowKey + " not found");
        }
    }

    public static void PlayDialog()
    {
        MAUDialogManager.Instance.PlayDialog();
    }

    public static void StopDialog()
    {
        MAUDialogManager.Instance.StopDialog();
    }

    public static void GoToNextDialogRow()
    {
        MAUDialogManager.Instance.GoToNextDialogRow();
    }

    /// <summary>
    /// Only the listed phrases of the dialog being played are kept; the others are skipped.
    /// </summary>
    public static void KeepPhrase(params int[] _vPhrases)
    {
        MAUDialogManager.Instance.KeepPhrase(_vPhrases);
    }

    public static void SkipDialogPhrase(params int[] _vPhrases)
    {
        MAUDialogManager.Instance.SkipPhrase(_vPhrases);
    }

    /// <summary>
    /// The callback runs once, when the row being played ends.
    /// </summary>
    public static void ExecuteOnCurrentRowEnds(MAUDialogManager.OnCurrentRowEndsType _onRowEnds)
    {
        MAUDialogManager.Instance.OnCurrentRowEnds = _onRowEnds;
    }

    /// <summary>
    /// Holds the dialog after the current row until the take-object animation ends.
    /// </summary>
    public static void PauseDialogAndResumeWhenTakingObjectAnimationEnds()
    {
        MAUDialogManager.Instance.Paused = true;
        MAUMessaging.AddListener(GameEvent.TakingObjectAnimationEnd, OnTakingObjectAnimationEnds, true);
    }

    private static bool OnTakingObjectAnimationEnds(GameEvent gameEvent, params object[] param)
    {
        MAUDialogManager.Instance.Paused = false;
        return false;
    }

    /// <summary>
    /// Position of the next balloon, in reference resolution units.
    /// </summary>
    public static void SetDialogPosition(float _fX, float _fY)
    {
        MAUDialogManager.Instance.FixedPosition = new Vector2(_fX, _fY);
    }

    public static void GodDialogHide()
    {
        MAUWorld.Instance.UIController.godDialogCanvas.Hide();
    }

    public static void BallonDialogHide()
    {
        MAUWorld.Instance.UIController.defaultDialogCanvas.Hide();
    }

    #endregion

    #region Conversations

    /// <summary>
    /// Loads the conversation scene additively; its MAUSetConversation starts it.
    /// </summary>
    public static void Conv_Load(string _strConversationScene)
    {
        MAUWorld.Instance.LoadConversationFromMAUSL(_strConversationScene);
    }

    /// <summary>
    /// Parameterless, so it can be given as a row-end callback.
    /// </summary>
    public static void Conv_Exit()
    {
        MAUDialogManager.Instance.StopConversation();
    }

    public static void Conv_SetNextLevel(int _iLevel)
    {
        MAUDialogManager.Instance.SetNextConversationLevel(_iLevel);
    }

    /// <summary>
    /// A level of -1 keeps the level that going back returns to.
    /// </summary>
    public static void Conv_SetEnableGoBack(bool _bEnable, int _iLevel)
    {
        MAUDialogManager.Instance.SetConversationEnableGoBack(_bEnable);
        if (_iLevel != -1)
        {
            MAUDialogManager.Instance.SetPreviousConversationLevel(_iLevel);
        }
    }

    public static void Conv_SetEnableExit(bool _bEnable)
    {
        MAUDialogManager.Instance.SetConversationEnableExit(_bEnable);
    }

    /// <summary>
    /// One option number, or several separated by '|' ("2|5").
    /// </summary>
    public static void Conv_RemoveOption(string _strOptions)
    {
        string[] vOptions = _strOptions.Split('|');
        int[] vIntOptions = new int[vOptions.Length];
        for (int i = 0; i < vOptions.Length; ++i)
        {
            vIntOptions[i] = int.Parse(vOptions[i]);
        }
        MAUDialogManager.Instance.RemoveConversationOption(vIntOptions);
    }

    public static int Conv_GetActivatedTimes(string _strConversation)
    {
        MAUIncidentConversation incident = GetConversationIncident(_strConversation);
        return (incident != null) ? incident.ActivatedTimes : 0;
    }

    public static int Conv_Level_GetChosenTimes(string _strConversation, int _iLevel)
    {
        MAUIncidentConversation incident = GetConversationIncident(_strConversation);
        return (incident != null) ? incident.GetConversationLevelChosenTimes(_iLevel) : 0;
    }

    public static int Conv_Option_GetChosenTimes(string _strConversation, int _iLevel, int _iOption)
    {
        MAUIncidentConversation incident = GetConversationIncident(_strConversation);
        return (incident != null) ? incident.GetConversationOptionChosenTimes(_iLevel, _iOption) : 0;
    }

    /// <summary>
    /// The incident MAUDialogManager keeps for a conversation, "&lt;conversation&gt;_Conversation",
    /// or null before the conversation was first played.
    /// </summary>
    private static MAUIncidentConversation GetConversationIncident(string _strConversation)
    {
        string strKey = _strConversation + "_Conversation";
        return MAUWorld.Instance.HasIncident(strKey) ? MAUWorld.Instance.GetIncident(strKey) as MAUIncidentConversation : null;
    }

    #endregion

    #region Sound

    /// <summary>
    /// Starts the channel of that type whose object or clip has that name (GameEvent.StartSound),
    /// optionally fading in and from seek seconds.
    /// </summary>
    public static void PlaySound(MAUSoundType _type, string _strSound, bool _bFadeIn = false, float _fSeekTime = 0.0f)
    {
        MAUMessaging.Send(GameEvent.StartSound, _type, _strSound, _bFadeIn, _fSeekTime);
    }

    /// <summary>
    /// Plays the clip of the registered channel with that object or clip name once, from the
    /// start: no loop, the channel's volume when _fVolume is negative. Returns the channel, or null
    /// when no channel has that sound.
    /// </summary>
    public static MAUChannel PlaySoundOnce(MAUSoundType _type, string _strSound, bool _bFadeIn = false, float _fSeekTime = 0.0f, float _fVolume = -1.0f, bool _bForceStart = false)
    {
        MAUChannel channel = FindChannel(_strSound);
        if (channel == null)
        {
            Debug.LogError("[MAUSL] PlaySoundOnce: no channel has the sound " + _strSound);
            return null;
        }

        channel.Play(_type, channel.AudioSource.clip, _bFadeIn, _fSeekTime, _fVolume, _bForceStart);
        return channel;
    }

    /// <summary>
    /// Same name rule as the channels' sound events: the channel object's name or its clip's name.
    /// </summary>
    private static MAUChannel FindChannel(string _strSound)
    {
        foreach (MAUChannel channel in MAUWorld.Instance.SoundController.totalChannelsInScene)
        {
            if (channel != null && channel.AudioSource != null &&
                (channel.gameObject.name == _strSound || (channel.AudioSource.clip != null && channel.AudioSource.clip.name == _strSound)))
            {
                return channel;
            }
        }
        return null;
    }

    public static void StopSound(MAUSoundType _type, string _strSound)
    {
        MAUMessaging.Send(GameEvent.StopSound, _type, _strSound);
    }

    public static void FadeSound(MAUSoundType _type, string _strSound, float _fTargetVolume, float _fTime)
    {
        MAUMessaging.Send(GameEvent.FadeSound, _type, _strSound, _fTargetVolume, _fTime);
    }

    /// <summary>
    /// Stereo pan from -1 (left) to 1 (right).
    /// </summary>
    public static void PanSound(MAUSoundType _type, string _strSound, float _fPan)
    {
        MAUMessaging.Send(GameEvent.PanSound, _type, _strSound, _fPan);
    }

    /// <summary>
    /// Suspends the music channel with that name until RestoreMusic.
    /// </summary>
    public static void SuspendMusic(string _strMusicChannel)
    {
        MAUMessaging.Send(GameEvent.SuspendMusic, _strMusicChannel);
    }

    public static void RestoreMusic(string _strMusicChannel)
    {
        MAUMessaging.Send(GameEvent.RestoreMusic, _strMusicChannel);
    }

    /// <summary>
    /// The reverb functions act on the reverb zone of the block's sound bank, if it has one.
    /// </summary>
    public static void EnableReverb()
    {
        AudioReverbZone reverb = MAUWorld.Instance.SoundController.reverbZone;
        if (reverb != null)
        {
            reverb.enabled = true;
        }
    }

    public static void DisableReverb()
    {
        AudioReverbZone reverb = MAUWorld.Instance.SoundController.reverbZone;
        if (reverb != null)
        {
            reverb.enabled = false;
        }
    }

    public static void PresetReverb(AudioReverbPreset _preset, float _fMinDistance, float _fMaxDistance)
    {
        AudioReverbZone reverb = MAUWorld.Instance.SoundController.reverbZone;
        if (reverb != null)
        {
            reverb.reverbPreset = _preset;
            reverb.minDistance = _fMinDistance;
            reverb.maxDistance = _fMaxDistance;
        }
    }

    #endregion

    #region Hotspots

    public static void OpenHotspot(string _strHotspot, bool _bAnimated)
    {
        MAUHotspotManager.Instance.OpenHotspot(_strHotspot, _bAnimated);
    }

    public static void EnableHotspot(string _strHotspot)
    {
        MAUHotspotManager.Instance.EnableHotspot(_strHotspot);
    }

    public static void DisableHotspot(string _strHotspot)
    {
        MAUHotspotManager.Instance.DisableHotspot(_strHotspot);
    }

    public static void RemoveHotspot(string _strHotspot)
    {
        MAUHotspotManager.Instance.RemoveHotspot(_strHotspot);
    }

    /// <summary>
    /// Enables or disables an action (an item key, or "Enable") of a sub-hotspot. Item hotspots
    /// are named without their "_Item" suffix and flagged with _bItemHotspot.
    /// </summary>
    public static void HotspotActionEnabled(string _strAction, string _strHotspot, bool _bEnabled, bool _bItemHotspot = false)
    {
        MAUHotspot hotspot = MAUHotspotManager.Instance.GetHotspot(_strHotspot + (_bItemHotspot ? "_Item" : string.Empty));
        if (hotspot != null)
        {
            hotspot.ActionEnabled(_strAction, _bEnabled);
        }
    }

    /// <summary>
    /// The sub-hotspot icons of the current viewport.
    /// </summary>
    public static void ShowHotspotsUI()
    {
        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Show(MAUViewportManager.Instance.CurrentViewport as MAUViewport3D);
    }

    public static void HideHotspotsUI()
    {
        MAUWorld.Instance.UIController.ViewportUI.HotspotsController.Hide();
    }

    #endregion

    #region Inventory

    /// <summary>
    /// Takes the item of that hotspot: runs its MAUActionGetItem, which sets the item incidents
    /// and removes what it was told to.
    /// </summary>
    public static void GetItem(string _strHotspot)
    {
        MAUHotspot hotspot = MAUHotspotManager.Instance.GetHotspot(_strHotspot);
        MAUActionGetItem action = (hotspot != null) ? hotspot.GetComponent<MAUActionGetItem>() : null;

        if (action != null)
        {
            action.OnAction();
        }
        else
        {
            Debug.LogError("[MAUSL] GetItem: hotspot " + _strHotspot + " has no MAUActionGetItem");
        }
    }

    /// <summary>
    /// Times the item was used with that item or hotspot. _bCheckActivatedRows is accepted as
    /// the script passes it (ITEM_GETUSEDTIMESWITH); the count does not depend on it.
    /// </summary>
    public static int Item_GetUsedTimesWith(string _strItem, string _strObject, bool _bCheckActivatedRows = false)
    {
        MAUInventoryItem item = MAUInventoryManager.Instance.GetItem(_strItem);
        return (item != null) ? item.GetUsedTimesWithObject(_strObject) : 0;
    }

    /// <summary>
    /// Opens the item's viewport.
    /// </summary>
    public static void ShowItem(string _strItem)
    {
        MAUWorld.Instance.ViewInventoryItem(_strItem);
    }

    /// <summary>
    /// Shows another item in the inventory viewport that is open.
    /// </summary>
    public static void ShowItemCurrentViewport(string _strItem, bool _bLaunchHotspot)
    {
        MAUWorld.Instance.ChangeInventoryItemInViewport(_strItem, _bLaunchHotspot);
    }

    /// <summary>
    /// The item's "can't be used" feedback.
    /// </summary>
    public static void ShowForbidden(string _strItem)
    {
        MAUInventoryItem item = MAUInventoryManager.Instance.GetItem(_strItem);
        if (item != null)
        {
            item.ShowForbidden();
        }
    }

    public static void CloseAllItemToUseWithWindows()
    {
        MAUInventoryManager.Instance.UseWindowController.CloseAllItemToUseWithWindows();
    }

    #endregion

    #region Viewports

    /// <summary>
    /// Opens a viewport of the scene by name and returns it (null when there is none).
    /// </summary>
    public static MAUIViewport OpenViewport(string _strViewport, bool _bInstant = false, bool _bFromCenter = false, bool _bAnimated = true)
    {
        return MAUViewportManager.Instance.OpenViewport(_strViewport, _bInstant, _bFromCenter, _bAnimated);
    }

    /// <summary>
    /// Opens the viewport and ends when its open animation has ended. For a video viewport,
    /// _bAutoClose says whether it closes itself when the video ends.
    /// </summary>
    public static IEnumerator OpenViewport_Coroutine(string _strViewport, bool _bInstant, bool _bFromCenter, bool _bAnimated, bool _bAutoClose = false)
    {
        MAUIViewport viewport = OpenViewport(_strViewport, _bInstant, _bFromCenter, _bAnimated);
        if (viewport == null)
        {
            Debug.LogError("[MAUSL] OpenViewport_Coroutine: viewport " + _strViewport + " not found");
            yield break;
        }

        if (viewport is MAUViewportVideo)
        {
            ((MAUViewportVideo)viewport).m_AutoClose = _bAutoClose;
        }

        yield return WaitForState(viewport, UIElementState.Visible);
    }

    /// <summary>
    /// Opens a video viewport and ends when its video ends. Unless _bAutoClose is set, the viewport
    /// stays open on the last frame for the caller to close.
    /// </summary>
    public static IEnumerator OpenVideoViewport_Coroutine(string _strViewport, bool _bInstant, bool _bFromCenter, bool _bAnimated, bool _bAutoClose = false)
    {
        MAUViewportVideo video = OpenViewport(_strViewport, _bInstant, _bFromCenter, _bAnimated) as MAUViewportVideo;
        if (video == null)
        {
            Debug.LogError("[MAUSL] OpenVideoViewport_Coroutine: " + _strViewport + " is not a video viewport");
            yield break;
        }

        video.m_AutoClose = _bAutoClose;
        while (video != null && video.VideoState != VideoState.End)
        {
            yield return null;
        }
    }

    public static void CloseViewport(string _strViewport, bool _bAnimated)
    {
        MAUViewportManager.Instance.CloseViewport(_strViewport, _bAnimated);
    }

    /// <summary>
    /// Parameterless, so it can be given as a row-end callback.
    /// </summary>
    public static void CloseAllViewports()
    {
        MAUViewportManager.Instance.CloseAllViewports();
    }

    /// <summary>
    /// Ends when the viewports that were open have finished closing.
    /// </summary>
    public static IEnumerator CloseAllViewports_Coroutine()
    {
        List<MAUIViewport> vClosing = new List<MAUIViewport>(MAUViewportManager.Instance.OpenedViewports.Keys);
        CloseAllViewports();

        foreach (MAUIViewport viewport in vClosing)
        {
            yield return WaitForState(viewport, UIElementState.Hidden);
        }
    }

    /// <summary>
    /// Closes the viewport opened last, the current one.
    /// </summary>
    public static void CloseLastViewport()
    {
        MAUViewportManager.Instance.CloseCurrentViewport();
    }

    /// <summary>
    /// Closes the current viewport, whose close hides its buttons first (character viewports), and
    /// ends when it is hidden.
    /// </summary>
    public static IEnumerator CloseViewportWithButtons_Coroutine()
    {
        MAUIViewport viewport = MAUViewportManager.Instance.CurrentViewport;
        if (viewport == null)
        {
            yield break;
        }

        MAUViewportManager.Instance.CloseCurrentViewport();
        yield return WaitForState(viewport, UIElementState.Hidden);
    }

    /// <summary>
    /// Ends when the viewport is in that state, or when its object has been destroyed (a full
    /// screen video viewport is destroyed when it closes).
    /// </summary>
    private static IEnumerator WaitForState(MAUIViewport _viewport, UIElementState _state)
    {
        while ((_viewport as Object) != null && _viewport.State != _state)
        {
            yield return null;
        }
    }

    #endregion

    #region Videos

    /// <summary>
    /// Plays a video over the current viewport. With _bAutoRelease the player goes back to the pool
    /// when the video ends; otherwise ReleaseVideo (or closing the viewport) does it.
    /// </summary>
    public static void OverlapVideoInViewport(string _strVideo, bool _bAutoRelease = true, MAUVideoPlayer.OnVideoFinished _onVideoFinished = null)
    {
        OverlapVideo(_strVideo, MAUViewportManager.Instance.CurrentViewport, _bAutoRelease, _onVideoFinished);
    }

    public static void OverlapVideoInViewport(string _strVideo, MAUIViewport _viewport, bool _bAutoRelease)
    {
        OverlapVideo(_strVideo, _viewport, _bAutoRelease, null);
    }

    /// <summary>
    /// Ends when the overlapped video ends, or when its player is released before.
    /// </summary>
    public static IEnumerator OverlapVideoInViewport_Coroutine(string _strVideo, bool _bAutoRelease = true, MAUVideoPlayer.OnVideoFinished _onVideoFinished = null)
    {
        bool bFinished = false;
        MAUVideoPlayer player = OverlapVideo(_strVideo, MAUViewportManager.Instance.CurrentViewport, _bAutoRelease, () =>
        {
            bFinished = true;
            if (_onVideoFinished != null)
            {
                _onVideoFinished();
            }
        });

        while (player != null && !bFinished && IsLent(player))
        {
            yield return null;
        }
    }

    /// <summary>
    /// Whether the pool still lends the player out (not released yet).
    /// </summary>
    private static bool IsLent(MAUVideoPlayer _player)
    {
        bool bFree;
        return MAUWorld.Instance.VideoManager.players.TryGetValue(_player, out bFree) && !bFree;
    }

    /// <summary>
    /// Gets a pooled player and plays the video over the viewport; null when none could start.
    /// </summary>
    private static MAUVideoPlayer OverlapVideo(string _strVideo, MAUIViewport _viewport, bool _bAutoRelease, MAUVideoPlayer.OnVideoFinished _onVideoFinished)
    {
        if (_viewport == null)
        {
            Debug.LogError("[MAUSL] OverlapVideoInViewport: no viewport for " + _strVideo);
            return null;
        }

        MAUVideoPlayer player = MAUWorld.Instance.VideoManager.Get();
        if (player != null)
        {
            player.LoadAndPlayOverlaping(_strVideo, _viewport, OVERLAP_VIDEO_DEPTH, _bAutoRelease, _onVideoFinished);
        }
        return player;
    }

    /// <summary>
    /// Gives an overlapped video's player back to the pool.
    /// </summary>
    public static void ReleaseVideo(MAUVideoPlayer _player)
    {
        MAUWorld.Instance.VideoManager.Release(_player);
    }

    /// <summary>
    /// Opens a full screen video viewport; _onVideoEnds runs when the video ends. The three names
    /// say where the subtitle rows, the timed events and the audio come from (empty: the video).
    /// Returns null when the video cannot be loaded.
    /// </summary>
    public static MAUViewportVideo ShowVideoFullScreen(string _strVideo, MAUViewportVideo.OnVideoEnds _onVideoEnds, string _strRowsFromHotspot = "", string _strEventsFrom = "", string _strAudioFromHotspot = "")
    {
        MAUViewportVideo video = MAUWorld.Instance.ShowVideoFullScreenFromMAUSL(_strVideo, _strRowsFromHotspot, _strEventsFrom, _strAudioFromHotspot);
        if (video != null)
        {
            video.onVideoEnds = _onVideoEnds;
        }
        return video;
    }

    /// <summary>
    /// Plays a full screen video, which closes itself at the end, and ends with the video.
    /// _bAllowSkip says whether the player may skip it.
    /// </summary>
    public static IEnumerator ShowVideoFullScreen_Coroutine(string _strVideo, bool _bAllowSkip = true, string _strRowsFromHotspot = "", string _strEventsFrom = "", string _strAudioFromHotspot = "")
    {
        return PlayVideoFullScreen(_strVideo, _bAllowSkip, false, _strRowsFromHotspot, _strEventsFrom, _strAudioFromHotspot);
    }

    /// <summary>
    /// Like ShowVideoFullScreen_Coroutine, for a video that leads into a conversation: the
    /// viewport stays open on the last frame (the conversation does not close it) until the
    /// caller closes it.
    /// </summary>
    public static IEnumerator ShowVideoFullScreenConv_Coroutine(string _strVideo, bool _bAllowSkip, string _strRowsFromHotspot = "", string _strEventsFrom = "", string _strAudioFromHotspot = "")
    {
        return PlayVideoFullScreen(_strVideo, _bAllowSkip, true, _strRowsFromHotspot, _strEventsFrom, _strAudioFromHotspot);
    }

    /// <summary>
    /// Ends when the full screen video ends; with _bKeepOpen the viewport stays open on the last
    /// frame.
    /// </summary>
    private static IEnumerator PlayVideoFullScreen(string _strVideo, bool _bAllowSkip, bool _bKeepOpen, string _strRowsFromHotspot, string _strEventsFrom, string _strAudioFromHotspot)
    {
        bool bEnded = false;
        MAUViewportVideo video = ShowVideoFullScreen(_strVideo, () => bEnded = true, _strRowsFromHotspot, _strEventsFrom, _strAudioFromHotspot);
        if (video == null)
        {
            yield break;
        }

        if (_bKeepOpen)
        {
            video.m_AutoClose = false;
            video.AvoidAutoclose = true;
        }
        video.AllowSkip = _bAllowSkip;
        while (!bEnded && video != null && video.VideoState != VideoState.End)
        {
            yield return null;
        }
    }

    #endregion

    #region Scenes, UI and game objects

    /// <summary>
    /// "&lt;Scene&gt;|&lt;Entry&gt;[|&lt;Entry2&gt;]". _bResetAll empties the inventory first
    /// (scripts set it when the block changes).
    /// </summary>
    public static void OpenScene(string _strScene, bool _bResetAll = false)
    {
        MAUWorld.Instance.OpenScene(_strScene, _bResetAll);
    }

    /// <summary>
    /// "True" or "False": cinematic mode locks input and hides the UI buttons.
    /// </summary>
    public static void SetFullScreenCinematicMode(string _strEnable)
    {
        MAUWorld.Instance.SetFullscreenCinematicMode(bool.Parse(_strEnable));
    }

    /// <summary>
    /// The UI buttons (options, hotspots, inventory).
    /// </summary>
    public static void ShowUI()
    {
        MAUMessaging.Send(GameEvent.ShowUIButtons, true);
    }

    public static void HideUI()
    {
        MAUMessaging.Send(GameEvent.ShowUIButtons, false);
    }

    /// <summary>
    /// Fades the veil to the colour over _fTime seconds.
    /// </summary>
    public static void Fade(string _strFadeObject, float _fR, float _fG, float _fB, float _fA, float _fTime)
    {
        MAUWorld.Instance.Fade(_strFadeObject, new Color(_fR, _fG, _fB, _fA), _fTime);
    }

    /// <summary>
    /// Objects of the current screen are found in MAUWorld's cache first, then among the active
    /// ones; their state is kept in their incident.
    /// </summary>
    public static void CacheGameObject(string _strGameObject)
    {
        MAUWorld.Instance.CacheGameObject(_strGameObject);
    }

    public static void EnableGameObject(string _strGameObject)
    {
        MAUWorld.Instance.EnableGameObject(_strGameObject);
    }

    /// <summary>
    /// With _bCache the object is cached first, so that EnableGameObject finds it again once it is
    /// inactive.
    /// </summary>
    public static void DisableGameObject(string _strGameObject, bool _bCache)
    {
        if (_bCache)
        {
            MAUWorld.Instance.CacheGameObject(_strGameObject);
        }
        MAUWorld.Instance.DisableGameObject(_strGameObject);
    }

    /// <summary>
    /// Puts the object where the dummy is, with its rotation. _bWarpAgent also moves the object's
    /// NavMeshAgent there, so that it does not pull the object back.
    /// </summary>
    public static void SetGOTransform(string _strGameObject, string _strDummy, bool _bWarpAgent)
    {
        GameObject go = MAUWorld.Instance.GetGameObject(_strGameObject);
        GameObject dummy = MAUWorld.Instance.GetGameObject(_strDummy);
        if (go == null || dummy == null)
        {
            Debug.LogError("[MAUSL] SetGOTransform: " + _strGameObject + " or " + _strDummy + " not found");
            return;
        }

        go.transform.position = dummy.transform.position;
        go.transform.rotation = dummy.transform.rotation;

        NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
        if (_bWarpAgent && agent != null && agent.isActiveAndEnabled)
        {
            agent.Warp(dummy.transform.position);
        }
    }

    #endregion

    #region Animators

    /// <summary>
    /// _strType is "B" (bool), "I" (int) or "F" (float); the value is parsed as that type.
    /// </summary>
    public static void SetAnimParameter(string _strGameObject, string _strParameter, string _strType, string _strValue)
    {
        Animator animator = FindAnimator(_strGameObject);
        if (animator == null)
        {
            return;
        }

        switch (_strType.ToUpper())
        {
            case "B":
                animator.SetBool(_strParameter, bool.Parse(_strValue));
                break;
            case "I":
                animator.SetInteger(_strParameter, int.Parse(_strValue));
                break;
            case "F":
                animator.SetFloat(_strParameter, float.Parse(_strValue, CultureInfo.InvariantCulture));
                break;
            default:
                Debug.LogError("[MAUSL] SetAnimParameter: unknown type " + _strType);
                break;
        }
    }

    public static void SetAnimTrigger(string _strGameObject, string _strTrigger)
    {
        Animator animator = FindAnimator(_strGameObject);
        if (animator != null)
        {
            animator.SetTrigger(_strTrigger);
        }
    }

    public static void SetAnimState(string _strGameObject, string _strState, int _iLayer, float _fNormalizedTime)
    {
        Animator animator = FindAnimator(_strGameObject);
        if (animator != null)
        {
            animator.Play(_strState, _iLayer, _fNormalizedTime);
        }
    }

    /// <summary>
    /// Plays the state from its start and ends when it has played once, or when the animator has
    /// left it.
    /// </summary>
    public static IEnumerator SetAnimState_Coroutine(Animator _animator, string _strState, int _iLayer = 0)
    {
        if (_animator == null)
        {
            Debug.LogError("[MAUSL] SetAnimState_Coroutine: no animator for " + _strState);
            yield break;
        }

        _animator.Play(_strState, _iLayer, 0.0f);
        yield return null;

        while (_animator.GetCurrentAnimatorStateInfo(_iLayer).IsName(_strState) && _animator.GetCurrentAnimatorStateInfo(_iLayer).normalizedTime < 1.0f)
        {
            yield return null;
        }
    }

    public static IEnumerator SetAnimState_Coroutine(string _strGameObject, string _strState, int _iLayer)
    {
        return SetAnimState_Coroutine(FindAnimator(_strGameObject), _strState, _iLayer);
    }

    /// <summary>
    /// The animator of the named object, or of its first child that has one.
    /// </summary>
    private static Animator FindAnimator(string _strGameObject)
    {
        GameObject go = MAUWorld.Instance.GetGameObject(_strGameObject);
        Animator animator = (go != null) ? go.GetComponentInChildren<Animator>() : null;
        if (animator == null)
        {
            Debug.LogError("[MAUSL] No animator found in " + _strGameObject);
        }
        return animator;
    }

    #endregion

    #region Characters

    /// <summary>
    /// Walks the character ("PLAYER" is the controlled one) to the named object;
    /// _onPlayerArrive runs when it gets there.
    /// </summary>
    public static void Character_Goto(string _strCharacter, string _strTarget, MAUPlayer.OnPlayerArrive _onPlayerArrive = null)
    {
        MAUWorld.Instance.StartCoroutine(ThenCall(Character_Goto_Coroutine(_strCharacter, _strTarget), _onPlayerArrive));
    }

    /// <summary>
    /// Walks the character to the hotspot's player position; a player then opens the hotspot, as a
    /// click on it does.
    /// </summary>
    public static void Character_GotoHotspot(string _strCharacter, string _strHotspot, MAUPlayer.OnPlayerArrive _onPlayerArrive)
    {
        GameObject character = FindCharacter(_strCharacter);
        MAUHotspot hotspot = MAUHotspotManager.Instance.GetHotspot(_strHotspot);
        if (character == null || hotspot == null)
        {
            return;
        }

        MAUPlayer player = character.GetComponent<MAUPlayer>();
        if (player != null)
        {
            player.GoToHotspot(hotspot, _onPlayerArrive);
        }
        else
        {
            MAUWorld.Instance.StartCoroutine(ThenCall(Walk(character, hotspot.PlayerPosition), _onPlayerArrive));
        }
    }

    public static IEnumerator Character_Goto_Coroutine(string _strCharacter, string _strTarget)
    {
        GameObject target = MAUWorld.Instance.GetGameObject(_strTarget);
        if (target != null)
        {
            yield return Walk(FindCharacter(_strCharacter), target.transform.position);
        }
        else
        {
            Debug.LogError("[MAUSL] Character_Goto: target " + _strTarget + " not found");
        }
    }

    public static IEnumerator Character_Goto_Coroutine(string _strCharacter, Transform _target)
    {
        return Walk(FindCharacter(_strCharacter), _target.position);
    }

    /// <summary>
    /// Ends when the player has arrived.
    /// </summary>
    public static IEnumerator Character_Goto_Coroutine(MAUPlayer _player, Transform _target)
    {
        return Walk(_player != null ? _player.gameObject : null, _target.position);
    }

    /// <summary>
    /// Turns the character as a player turns after a walk: near the target it takes the target's
    /// yaw, farther away it faces the target.
    /// </summary>
    public static void Character_RotateTowards(string _strCharacter, string _strTarget)
    {
        GameObject character = FindCharacter(_strCharacter);
        GameObject target = MAUWorld.Instance.GetGameObject(_strTarget);
        if (character == null || target == null)
        {
            return;
        }

        if (character.GetComponent<MAUPlayer>() == null && character.GetComponent<MAUNonPlayer>() == null)
        {
            Debug.LogError("[MAUSL] Character_RotateTowards: " + _strCharacter + " is no character");
            return;
        }
        MAUWorld.Instance.StartCoroutine(RotateTowards(character.transform, target.transform, RotationSpeed(character)));
    }

    /// <summary>
    /// Ends when the player faces the way Character_RotateTowards says.
    /// </summary>
    public static IEnumerator Character_RotateTowards_Coroutine(MAUPlayer _player, Transform _target)
    {
        return RotateTowards(_player.transform, _target, _player.m_RotationSpeed);
    }

    /// <summary>
    /// "PLAYER" is the character the player controls; any other name is a scene object.
    /// </summary>
    private static GameObject FindCharacter(string _strCharacter)
    {
        GameObject character = (_strCharacter.ToUpper() == CURRENT_PLAYER) ? MAUWorld.Instance.CurrentPlayerGameObject : MAUWorld.Instance.GetGameObject(_strCharacter);
        if (character == null)
        {
            Debug.LogError("[MAUSL] Character " + _strCharacter + " not found");
        }
        return character;
    }

    /// <summary>
    /// Walks a MAUPlayer or a MAUNonPlayer to the position with its NavMeshAgent and ends on
    /// arrival. The walk is the script's, so it runs whatever locks the player's input has.
    /// </summary>
    private static IEnumerator Walk(GameObject _character, Vector3 _vTarget)
    {
        if (_character == null)
        {
            yield break;
        }

        MAUNonPlayer nonPlayer = _character.GetComponent<MAUNonPlayer>();
        MAUPlayer player = _character.GetComponent<MAUPlayer>();
        if (player == null && nonPlayer != null)
        {
            yield return nonPlayer.MoveTo_Coroutine(_vTarget);
            yield break;
        }

        NavMeshAgent agent = _character.GetComponent<NavMeshAgent>();
        if (player == null || agent == null || !agent.isActiveAndEnabled)
        {
            Debug.LogError("[MAUSL] " + _character.name + " can't walk");
            yield break;
        }

        agent.updatePosition = true;
        agent.ResetPath();
        if (agent.SetDestination(_vTarget))
        {
            while (agent.pathPending || (agent.hasPath && agent.remainingDistance > player.stopDistance))
            {
                yield return null;
            }
        }
        agent.ResetPath();
    }

    private static IEnumerator RotateTowards(Transform _character, Transform _target, float _fSpeed)
    {
        Vector3 vTarget = _target.position;
        vTarget.y = _character.position.y;

        Quaternion goal;
        if (Vector3.Distance(vTarget, _character.position) < 1.0f)
        {
            goal = Quaternion.Euler(0.0f, _target.rotation.eulerAngles.y, 0.0f);
        }
        else
        {
            goal = Quaternion.Euler(0.0f, Quaternion.LookRotation((vTarget - _character.position).normalized).eulerAngles.y, 0.0f);
        }

        while (_character != null && Quaternion.Angle(_character.rotation, goal) >= 1.0f)
        {
            _character.rotation = Quaternion.Lerp(_character.rotation, goal, _fSpeed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// The turning speed of the character's MAUPlayer or MAUNonPlayer.
    /// </summary>
    private static float RotationSpeed(GameObject _character)
    {
        MAUPlayer player = _character.GetComponent<MAUPlayer>();
        MAUNonPlayer nonPlayer = _character.GetComponent<MAUNonPlayer>();
        return (player != null) ? player.m_RotationSpeed : nonPlayer.m_RotationSpeed;
    }

    private static IEnumerator ThenCall(IEnumerator _routine, MAUPlayer.OnPlayerArrive _onEnd)
    {
        yield return _routine;
        if (_onEnd != null)
        {
            _onEnd();
        }
    }

    #endregion
}
