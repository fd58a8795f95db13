/*
 * Swaps one set of renderers for another once any listed incident reaches a given status. Start
 * hides the linked renderers, either with alpha 0 or with cutoff 1 and renderer and collider off.
 * Update polls the incidents every frame until a match calls DoLink. From then on, each frame
 * fades the originals out and the linked renderers in, using material alpha or _Cutoff according
 * to m_UseCutout. Nothing in this class sets the link back.
 */
using UnityEngine;

public class MAUFXLinked : MonoBehaviour 
{
	public Renderer[]						m_OriginalRenderers;
	
	public Renderer[]						m_LinkedRenderers;

	public float							m_FadeSpeed = 3.0f;
	
	private bool							m_bDoLink;
	
	/// <summary>
	/// Each entry has the form "incidentKey|status"; the status is compared case-insensitively.
	/// </summary>
	public string[]							m_IncidentsToCheck;

	public bool								m_UseCutout = true;

	void Start()
	{
		for(int i = 0; i < m_LinkedRenderers.Length; i++)
		{
			if(!m_UseCutout)
			{
				Color color = m_LinkedRenderers[i].materials[0].color;
				color.a = 0.0f;
				m_LinkedRenderers[i].materials[0].color = color;
			}
			else
			{
				m_LinkedRenderers[i].materials[0].SetFloat("_Cutoff", 1.0f);
				Collider col = m_LinkedRenderers[i].gameObject.GetComponent<Collider>();
				if(col != null)
				{
					col.enabled = false;
				}
				m_LinkedRenderers[i].enabled = false;
			}
		}
	}
	
	void Update()
	{
		if(!m_bDoLink)
		{
			for(int i = 0; i < m_IncidentsToCheck.Length; i++)
			{
				string[] splittedArray = m_IncidentsToCheck[i].Split('|');
				if(MAUWorld.Instance.HasIncident(splittedArray[0]))
				{
					MAUIIncident incident = MAUWorld.Instance.GetIncident(splittedArray[0]);
					if(incident != null && incident.CurrentStatus.ToUpper().Equals(splittedArray[1].ToUpper()))
					{
						DoLink();
						break;
					}
				}
			}
		} 
		else 
		{
			if(m_OriginalRenderers != null)
			{
				for(int i = 0; i < m_OriginalRenderers.Length; i++)
				{
					if(!m_UseCutout)
					{
						Color color = m_OriginalRenderers[i].materials[0].color;
						// At speed 3 and 60 fps, alpha drops by 0.05 a frame, so it goes from 1 to
						// 0 in about 20 frames.
						color.a -= m_FadeSpeed * Time.deltaTime;

						m_OriginalRenderers[i].materials[0].color = color;
					}
					else if(m_OriginalRenderers[i].materials[0].GetFloat("_Cutoff") < 1.0f)
					{
						// In cutout mode the cutoff rises until it reaches 1, and only then are
						// the renderer and its collider disabled.
						m_OriginalRenderers[i].materials[0].SetFloat("_Cutoff", (m_OriginalRenderers[i].materials[0].GetFloat("_Cutoff") + m_FadeSpeed * Time.deltaTime));
					}
					else
					{
						m_OriginalRenderers[i].enabled = false;
						Collider col = m_OriginalRenderers[i].gameObject.GetComponent<Collider>();
						if(col != null)
						{
							col.enabled = false;
						}
					}
				}
			}
			if(m_LinkedRenderers != null)
			{
				for(int i = 0; i < m_LinkedRenderers.Length; i++)
				{
					if(!m_UseCutout)
					{
						Color color = m_LinkedRenderers[i].materials[0].color;
						color.a += m_FadeSpeed * Time.deltaTime;
						
						m_LinkedRenderers[i].materials[0].color = color;
					}
					else
					{
						// The renderer and collider are re-enabled every frame while the cutoff
						// falls from 1; at speed 3 and 60 fps it reaches 0 in about 20 frames.
						m_LinkedRenderers[i].enabled = true;
						Collider col = m_LinkedRenderers[i].gameObject.GetComponent<Collider>();
						if(col != null)
						{
							col.enabled = true;
						}
						m_LinkedRenderers[i].materials[0].SetFloat("_Cutoff", (m_LinkedRenderers[i].materials[0].GetFloat("_Cutoff") - m_FadeSpeed * Time.deltaTime));
					}
				}
			}
		}
	}
	
	public void DoLink()
	{
		m_bDoLink = true;
	}
}
