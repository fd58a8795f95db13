// Stand-in of the AVPro Video plug-in (RenderHeads): MediaPlayer "plays" a file that exists on the
// simulated clock for PlaceholderDuration seconds and raises its events; it decodes nothing.
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    public enum ErrorCode
    {
        None
    }

    public interface IMediaControl
    {
        void SetLooping(bool looping);
        void Seek(float timeMs);
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
    }

    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            ReadyToPlay,
            Started,
            FinishedPlaying,
            Error
        }
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation
        {
            RelativeToPeristentDataFolder
        }

        /// <summary>Seconds every opened file plays for (the video files are blank placeholders).</summary>
        public static float PlaceholderDuration = 2f;
        /// <summary>Seconds that a named file (its name without extension) plays for instead.</summary>
        public static readonly System.Collections.Generic.Dictionary<string, float> Durations = new System.Collections.Generic.Dictionary<string, float>();
        public static int PlaceholderWidth = 1920;
        public static int PlaceholderHeight = 1080;

        public static bool Initialized
        {
            get { return true; }
        }

        [System.NonSerialized] private MediaPlayerEvent m_events = new MediaPlayerEvent();
        [System.NonSerialized] private bool m_opened;
        [System.NonSerialized] private bool m_readySent;
        [System.NonSerialized] private bool m_playing;
        [System.NonSerialized] private bool m_startedSent;
        [System.NonSerialized] private bool m_looping;
        [System.NonSerialized] private float m_timeMs;
        [System.NonSerialized] private string m_name;

        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }
        public MediaPlayerEvent Events { get { return m_events; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay)
        {
            CloseVideo();
            string fullPath = Path.Combine(Application.persistentDataPath, path);
            if (!File.Exists(fullPath))
            {
                Debug.LogError("[AVProVideo] Error: file not found " + fullPath);
                return false;
            }
            m_opened = true;
            m_name = Path.GetFileNameWithoutExtension(path);
            m_playing = autoPlay;
            return true;
        }

        public void Play()
        {
            if (m_opened)
            {
                m_playing = true;
            }
        }

        public void Pause()
        {
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
        }

        public void CloseVideo()
        {
            m_opened = m_readySent = m_playing = m_startedSent = false;
            m_timeMs = 0f;
        }

        /// <summary>
        /// In this stub nothing is decoded: ReadyToPlay comes on the first Update after opening,
        /// Started on the next playing Update (which does not advance time), and then the time
        /// grows by Time.deltaTime until the configured duration. AVPro instead reports its
        /// decoder's real progress through the file.
        /// </summary>
        void Update()
        {
            if (!m_opened)
            {
                return;
            }
            if (!m_readySent)
            {
                m_readySent = true;
                m_events.Invoke(this, MediaPlayerEvent.EventType.ReadyToPlay, ErrorCode.None);
            }
            if (!m_playing)
            {
                return;
            }
            if (!m_startedSent)
            {
                m_startedSent = true;
                m_events.Invoke(this, MediaPlayerEvent.EventType.Started, ErrorCode.None);
                return;
            }
            m_timeMs += Time.deltaTime * 1000f;
            if (m_timeMs >= GetDurationMs())
            {
                if (m_looping)
                {
                    m_timeMs -= GetDurationMs();
                }
                else
                {
                    m_timeMs = GetDurationMs();
                    m_playing = false;
                    m_events.Invoke(this, MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
                }
            }
        }

        public void SetLooping(bool looping) { m_looping = looping; }
        public void Seek(float timeMs) { m_timeMs = Mathf.Clamp(timeMs, 0f, GetDurationMs()); }
        public float GetCurrentTimeMs() { return m_timeMs; }
        public float GetDurationMs() { return m_opened ? (Durations.TryGetValue(m_name, out float seconds) ? seconds : PlaceholderDuration) * 1000f : 0f; }
        /// <summary>
        /// Any opened file reports the fixed placeholder width and height here, where AVPro reports
        /// the video's own dimensions.
        /// </summary>
        public int GetVideoWidth() { return m_opened ? PlaceholderWidth : 0; }
        public int GetVideoHeight() { return m_opened ? PlaceholderHeight : 0; }
    }

    public class ApplyToMesh : MonoBehaviour
    {
        public MeshRenderer MeshRenderer { get; set; }
    }
}
