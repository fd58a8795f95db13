/*
 * Keeps a pool of video players created from a prefab, each mapped to whether it is free. Awake
 * fills the pool. Get hands out the first free player and activates it. Release unloads and resets
 * a player, then either marks it free and deactivates it, or destroys it when the pool exceeds its
 * default size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MAUVideoManager : MonoBehaviour 
{
    // --- VARIBALES ---

    public int defaultVideoPlayersCount = 2;

    /// <summary>
    /// Key video player
    /// Value Is free? 
    /// </summary>
    public Dictionary<MAUVideoPlayer, bool> players = new Dictionary<MAUVideoPlayer, bool>();

	// --- METODOS PUBLICOS ---

    void Awake()
    {
        // On the two console platforms tested below, the loop stops after its first pass, so the
        // pool starts with one player.
        for(int i = 0; i < defaultVideoPlayersCount; ++i)
        {
            MAUVideoPlayer newVideoPlayer = CreateVideoPlayer();
            if (newVideoPlayer != null)
            {
                newVideoPlayer.gameObject.name = "VideoPlayer_" + i;
            }
            if (Application.platform == RuntimePlatform.XboxOne || Application.platform == RuntimePlatform.PS4)
            {
                break;
            }
        }
    }

    void OnDestroy()
    {
        foreach (MAUVideoPlayer player in players.Keys)
        {
            if (player != null)
            {
                GameObject.Destroy(player.gameObject);
            }
        }
        players.Clear();
    }
	
    private MAUVideoPlayer CreateVideoPlayer()
    {
        MAUVideoPlayer newPlayer = null;

		string os = "_AVPro";
		
		GameObject newPrefab = Instantiate(Resources.Load("Movies/MAUVideoPlayer" + os)) as GameObject;
		if(newPrefab != null)
		{
			newPrefab.transform.SetParent(gameObject.transform);
            // Each player is offset 10 units along x per player already in the pool. For example,
            // the third player sits at (20, 10, 0).
            newPrefab.transform.localPosition = new Vector3(10 * players.Count, 10, 0);
            newPlayer = newPrefab.GetComponent<MAUVideoPlayer>();
			
			if(newPlayer != null)
			{
				players.Add(newPlayer, true);
			} else {
				Debug.LogError("[MAUVideoManager] No se ha encontrado el componente 'MAUVideoPlayer' en el prefab 'Movies/MAUVideoPlayer'");
			}
            
			// Created players start inactive. Get activates them when it hands them out.
			newPrefab.SetActive(false);
		} else {
			Debug.LogError("[MAUVideoManager] Error al instanciar 'Movies/MAUVideoPlayer'");
		}
        return newPlayer;
    }
	
    public MAUVideoPlayer Get(bool isFullScreen = false)
    {
        MAUVideoPlayer freePlayer = null;

		int pos = 0;
		// Dictionary enumeration order decides which free player is returned.
		foreach(KeyValuePair<MAUVideoPlayer, bool> player in players)
		{
			if(player.Value) {
				freePlayer = player.Key;
				break;
			}
			pos ++;
		}
		
        // Returns null when no player is free.
        if (freePlayer == null)
        {
            Debug.LogError("[MAUVideoManager] Incrementa este valor o libera (Release) los players que no uses.");
        }

        if(freePlayer != null)
        {
            players[freePlayer] = false;
            freePlayer.gameObject.SetActive(true);
        }
        
        return freePlayer;
    }

    public void Release(MAUVideoPlayer player)
    {
        if (players.ContainsKey(player))
        {
            // A player that is already free is ignored, so releasing it twice does nothing.
            if (players[player] == false)
            {
                Debug.Log("[MAUVideoManager] Releasing: " + player.m_movieName);
                player.Unload();
                player.Reset();

                // Once the pool holds more than defaultVideoPlayersCount, the player being
                // released is the one destroyed, whichever it is.
                if (players.Count > defaultVideoPlayersCount)
                {
                    Debug.LogError("[MAUVideoManager] Eliminando un video player extra. El nº de players por defecto es " + defaultVideoPlayersCount + ". Incrementa este valor o libera (Release) los players que no uses.");
                    players.Remove(player);
                    Destroy(player.gameObject);
                }
                else
                {
                    players[player] = true;
                    player.gameObject.SetActive(false);
                }
            }
        } else
        {
            Debug.LogError("[MAUVideoManager] El video player que estas intentando liberar (" + (player != null ? player.gameObject.name : "null") + ") No pertenece a la pool. Haz un 'VideoManager.Get()' en lugar de instanciar el prefab a cojon.");
        }
    }
}
