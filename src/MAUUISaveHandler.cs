using UnityEngine;

/// <summary>
/// "Saving" indicator of the profile screen, shown while the save warning is up (MAUMain
/// ShowSaveWarning). Play activates it and fades it in; Stop fades it out and deactivates it.
/// </summary>
public class MAUUISaveHandler : MonoBehaviour
{
    public float fadeTime = 0.3f;

    private CanvasGroup m_canvasGroup;
    private bool m_playing;

    public void Play()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            CanvasGroup.alpha = 0.0f;
        }

        m_playing = true;

        Debug.Log("[MAUUISaveHandler] Play");
    }

    public void Stop()
    {
        m_playing = false;

        Debug.Log("[MAUUISaveHandler] Stop");
    }

    private CanvasGroup CanvasGroup
    {
        get
        {
            if (m_canvasGroup == null)
            {
                m_canvasGroup = GetComponent<CanvasGroup>();
                if (m_canvasGroup == null)
                {
                    m_canvasGroup = gameObject.AddComponent<CanvasGroup>();
                }
            }
            return m_canvasGroup;
        }
    }

    private void Update()
    {
        float target = m_playing ? 1.0f : 0.0f;
        float maxDelta = (fadeTime > 0.0f) ? Time.deltaTime / fadeTime : 1.0f;
        float delta = target - CanvasGroup.alpha;

        if (Mathf.Abs(delta) <= maxDelta)
        {
            CanvasGroup.alpha = target;

            if (!m_playing)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            CanvasGroup.alpha += (delta > 0.0f) ? maxDelta : -maxDelta;
        }
    }
}
