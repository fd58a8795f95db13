using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script to set the balloon image in dialog GUI
/// </summary>
[ExecuteInEditMode]
public class MAUBalloon : MonoBehaviour 
{
	public Sprite m_Sprite;
	
	private Image m_Image;
	
	void Start () 
	{
		m_Image = GetComponent<Image>();
		// The sprite is applied once, at Start; later m_Sprite changes are not shown.
		SetSprite();
	}
	
	void Update () 
	{
		
	}
	
	private void SetSprite()
	{
		// A missing Image or sprite only logs an error.
		if(m_Image != null && m_Sprite != null)
		{
			m_Image.sprite = m_Sprite;
		}
		else
		{
			Debug.LogError ("ERROR - Balloon sin Sprite o imagen");
		}
	}
}
