/*
 * Rotates its object 10 degrees per arrow-key press: left/right about its forward axis, up/down
 * about its left axis.
 */
using UnityEngine;

public class MAUViewportItemControl : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
        // At most one rotation per frame, checked in this order.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            transform.Rotate(Vector3.forward, 10);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            transform.Rotate(Vector3.forward, -10);
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            transform.Rotate(Vector3.left, 10);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            transform.Rotate(Vector3.left, -10);
        }
    }
}
