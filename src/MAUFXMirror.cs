/*
 * Renders m_Camera into a render texture with a 24-bit depth buffer, created in Start at
 * m_MirrorWidth by m_MirrorHeight. Each frame, that texture is assigned as _MainTex of the mirror
 * plane's material, so the size must be set before Start.
 */
using UnityEngine;

public class MAUFXMirror : MonoBehaviour 
{
	public Camera m_Camera;
	
	public MeshRenderer m_MirrorPlane;
	
	private RenderTexture m_MirrorTexture;
	
	public int m_MirrorWidth = 128;
	
	public int m_MirrorHeight = 128;
	
	void Start () 
	{
		m_MirrorTexture = new RenderTexture(m_MirrorWidth, m_MirrorHeight, 24);
		m_MirrorTexture.Create();
		m_Camera.targetTexture = m_MirrorTexture;
	}
	
	void Update () 
	{
		if(m_MirrorTexture != null && m_MirrorPlane != null)
		{
			m_MirrorPlane.material.SetTexture ("_MainTex", m_MirrorTexture);
		}
	}
}
