/*
 * Registers its GameObject in MAUWorld's cache once the world is loaded, waiting for the
 * MAUWorldInitialized event if needed, and removes it from the cache when destroyed.
 */
using UnityEngine;

public class MAUAddMeToCache : MonoBehaviour
{
    void Start()
    {
        if (MAUWorld.isLoaded)
        {
            MAUWorld.Instance.CacheGameObject(gameObject);
        }
        else
        {
            MAUMessaging.AddListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized, true);
        }
    }

    void OnDestroy()
    {
        if (MAUWorld.isLoaded)
        {
            MAUWorld.Instance.RemoveFromCache(gameObject);
        }
    }

    bool OnMAUWorldInitialized(GameEvent gameEvent, object[] param)
    {

        MAUWorld.Instance.CacheGameObject(gameObject);
        return false;
    }
}
