/*
 * Exposes fields for a viewport's size, video and inventory options, and closes the current
 * viewport when a dialog ends while this object is active and CloseAfterDialogEnds is set.
 */
using UnityEngine;

public class MAUItemViewportInfo : MonoBehaviour 
{
    public Vector2 Size = new Vector2(960, 720);
    public bool OpenInventoryViewport = true;
    public bool IsVideo;
    public bool CloseAfterDialogEnds;
    public string videoName;

    // Use this for initialization
    void Start ()
    {
        // Registered at the lowest priority and removed again in OnDestroy.
        MAUMessaging.AddListener(GameEvent.DialogEnds, OnDialogEnds, MAUMessaging.Priority.Lowest);
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.DialogEnds, OnDialogEnds);
    }

    bool OnDialogEnds(GameEvent gameEvent, params object[] param)
    {
        if (gameObject.activeInHierarchy)
        {
            if (CloseAfterDialogEnds)
            {
                MAUViewportManager.Instance.CloseCurrentViewport();
            }
        }

        return false;
    }

    void Update ()
    {
	}
}
