/*
 * Toggles named hotspots and remembers the one left visible. On Return it hides that hotspot and
 * fades a mesh's material out, and Up Arrow switches the camera to the second path once path
 * changes are enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Test : MonoBehaviour
{
	public GameObject[] m_Hotspots;
	public MAUCameraPathController m_CameraController;
	public CameraPathAnimator m_PathOne, m_PathTwo;
	public MeshRenderer m_ObjetoBoca;
	
	private bool m_bAllowChangePath;
	private GameObject m_ActiveHotSpot;

	private bool m_bCogerMoneda;
	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		if (m_bAllowChangePath && Input.GetKeyDown(KeyCode.UpArrow))
			m_CameraController.ChangePath(m_PathTwo);

		if (m_ActiveHotSpot != null && Input.GetKeyDown(KeyCode.Return))
		{
			m_ActiveHotSpot.SetActive(false);
			m_bCogerMoneda = true;
		}

		if(m_bCogerMoneda)
		{
			Color color = m_ObjetoBoca.material.color;
			// Alpha drops by the elapsed seconds each frame, so a fully opaque material fades out
			// in about one second.
			color.a -= Time.deltaTime;
			m_ObjetoBoca.material.color = color;
			if(color.a <= 0.0f)
				m_bCogerMoneda = false;
		}
	}

	public void ShowHideHotspot(string _strHotspot)
	{
		Debug.Log(_strHotspot);
		for(int iIndex=0;iIndex < m_Hotspots.Length;iIndex++)
		{
			// Only the first hotspot whose name matches exactly is toggled; with no match, the
			// active hotspot stays as it was.
			if(m_Hotspots[iIndex].name.CompareTo(_strHotspot) == 0)
			{
				m_Hotspots[iIndex].SetActive(!m_Hotspots[iIndex].activeSelf);
				if(m_Hotspots[iIndex].activeSelf)
				{
					m_ActiveHotSpot = m_Hotspots[iIndex];
				}
				else
				{
					m_ActiveHotSpot = null;
				}
				break;
			}
		}
	}

	public void AllowChangePath()
	{
		m_bAllowChangePath = !m_bAllowChangePath;
	}

}
