/*
 * Adds nothing to MAUVideoPlayer beyond requiring MeshRenderer and AudioSource.
 */
using UnityEngine;
using RenderHeads.Media.AVProVideo;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(AudioSource))]
public class MAUVideoPlayer_XboxOne : MAUVideoPlayer
{
}
