using UnityEngine;

public class CALVETIAFirstRun : MonoBehaviour {

	public Font m_MainFont;
	public Font m_JapaneseFont;


	// Use this for initialization
	void Start () {
		// Only the first start creates the world. DontDestroyOnLoad keeps it through later scene
		// loads.
		if (!CALVETIAWorld.isLoaded)
		{
			GameObject CALVETIAWorldPrefab = Instantiate(Resources.Load("MAUv1/CALVETIAWorld")) as GameObject;
			if (CALVETIAWorldPrefab != null)
			{
				DontDestroyOnLoad(CALVETIAWorldPrefab);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
