/*
 * Shows or hides its object by comparing the controlling player with the owner setting. This
 * happens on each ChangePlayer event and again when LevelFullyLoaded fires. Listeners added in
 * Start are removed in OnDestroy.
 */
using UnityEngine;


public class MAUEnableDisableAccordingToPlayer : MonoBehaviour
{
    public MAUSceneObjectOwner owner;
    
    // Use this for initialization
    void Start ()
    {
        MAUMessaging.AddListener(GameEvent.ChangePlayer, OnChangePlayer, MAUMessaging.Priority.High);
        MAUMessaging.AddListener(GameEvent.LevelFullyLoaded, OnLevelFullyLoaded);
    }

    private void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.ChangePlayer, OnChangePlayer);
        MAUMessaging.RemoveListener(GameEvent.LevelFullyLoaded, OnLevelFullyLoaded);
    }

    private bool OnChangePlayer(GameEvent gameEvent, params object[] param)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so a late
        // event leaves it alone.
        if(this == null)
        {
            return false;
        }

        if(MAUWorld.Instance.IsGameObjectDisabled(gameObject))
        {
            return false;
        }

        // param[0] is cast to int. With owner PlayerTwo, a value of 1 deactivates the object and 2
        // activates it; owners outside the three cases leave it as it is.
        int playerControl = (int)param[0];
        switch (owner)
        {
            case MAUSceneObjectOwner.Both:
                gameObject.SetActive(true);
                break;
            case MAUSceneObjectOwner.PlayerOne:
                gameObject.SetActive(playerControl == 1);
                break;
            case MAUSceneObjectOwner.PlayerTwo:
                gameObject.SetActive(playerControl == 2);
                break;
        }

        return false;
    }

    private bool OnLevelFullyLoaded(GameEvent gameEvent, object[] param)
    {
        // The current player value arrives as param[0], so the same rule applies at load time.
        OnChangePlayer(GameEvent.ChangePlayer, MAUWorld.Instance.CurrentPlayerControl);
        return false;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
