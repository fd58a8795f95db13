using UnityEngine;
using UnityEngine.AI;

public class MAUNavMeshNoStopArea : MonoBehaviour
{
	/// <summary>
	/// Area name looked up by MAUNonPlayer.RectifyTarget; targets that fall on this NavMesh area
	/// are moved off it.
	/// </summary>
	public string m_NoStopAreaName = "NoStop";

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}
}
