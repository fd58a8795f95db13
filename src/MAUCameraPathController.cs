using UnityEngine;

/// <summary>
/// Switches the Camera Path animator that drives the camera: only the current path's animator is
/// enabled.
/// </summary>
public class MAUCameraPathController : MonoBehaviour
{
    public CameraPathAnimator m_CurrentPath;

    public void ChangePath(CameraPathAnimator _path)
    {
        if (m_CurrentPath != null)
        {
            m_CurrentPath.enabled = false;
        }
        _path.enabled = true;
        m_CurrentPath = _path;
        Debug.Log("[MAUCameraPathController] Current path = " + _path.name);
    }
}
