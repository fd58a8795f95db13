/*
 * Holds the open and close curves and durations that every exit thumb reads for its scale tweens.
 */
using UnityEngine;

public class MAUExitThumbsManager : MonoBehaviour
{
    public AnimationCurve openAnimationCurve;
    public AnimationCurve closeAnimationCurve;
    public float openAnimationTime = 0.12f;
    public float closeAnimationTime = 0.12f;
    
    void Start()
    {
        
    }

    private void OnDestroy()
    {
        
    }
}
