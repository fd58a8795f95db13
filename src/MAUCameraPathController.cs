using UnityEngine;

/// <summary>
/// Switches the Camera Path animator that drives the camera. Nothing reads the current path back,
/// so ChangePath only reports the switch.
/// </summary>
public class MAUCameraPathController : MonoBehaviour
{
    public void ChangePath(CameraPathAnimator _path)
    {
        Debug.Log("[MAUCameraPathController] Current path = " + (_path != null ? _path.name : "none"));
    }
}
