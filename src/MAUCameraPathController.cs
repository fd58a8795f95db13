using UnityEngine;

/// <summary>
/// Keeps the Camera Path animator that drives the camera; ChangePath switches to another path.
/// </summary>
public class MAUCameraPathController : MonoBehaviour
{
    private CameraPathAnimator m_CurrentPath = null;

    public void ChangePath(CameraPathAnimator _path)
    {
        m_CurrentPath = _path;
        Debug.Log("[MAUCameraPathController] Current path = " + (_path != null ? _path.name : "none"));
    }
}
