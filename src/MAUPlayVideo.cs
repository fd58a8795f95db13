/*
 * Plays a named video from the shared pool on this object's own mesh. Play borrows a player, swaps
 * its mesh renderer for ours and starts an asynchronous load. The private Play(bool) callback then
 * starts playback or undoes the setup. Reset gives the player back with its own renderer restored.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class MAUPlayVideo : MonoBehaviour 
{
	public string m_videoName;

	public bool m_loop;

    public bool loading;

    public int m_width;
    public int m_height;

    
    public MAUVideoPlayer videoPlayer;
    public MeshRenderer mesh;
    private MeshRenderer backupMesh;

    private void OnDisable()
    {
        this.Reset();
    }

    private void OnDestroy()
    {
        this.Reset();
    }

    public void Reset()
    {
        if (videoPlayer != null)
        {
            videoPlayer.MeshRenderer = backupMesh;
            MAUWorld.Instance.VideoManager.Release(videoPlayer);
            videoPlayer = null;
            mesh.enabled = false;
        }
    }

    /// <summary>
    /// Calls are ignored while a load is pending. The loading flag is cleared only in the callback,
    /// so repeated calls cannot borrow a second player mid-load.
    /// </summary>
    public void Play(string videoName, bool loop = false)
    {
        if (!loading) {
            this.Reset();
            videoPlayer = MAUWorld.Instance.VideoManager.Get();
            backupMesh = videoPlayer.MeshRenderer;
            videoPlayer.MeshRenderer = mesh;
            m_videoName = videoName;
            m_loop = loop;
            loading = true;
            videoPlayer.LoadFromStreamingAssetsSync(m_videoName, m_width, m_height, this.Play);
        }
	}

    private void Play(bool success) {
        if (success) {
            videoPlayer.Loop = m_loop;
            videoPlayer.Play();
            videoPlayer.orthoCamera.enabled = false;
            mesh.enabled = true;
            loading = false;
        }
        else {
            Debug.LogError("No funciona leches!");
            this.Reset();
            loading = false;
        }
    }
}
