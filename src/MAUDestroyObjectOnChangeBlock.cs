/*
 * Destroys its GameObject when a game load starts, or when a level finishes loading in a different
 * block. The block is the first character of the active scene's name and is recorded in Awake.
 */
using UnityEngine;

public class MAUDestroyObjectOnChangeBlock : MonoBehaviour
{
    private string goBlock;
    
    private string CurrentBlock
    {
        // First character of the active scene name, e.g. a scene named "B2" gives "B".
        get{ return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(0, 1); }
    }

    void Awake()
    {
        goBlock = CurrentBlock;

        MAUMessaging.AddListener(GameEvent.LoadingGame,         DestroyGameObject, false);
        MAUMessaging.AddListener(GameEvent.LevelFullyLoaded,    CheckIfBlockChange, false);
    }

    bool BlockChanged()
    {
        // A current scene named Loading always counts as a block change.
        if (MAUWorld.Instance.CurrentLoadedScene == "Loading")
        {
            return true;
        }

        return goBlock != CurrentBlock;
    }

    bool CheckIfBlockChange(GameEvent gameEvent, object[] param)
    {
        if (BlockChanged())
        {
            DestroyGameObject(GameEvent.LevelFullyLoaded, null);
        }
        return false;
    }

    bool DestroyGameObject(GameEvent gameEvent, object[] param)
    {
        // Unsubscribing before the destroy keeps either message from reaching this handler again.
        // OnDestroy repeats this for objects destroyed by other means.
        MAUMessaging.RemoveListener(GameEvent.LoadingGame,      DestroyGameObject);
        MAUMessaging.RemoveListener(GameEvent.LevelFullyLoaded, CheckIfBlockChange);

        // Unity's overloaded null check makes this false once the component has been destroyed.
        if(this != null && gameObject != null)
        {
            Destroy(gameObject);
        }
        return false;
    }

    void OnDestroy()
    {
        MAUMessaging.RemoveListener(GameEvent.LoadingGame,      DestroyGameObject);
        MAUMessaging.RemoveListener(GameEvent.LevelFullyLoaded, CheckIfBlockChange);
    }
}
