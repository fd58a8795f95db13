/*
 * Gives a skinned mesh the unbroken material in scenes whose name begins with "E01" and the broken
 * one in all other scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class E01_ChangeMaterial : MonoBehaviour {

	public Material broken;
	public Material unbroken;
	public SkinnedMeshRenderer mesh;

	void Start() {
		// The comparison is case-sensitive, and a scene name shorter than three characters makes
		// Substring throw.
		if (SceneManager.GetActiveScene().name.Substring(0, 3).Equals("E01"))
			mesh.material = unbroken;
		else
			mesh.material = broken;
	}

	/// <summary>
	/// This repeats the Start check so the material follows each later scene load.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		if (SceneManager.GetActiveScene().name.Substring(0, 3).Equals("E01"))
			mesh.material = unbroken;
		else
			mesh.material = broken;
	}
}
