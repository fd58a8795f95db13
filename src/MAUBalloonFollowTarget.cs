/*
 * Keeps a UI element over a world-space target after each frame's updates. The target's screen
 * pixel position is scaled into the reference resolution used by anchored positions, then shifted
 * by m_offset.
 */
using UnityEngine;

public class MAUBalloonFollowTarget : MonoBehaviour 
{
	public Transform m_target;

	public Camera m_camera;

	public Vector2 m_offset;
	
	private RectTransform rt;
	// Use this for initialization
	void Start () 
	{
		rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
        Vector3 viewportPoint = m_camera.WorldToScreenPoint(m_target.transform.position);

        // Example: x 480 on a 960-pixel-wide screen with reference width 1920 gives 960.
        Vector2 point = new Vector2(viewportPoint.x / Screen.width * MAUResolutionManager.WholeScreenReferenceResolution.x,
            viewportPoint.y / Screen.height * MAUResolutionManager.WholeScreenReferenceResolution.y);

        rt.anchoredPosition = point + m_offset;
		
		Debug.Log ("target is "+point.x+ " & "+point.y);
	}
}
