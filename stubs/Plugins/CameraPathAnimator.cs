// Stand-in of the Camera Path plug-in: its animator component, which holds nothing the game reads.
using UnityEngine;

public class CameraPathAnimator : MonoBehaviour
{
}
