using UnityEngine;

public class MAULaunchScriptCode : MonoBehaviour {

	public string m_ScriptCode = string.Empty;
	private bool m_bFirstRun = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Runs the script once, on the first Update.
		if(m_bFirstRun)
		{
			MAUScriptEngine.Instance.ExecuteScript(m_ScriptCode);
			m_bFirstRun = false;
		}
	}
}
