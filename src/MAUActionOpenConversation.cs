/*
 * Starts a conversation when a hotspot action fires. OnAction checks the incidents first. If one
 * fails and screen is set, it plays the lines chosen by screen, hotspot, subhotspot, action and
 * phrases, then returns. With no scene name it invokes executeCallback instead, or logs an error
 * when there is none. Otherwise it loads the conversation scene in a coroutine.
 * ActionMustOpenConversation runs the same incident check with no side effects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MAUActionOpenConversation : MonoBehaviour, MAUIAction
{
    public string[] m_IncidentsToCheck;

    public string m_ConversationSceneName = string.Empty;

    // Variables exclusivamente usadas para SL
    public string screen;
    public string hotspot;
    public string subhotspot;
    public string action;
    public int[] phrases;

    /// <summary>
    /// Invoked instead of loading a scene when m_ConversationSceneName is empty.
    /// </summary>
    public EventTrigger.TriggerEvent executeCallback;

    public string[] IncidentsToCheck { get { return m_IncidentsToCheck; } }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Always false, so callers never wait for this action.
    /// </summary>
    public bool WaitForScript { get { return false; } }
    public void OnAction()
    {
        if (IncidentsToCheck != null)
        {
            foreach (string incident in IncidentsToCheck)
            {
                if (!MAUUtils.CheckIncident(incident))
                {
                    if (!string.IsNullOrEmpty(screen))
                    {
                        MAUSL.PlayRows(screen, hotspot, subhotspot, action, phrases);
                        MAUDialogManager.Instance.PlayDialog();
                    }

                    return;
                }
            }
        }

        if (string.IsNullOrEmpty(m_ConversationSceneName))
        {
            if (executeCallback == null)
            { 
                Debug.LogError("[MAUActionOpenConversation] ERROR! Conversation Scene Name param is empty!");
            }
            else
            {
                // The callback gets null as its event data.
                executeCallback.Invoke(null);
            }

            return;
        }

        // The coroutine runs on this MonoBehaviour, so deactivating or destroying it stops the
        // load.
        StartCoroutine(MAUWorld.Instance.LoadConversation(m_ConversationSceneName));
    }

    public bool ActionMustOpenConversation()
    {
        if (IncidentsToCheck != null)
        {
            foreach (string incident in IncidentsToCheck)
            {
                if (!MAUUtils.CheckIncident(incident))
                {
                    return false;
                }
            }
        }

        return true;
    }

}
