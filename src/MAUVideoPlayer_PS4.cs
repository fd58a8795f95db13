/*
 * Adds nothing to MAUVideoPlayer beyond requiring a MeshRenderer.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

[RequireComponent(typeof(MeshRenderer))]
public class MAUVideoPlayer_PS4 : MAUVideoPlayer
{
}
