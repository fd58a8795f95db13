/*
 * Adds nothing to MAUVideoPlayer beyond requiring a MeshRenderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MAUVideoPlayer_Mobile : MAUVideoPlayer
{

}
