/*
 * Fades the emission colour of this renderer's material toward a target over about m_Time seconds,
 * or sets it at once. OnFXChangeEmission captures the current colour and starts the blend, Update
 * advances it, and IsWorking reports whether it is still running.
 */
using UnityEngine;

public class MAUFXChangeEmission : MonoBehaviour 
{
	public Color 					m_ChangeTo = Color.black;
	
	public bool						m_PlayOnAwake;
	
	public float					m_Time = 1.0f;
	
	private Color					m_CurrentColor;
	private float					m_fT;
	private bool					m_bDo;
	
	public bool						IsWorking
	{
		get{return m_bDo;}
	}
	
	void OnEnable()
	{
		if(m_PlayOnAwake)
		{
			OnFXChangeEmission();
		}
	}
	
	void Update()
	{
		if(m_bDo)
		{
			// Each step lerps from the colour already moved, by a factor that grows from 0, so the
			// colour reaches the target once m_fT is at least 1.
			m_CurrentColor = Color.Lerp(m_CurrentColor, m_ChangeTo, m_fT);
			GetComponent<Renderer>().material.EnableKeyword ("_EMISSION");
			GetComponent<Renderer>().material.SetColor("_EmissionColor", m_CurrentColor);
			
			if(m_fT < 1.0f)
			{
				// With m_Time 2 at 60 fps, m_fT grows by about 0.0083 a frame, so the blend stops
				// after roughly 120 frames.
				m_fT += Time.deltaTime / m_Time;
			}
			else
			{
				m_bDo = false;
			}
		}
	}
	
	public void OnFXChangeEmission()
	{
		OnFXChangeEmission(m_ChangeTo);
	}
	
	public void OnFXChangeEmission(Color _toColor)
	{
		m_ChangeTo = _toColor;
		m_CurrentColor = GetComponent<Renderer>().material.GetColor("_EmissionColor");
		m_fT = 0.0f;
		m_bDo = true;
	}
	
	public void OnFXSetEmissionInstant(Color _toColor)
	{
		GetComponent<Renderer>().material.EnableKeyword("_EMISSION");
		GetComponent<Renderer>().material.SetColor("_EmissionColor", _toColor);
	}
}
