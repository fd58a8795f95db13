using UnityEngine;

public class MAUFirstRun : MonoBehaviour {

	public Font m_MainFont;
	public Font m_JapaneseFont;


	// Use this for initialization
	void Start () {
		// Only the first start creates the world. DontDestroyOnLoad keeps it through later scene
		// loads.
		if (!MAUWorld.isLoaded)
		{
			GameObject MAUWorldPrefab = Instantiate(Resources.Load("MAUv1/MAUWorld")) as GameObject;
			if (MAUWorldPrefab != null)
			{
				DontDestroyOnLoad(MAUWorldPrefab);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
