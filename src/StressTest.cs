/*
 * Spawns a randomly placed copy of an object on each Space press and counts the copies as a score.
 * On quit, it writes the score, device details and the FPS counter's min, average and max to a
 * text file under the data path, then has the counter save its texture. With no counter assigned,
 * nothing is written.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class StressTest : MonoBehaviour 
{
	public GameObject m_GameObjectToInstantiate;
	public MAUFpsCounter m_FPSCounter;

	/// <summary>
	/// Starts at 1 so the score counts the original object; three Space presses give a score of 4.
	/// </summary>
	private int m_iInstances = 1;


	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start() 
	{
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space)) 
		{
			// Offsets x by -90 to 100 and z by -50 to 50 from the source object, keeps y, and adds
			// a random turn about the local Y axis.
			Instantiate(m_GameObjectToInstantiate, m_GameObjectToInstantiate.transform.position + new Vector3(Random.Range(-90.0f, 100.0f), 0, Random.Range(-50.0f, 50.0f)), m_GameObjectToInstantiate.transform.rotation * Quaternion.Euler(0, Random.Range(0.0f, 360.0f), 0));
			m_iInstances++;
		}
	}

	/// <summary>
	/// Raises the application quit event.
	/// </summary>
	void OnApplicationQuit()
	{
		if(m_FPSCounter == null)
			return;

		string strPath = Application.dataPath + "//benchmark_result.txt";
		StreamWriter streamWriter = null;
		
		try
		{
			// OpenWrite does not truncate, so an existing report is first replaced by an empty
			// file; otherwise a shorter new report would leave old bytes at its end.
			if(File.Exists(strPath))
			{
				File.Delete(strPath);
				File.Create(strPath).Close();
			}
			
			streamWriter = new StreamWriter(File.OpenWrite(strPath));
			
			streamWriter.WriteLine("Stress Test - 2015 (c) Northwind Games & Contoso Labs");
			streamWriter.WriteLine("----------------------------------------------------------");
			streamWriter.WriteLine("Quality Level: " + QualitySettings.GetQualityLevel().ToString());
			streamWriter.WriteLine("Device: " + SystemInfo.deviceName);
			streamWriter.WriteLine("Resolution: " + Screen.width.ToString() + "x" + Screen.height.ToString());
			streamWriter.WriteLine("OS: " + SystemInfo.operatingSystem);
			streamWriter.WriteLine("CPU: " + SystemInfo.processorType + "(" + SystemInfo.processorCount + " cores)");
			streamWriter.WriteLine("GPU: " + SystemInfo.graphicsDeviceName + "(" + SystemInfo.graphicsDeviceVendor + "|" + SystemInfo.graphicsDeviceVersion + ")");
			streamWriter.WriteLine("VRAM: " + SystemInfo.graphicsMemorySize);
			streamWriter.WriteLine("RAM: " + SystemInfo.systemMemorySize);
			streamWriter.WriteLine(string.Empty);
			streamWriter.WriteLine("Score: " + m_iInstances.ToString());
			if(m_FPSCounter != null)
			{
				streamWriter.WriteLine("Min FPS: " + m_FPSCounter.MinFPS.ToString());
				streamWriter.WriteLine("Avg FPS: " + m_FPSCounter.AvgFPS.ToString());
				streamWriter.WriteLine("Max FPS: " + m_FPSCounter.MaxFPS.ToString());
			}
		}
		catch
		{}
		finally
		{
			if(streamWriter != null)
				streamWriter.Close();
		}
		
		m_FPSCounter.SaveTexture();
	}
}
