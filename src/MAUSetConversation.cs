/*
 * Starts a conversation by its id once the world is initialized, and answers lookups made while it
 * plays. Start moves each viewport to one of two fixed screen positions based on its original x.
 * It then either flags the first run at once or waits for MAUWorldInitialized. The next Update
 * passes this object to MAUDialogManager.PlayConversation and clears the flag. Lookups map an
 * index, a viewport object name or a script character name to a viewport, and a level to a hero
 * position.
 */
using UnityEngine;
using System;


public class MAUSetConversation : MonoBehaviour 
{
	public HeroPosition m_HeroPosition;

	public MAULevelHeroPosition[] heroPositionPerLevel;

	public string						m_ConversationID = string.Empty;//El id de la conversacion tal y como se identifica en la BBDD
	
	public MAUViewport3D[]				m_Viewports;//Los viewports de la conversacion. Este puede ser dinamico pero cuidado, no efectuar replace
	
	public MAUConversationCharacterSetup[] m_CharactersSetup;//Este es importante, porque se debe asociar a los personajes con un viewport
	
	private bool						m_bFirstRun;
	
	[Serializable]
	public class MAUConversationCharacterSetup
	{
		public MAUViewport3D			m_Viewport;
		public string					m_CharacterNameInScript = string.Empty;
        public BallonPeakPosition       balloonPeakPosition = BallonPeakPosition.NoPeak;
        public float                    balloonPeakOffsetPercent = 0.2f;
	}

	[Serializable]
	public class MAULevelHeroPosition
	{
		public int level;

		public HeroPosition heroPosition;
	}

	// Use this for initialization
	void Start () 
	{
		foreach (MAUViewport3D viewport in m_Viewports)
		{
			// Viewports with OriginalX below 960 go to (212, 168), all others to (988, 168).
			if(viewport.OriginalX < 960)
			{
				viewport.SetScreenPosition(212, 168);
			} 
			else 
			{
				viewport.SetScreenPosition(988, 168);
			}
		}

		if(MAUWorld.isLoaded && MAUWorld.Instance.isInitialized)
		{
			// Only sets a flag; the conversation is played from Update.
			m_bFirstRun = true;
		} 
		else 
		{
			MAUMessaging.AddListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized, false);
		}
	}
		
	bool OnMAUWorldInitialized(GameEvent gameEvent, object[] param)
	{
		// Setting the flag again plays the conversation on the next Update.
		m_bFirstRun = true;
		return false;
	}

	void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.MAUWorldInitialized, OnMAUWorldInitialized);
	}

	// Update is called once per frame
	void Update () 
	{
		if(m_bFirstRun)
		{
			MAUDialogManager.Instance.PlayConversation(m_ConversationID, this);
			m_bFirstRun = false;
		}
	}
	
	public MAUViewport3D GetConversationViewport(int _idViwport)
	{
		// An index outside m_Viewports throws IndexOutOfRangeException.
		return m_Viewports[_idViwport];
	}
	
	public MAUViewport3D GetConversationViewport(string _strViewportName)
	{
		for(int _idVp = 0; _idVp < m_Viewports.Length; _idVp++)
		{
			// Returns the first viewport whose GameObject name compares equal, or null when none
			// does.
			if(m_Viewports[_idVp].UnityGameObject.name.CompareTo(_strViewportName) == 0)
			{
				return m_Viewports[_idVp];
			}
		}
		
		return null;
	}
	
	public MAUViewport3D GetConversationViewportFromCharacter(string _strCharacterName)
	{
		for(int _idCha = 0; _idCha < m_CharactersSetup.Length; _idCha++)
		{
			// The first character entry whose name matches wins; null when none does.
			if(m_CharactersSetup[_idCha].m_CharacterNameInScript.CompareTo(_strCharacterName) == 0)
			{
				return m_CharactersSetup[_idCha].m_Viewport;
			}
		}
		return null;
	}

	public HeroPosition GetHeroPosition(int level)
	{
		HeroPosition? returnValue = null;
		if(heroPositionPerLevel != null)
		{
			// The loop does not stop at a match, so when several entries share a level the last
			// one wins; with no match, m_HeroPosition is used.
			for(int i = 0; i < heroPositionPerLevel.Length; i++)
			{
				if(heroPositionPerLevel[i].level == level)
				{
					returnValue = heroPositionPerLevel[i].heroPosition;
				}
			}
		}
		if(!returnValue.HasValue)
		{
			returnValue = m_HeroPosition;
		}
		return returnValue.Value;
	}
}
