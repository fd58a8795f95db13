/*
 * Runs timed side effects for a viewport video. Initialize stores the viewport, fetches its script
 * rows and deserializes a list of VideoEvent records from an XML text resource. While the video
 * plays, Update compares the playback time with the next event's start time and invokes, through
 * reflection, the public method that event names, passing its strings. Those methods parse the
 * strings and forward them to subtitle, sound, vibration and reverb services. A skip runs the
 * remaining events flagged runOnSkip, and the end of this viewport's video skips pending dialog
 * phrases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One timed call read from XML. method must name a public method of MAUVideoController, and
/// parameters must match that method's string arguments in count and order.
/// </summary>
[Serializable]
public class VideoEvent
{
    /// <summary>
    /// Maps each event method name to the names of its string arguments, in call order. It is null
    /// until InitParamsPerEvent runs.
    /// </summary>
    public static Dictionary<string, string[]> paramsPerEvent;
    public float startSeconds;
    public bool runOnSkip;
    public string method;
    public string[] parameters;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to build instances while deserializing.
    /// </summary>
    public VideoEvent() { }

    public VideoEvent(float startSeconds, string method, string[] parameters)
    {
        this.startSeconds = startSeconds;
        this.method = method;
        this.parameters = parameters;
    }

    /// <summary>
    /// Builds a new dictionary each time, so calling this again resets it instead of failing on
    /// duplicate keys.
    /// </summary>
    public static void InitParamsPerEvent()
    {
        paramsPerEvent = new Dictionary<string, string[]>();

        paramsPerEvent.Add("ShowSub", new string[]{ "PhraseIndex", "x", "y", "Width", "Peak" });
        paramsPerEvent.Add("ClearSub", new string[] {});
        paramsPerEvent.Add("PlaySound", new string[] { "SoundType", "Name", "FadeIn", "Seek" });
        paramsPerEvent.Add("PlaySoundOnce", new string[] { "SoundType", "Name", "FadeIn", "Seek" });
        paramsPerEvent.Add("FadeSound", new string[] {"SoundType", "Name", "TargetVol", "Duration"});
        paramsPerEvent.Add("Vibrate", new string[] { "Motor", "Intensity", "Duration" });
        paramsPerEvent.Add("DisableReverb", new string[] {});
        paramsPerEvent.Add("EnableReverb", new string[] {});
        paramsPerEvent.Add("PresetReverb", new string[] { "Preset", "MinDistance", "MaxDistance" });

    }

    /// <summary>
    /// The parameters array is duplicated, so editing the copy's values leaves this event
    /// untouched. A null array stays null.
    /// </summary>
    public VideoEvent Copy()
    {
        VideoEvent copy = new VideoEvent();
        copy.startSeconds = startSeconds;
        copy.runOnSkip = runOnSkip;
        copy.method = method;
        if (parameters != null) 
        {
            copy.parameters = new string[parameters.Length];
            parameters.CopyTo(copy.parameters, 0);
        }
        return copy;
    }

}

public class MAUVideoController : MonoBehaviour, IMAUVideoEventsHandler
{
    /// <summary>
    /// Set by Initialize or the ViewportVideo setter. Update reads it every frame, so it must be
    /// assigned before the component updates.
    /// </summary>
    private MAUViewportVideo viewportVideo;
    /// <summary>
    /// Index of the next event to fire. Events before it have already run.
    /// </summary>
    [HideInInspector]
    public int currentEventIndex = 0;

    [HideInInspector]
    public List<VideoEvent> events = new List<VideoEvent>();
    public List<MAUScriptRow> scriptRows = new List<MAUScriptRow>();
    public MAUViewportVideo ViewportVideo
    {
        set { viewportVideo = value; }
    }

    void Awake()
    {
        // Listeners stay registered from Awake to OnDestroy, even while the object is inactive.
        // OnVideoSkipped returns early when the object is inactive in the hierarchy.
        MAUMessaging.AddListener(GameEvent.VideoSkipped, OnVideoSkipped);
        MAUMessaging.AddListener(GameEvent.VideoStateChange, OnVideoEnds);
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.VideoSkipped, OnVideoSkipped);
        MAUMessaging.RemoveListener(GameEvent.VideoStateChange, OnVideoEnds);
    }

    private void LoadEvents(string getEventsFrom = "")
    {
        // Example: for video "intro" and current language "EN", the lookup tries
        // "Movies/introEvents_EN" and falls back to "Movies/introEvents".
        string getVideoName = getEventsFrom != string.Empty ? getEventsFrom : viewportVideo.VideoName;
        string fileName = getVideoName + "Events_" + MAUWorld.Instance.LanguageManager.CurrentLanguage;
        TextAsset eventsText = Resources.Load("Movies/" + fileName) as TextAsset;
        if (eventsText == null)
        {
            fileName = getVideoName + "Events";
            eventsText = Resources.Load("Movies/" + fileName) as TextAsset;
        }

        if (eventsText != null)
        {
            XmlSerializer ser = new XmlSerializer(typeof(List<VideoEvent>));
            using (StringReader reader = new StringReader(eventsText.text))
            {
                // Replaces the whole event list. When neither resource exists, the previous list
                // is kept.
                events = (List<VideoEvent>)ser.Deserialize(reader);
            }

            Debug.Log("[MAUVideoController] Cargado el ficheo de eventos: " + getVideoName);
        }
        else
        {
            Debug.Log("[MAUVideoController] No se ha creado el fichero de eventos para el video " + getVideoName);
        }
    }

    public void Initialize(MAUViewportVideo viewport, string getRowsFromHotspot = "", string getEventsFrom = "")
    {
        viewportVideo = viewport;

        // A non-empty hotspot name replaces the viewport's video name as the key for script rows.
        // getEventsFrom does the same for the events file.
        scriptRows = MAUWorld.Instance.Script.Videos.GetRowsFromVideo(getRowsFromHotspot == string.Empty ? viewport.VideoName : getRowsFromHotspot);

        LoadEvents(getEventsFrom);

    }

    void Update()
    {
        if (viewportVideo.VideoState == VideoState.Playing)
        {
            if (currentEventIndex < events.Count)
            {
                // The time must be strictly later than startSeconds, and at most one event fires
                // per frame. Events must be sorted by startSeconds, because an earlier-timed event
                // listed later waits behind the current one.
                if (viewportVideo.CurrentTime > events[currentEventIndex].startSeconds)
                {
                    // GetMethod looks up public methods by name. An unknown name yields null, so
                    // Invoke then throws, and a parameter count that differs from the method's
                    // signature also makes Invoke throw.
                    MethodInfo method = this.GetType().GetMethod(events[currentEventIndex].method);
                    method.Invoke(this, events[currentEventIndex].parameters);

                    currentEventIndex++;
                }
            }
        }
    }

    bool OnVideoSkipped(GameEvent gameEvent, params object[] param)
    {
        if (this.gameObject.activeInHierarchy == false)
            return false;

        // Runs the remaining runOnSkip events regardless of their start time, without advancing
        // currentEventIndex.
        for (int i = currentEventIndex; i < events.Count; i++)
        {
            if (events[i].runOnSkip)
            {
                MethodInfo method = this.GetType().GetMethod(events[i].method);
                method.Invoke(this, events[i].parameters);
            }
        }

        ClearSub();

        return false;
    }

    bool OnVideoEnds(GameEvent gameEvent, object[] param)
    {
        // The first payload element is taken as the viewport whose state changed. Only this
        // controller's own viewport reaching End triggers the skip.
        MAUViewportVideo viewportVideo = (MAUViewportVideo)param[0];
        if (viewportVideo.VideoState == VideoState.End && viewportVideo == this.viewportVideo)
        {
            MAUDialogManager.Instance.SkipVideoPhrases();
        }
        return false;
    }

    public void ShowSub(string phraseIndex, string x, string y, string width, string peak)
    {
        // Rejects indexes past the end of the rows list. int.Parse throws on a non-numeric string.
        if (int.Parse(phraseIndex) >= scriptRows.Count)
        {
            Debug.LogError("[MAUVideoController] ERROR! phraseIndex is greater than scriptRows.Count!!");
            return;
        }

        // Invariant culture makes "0.5" parse the same on devices whose locale uses a comma
        // decimal separator.
        MAUDialogManager.Instance.SetDialogFixedPositionAndWidth(new Vector2(
            float.Parse(x, System.Globalization.CultureInfo.InvariantCulture),
            float.Parse(y, System.Globalization.CultureInfo.InvariantCulture)), 
            float.Parse(width, System.Globalization.CultureInfo.InvariantCulture),
		        BallonPeakPosition.NoPeak);

        MAUDialogManager.Instance.PlayVideoRow(scriptRows[int.Parse(phraseIndex)], int.Parse(peak));

        MAUDialogManager.Instance.SetDialogRowTime(float.MaxValue);
    }

    public void ClearSub()
    {
        MAUWorld.Instance.UIController.defaultDialogCanvas.Hide();
        MAUWorld.Instance.UIController.godDialogCanvas.Hide();
    }

    public void PlaySound(string soundType, string name, string fadeIn, string seek)
    {
        // Enum.Parse needs the exact member name, case-sensitive, and throws ArgumentException
        // otherwise. bool.Parse accepts "true" or "false" in any letter case.
        MAUSoundType streamType = (MAUSoundType)Enum.Parse(typeof(MAUSoundType), soundType);
        bool fadeInBool = bool.Parse(fadeIn);
        float seekFloat = float.Parse(seek, System.Globalization.CultureInfo.InvariantCulture);

        MAUSL.PlaySound(streamType, name, fadeInBool, seekFloat);
    }

    public void PlaySoundOnce(string soundType, string name, string fadeIn, string seek)
    {
        MAUSoundType streamType = (MAUSoundType)Enum.Parse(typeof(MAUSoundType), soundType);
        bool fadeInBool = bool.Parse(fadeIn);
        float seekFloat = float.Parse(seek, System.Globalization.CultureInfo.InvariantCulture);

        MAUSL.PlaySoundOnce(streamType, name, fadeInBool, seekFloat, -1, false);
    }

    public void FadeSound(string soundType, string name, string targetVol, string time)
    {
        MAUSoundType streamType = (MAUSoundType)Enum.Parse(typeof(MAUSoundType), soundType);
        float targetVolFloat = float.Parse(targetVol, System.Globalization.CultureInfo.InvariantCulture);
        float timeFloat = float.Parse(time, System.Globalization.CultureInfo.InvariantCulture);

        MAUSL.FadeSound(streamType, name, targetVolFloat, timeFloat);
    }

    public void Vibrate(string motor, string intensity, string duration)
    {
        MAUGamePad.VibrationMotor motorValue = (MAUGamePad.VibrationMotor)Enum.Parse(typeof(MAUGamePad.VibrationMotor), motor);
        float intensityValue = float.Parse(intensity, System.Globalization.CultureInfo.InvariantCulture);
        float durationValue = float.Parse(duration, System.Globalization.CultureInfo.InvariantCulture);

        // Values are parsed before this check, so malformed parameters throw even when no gamepad
        // is loaded.
        if (MAUGamePad.isLoaded)
        {
            MAUGamePad.Instance.Vibrate(motorValue, intensityValue, durationValue);
        }
    }

    public void DisableReverb()
    {
        MAUSL.DisableReverb();
    }

    public void EnableReverb()
    {
        MAUSL.EnableReverb();
    }

    public void PresetReverb(string reverbPreset, string minDistance, string maxDistance)
    {
        // Same parsing rules as PlaySound: enum names must match exactly, and distances use the
        // invariant culture.
        MAUSL.PresetReverb((AudioReverbPreset)Enum.Parse(typeof(AudioReverbPreset), reverbPreset), float.Parse(minDistance, System.Globalization.CultureInfo.InvariantCulture), float.Parse(maxDistance, System.Globalization.CultureInfo.InvariantCulture));
    }

}
