using UnityEngine;

/**
 * This class is a toolbox to manager gestures from mobile device touch screen.
 * Gestures like: Move up; Move down; Move left; Move right; background move.
 * Utility: Make slide from right to left on a mobile screen will return SwipeLeft like true.
 */
public class MAUGestures : MonoBehaviour 
{
	/// <summary>
	/// Public flags set from outside, as this component does no detection of its own in Start or
	/// Update.
	/// </summary>
	public bool m_SwipeUp;
	public bool m_SwipeDown;
	public bool m_SwipeLeft;
	public bool m_SwipeRight;

	public bool m_InvertVertical;
	public bool m_InvertHorizontal;

	public bool SwipeUp
	{ get{ return m_SwipeUp; } }
	
	public bool SwipeDown
	{ get{ return m_SwipeDown; } }

	public bool SwipeLeft
	{ get{ return m_SwipeLeft; } }
	
	public bool SwipeRight
	{ get { return m_SwipeRight; } }

	public bool InvertVertical 
	{ get { return m_InvertVertical; } }

	public bool InvertHorizontal 
	{ get { return m_InvertHorizontal; } }

	/// <summary>
	/// True when either horizontal swipe flag is set. The Invert flags are reported separately and
	/// do not change these results.
	/// </summary>
	public bool HorizontalMove
	{ get { return SwipeLeft || SwipeRight; } }

	public bool VerticalMove 
	{ get { return SwipeUp || SwipeDown; } }

	public bool InvertMove
	{ get { return InvertHorizontal || InvertVertical; }}

	/**
	* Initialization of this object.
	*/
	void Start () 
	{}
	
	/**
	 * Update method to be called while the object is up and displayed
	 */
	void Update () 
	{}

}
