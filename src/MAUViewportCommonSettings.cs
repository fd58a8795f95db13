/*
 * Flags a viewport as a character viewport for closing and hit-testing.
 */
using UnityEngine;

public class MAUViewportCommonSettings : MonoBehaviour {
    public bool m_IsCharacterViewport;

    public bool IsCharacterViewport { get { return m_IsCharacterViewport; } }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
