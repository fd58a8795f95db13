/*
 * MonoBehaviour that holds a key string; its Start, Update and OnPlayerSpawn bodies are empty.
 */
using UnityEngine;

public class MAUSpawnPoint : MonoBehaviour
{
    public string m_Key = string.Empty;

	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void OnPlayerSpawn()
    {

    }
}
