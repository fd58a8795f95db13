using UnityEngine;

/// <summary>
/// Holds the logic camera of the scene: the camera whose view decides which sub-hotspots get
/// focus and which way the gamepad moves the player. MAUWorld sets it to the scene's MainCamera on
/// every level load.
/// </summary>
public class MAUCameraControl : MonoBehaviour
{
    private Camera m_CurrentCamera = null;

    public Camera CurrentCamera { get { return m_CurrentCamera; } }

    public void SetCamera(Camera _camera)
    {
        m_CurrentCamera = _camera;
        if (_camera != null)
        {
            Debug.Log("[MAUCameraControl] Current camera = " + _camera.name);
        }
    }

    /// <summary>
    /// Switches the current camera off; it stays the current one.
    /// </summary>
    public void DisableCamera()
    {
        if (m_CurrentCamera != null)
        {
            m_CurrentCamera.enabled = false;
        }
    }
}
