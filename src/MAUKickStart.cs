/*
 * Startup coroutine. It shows a loading canvas while the world is not ready, copies the movie
 * files listed in a Resources text asset out of an Android patch expansion file into persistent
 * data, and then creates the persistent MAUWorld, waits for it to initialize and starts MAUMain.
 * The patch file is first looked for by rewriting streamingAssetsPath. If it is not there, the
 * path is rebuilt using the fixed LAST_OBB_GENERATED string. The patch file is deleted only once
 * every listed movie exists on disk.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

public class MAUKickStart : MonoBehaviour
{
	public Canvas canvasInitLoad;

	IEnumerator Start()
	{
		if(MAUWorld.Instance==null || !MAUWorld.Instance.isInitialized)
		{
			canvasInitLoad.gameObject.SetActive(true);
		}
		string LAST_OBB_GENERATED = "1711030930";

		// Replacing "main." with "patch." points the main expansion path at the patch one. The
		// untrimmed form stays in use as the WWW root.
		var patchFilePath = Application.streamingAssetsPath.Replace("main.", "patch.");

		// patch to solve unity pathing
		patchFilePath = patchFilePath.Replace("/assets", string.Empty).Replace("!", string.Empty).Replace("jar:file://", string.Empty);

		Debug.Log("[MAUKickStart] Searching OBBPath:" + patchFilePath);

		if (File.Exists(patchFilePath))
		{
			int trielsCount;
			List<string> paths;
			if (ReadMoviesPaths(out trielsCount, out paths))
			{
				yield return StartCoroutine(ExtractMoviesFromObb(paths, Application.streamingAssetsPath.Replace("main.", "patch.")));
				// Deleted only once every movie has been written, so a failed or interrupted copy
				// repeats on the next launch.
				if (paths.TrueForAll(filename => File.Exists(Application.persistentDataPath + "/" + filename)))
					File.Delete(patchFilePath);
			}
		}
		// Without an expansion file (the editor, a build without one) the path names no .obb to
		// look beside.
		else if (Application.streamingAssetsPath.Contains("." + Application.identifier + ".obb"))
		{

			patchFilePath = Application.streamingAssetsPath.Replace("main.", "patch.");
			// patch to solve unity pathing
			string rootPath = string.Empty;
			var index = patchFilePath.IndexOf("." + Application.identifier + ".obb");
			// This cut drops the one character just before the package name. The next step drops
			// Length - 1 more. For a 10-character constant, 1 + 9 = 10 characters are removed, and
			// the 10-character constant fills their place.
			string firstPart = patchFilePath.Substring(0, index - 1);
			string secondPart = patchFilePath.Substring(index, patchFilePath.Length - index);

			// Cortamos X caracteres porque siempre es 1711030930 y la cadena actual es distinta
			firstPart = firstPart.Substring(0, firstPart.Length - (LAST_OBB_GENERATED.Length - 1));

			patchFilePath = firstPart + LAST_OBB_GENERATED + secondPart;
			rootPath = patchFilePath;

			patchFilePath = patchFilePath.Replace("/assets", string.Empty).Replace("!", string.Empty).Replace("jar:file://", string.Empty);
			Debug.Log("[MAUKickStart] Searching OBBPath:" + patchFilePath);

			if (File.Exists(patchFilePath))
			{
				int trielsCount;
				List<string> paths;
				if (ReadMoviesPaths(out trielsCount, out paths))
				{
					yield return StartCoroutine(ExtractMoviesFromObb(paths, rootPath));
					if (paths.TrueForAll(filename => File.Exists(Application.persistentDataPath + "/" + filename)))
						File.Delete(patchFilePath);
				}
			}
		}

		gameObject.AddComponent<MAUGamePad>();

		//MUNDO
		if (!MAUWorld.isLoaded)
		{
			// The world prefab is created only once. DontDestroyOnLoad keeps it across scene
			// loads.
			GameObject w = Instantiate(Resources.Load("MAUv1/MAUWorld")) as GameObject;
			if (w != null)
			{
				DontDestroyOnLoad(w);
			}
		}

		// The wait lasts at least one second, then polls each frame until the world reports it is
		// initialized.
		yield return new WaitForSeconds(1f);

		while (MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized)
		{
			yield return null;
		}

		canvasInitLoad.gameObject.SetActive(false);
		MAUWorld.Instance.UIController.main.gameObject.SetActive(true);
		StartCoroutine(MAUMain.Instance.Initialize());
		// This needs at least one child, or GetChild throws.
		this.transform.GetChild(0).gameObject.SetActive(true);
	}

	private void OnPlayerPrefsInitializedLocal()
	{
		Debug.LogError("[MAUKickStart] PlayerPrefs Initialized");
	}

	/// <summary>
	/// The first line is parsed as the count; it stays 0 if parsing fails or that line is blank.
	/// Every other non-blank, trimmed line is a path. For "3\na.mp4\nb.mp4", count is 3 and paths
	/// is [a.mp4, b.mp4]. The count is not checked against the paths. The method returns false only
	/// when the asset is missing.
	/// </summary>
	private static bool ReadMoviesPaths(out int count, out List<string> paths)
	{
		paths = new List<string>();

		count = 0;

		// mirrem que existeixi el fitxer
		var moviesResource = Resources.Load<TextAsset>("MoviesPaths");
		if (moviesResource == null)
		{
			Debug.LogError("[MAUKickStart] MoviesPaths file can't be found");
			return false;
		}

		// el llegim
		var lins = moviesResource.text.Split('\n');

		for (int i = 0; i < lins.Length; i++)
		{
			var trimLine = lins[i].Trim();
			if (string.IsNullOrEmpty(trimLine))
				continue;

			if (i == 0)
			{
				int.TryParse(trimLine, out count);
			}
			else
			{
				paths.Add(trimLine);
			}
		}
		return true;
	}

	private static IEnumerator ExtractMoviesFromObb(List<string> paths, string rootPath)
	{
		foreach (var filename in paths)
		{
			var path = Application.persistentDataPath + "/" + filename;
			// The directory is created for every entry, but existing files are skipped, so a rerun
			// fetches only what is still missing.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			if (!File.Exists(path))
			{
				var url = rootPath + "/" + filename;

				var www = new WWW(url);
				yield return www;
				// A movie that fails to load is not written, so the next launch copies it again.
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError("[MAUKickStart] " + url + ": " + www.error);
					continue;
				}
				File.WriteAllBytes(path, www.bytes);
				Debug.Log("[MAUKickStart] Extracted " + path);
			}
		}
	}
}
