/*
 * Moves this object along a BGCurve over a fixed time once Play is called. An AnimationCurve
 * reshapes the progress, and the object turns gradually toward each next point. Start records the
 * starting pose and builds the curve math, Update advances only while playing, and Reset restores
 * the pose and rebuilds the math.
 */
using BansheeGz.BGSpline.Curve;
using UnityEngine;

public class MAUControlBGCurve : MonoBehaviour
{
    public AnimationCurve velocity = new AnimationCurve(new[] { new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f) });
    public BGCurve bgCurve;
    public float time = 5;
    public float rotationDump = 0.1f;

    private Vector3 originalPosition;
    private Quaternion originalRotation;
    private float started;
    private float ratio;
    private BGCurveBaseMath curveBaseMath;
    private Vector3 nextPoint;
    private bool playing;

    //--//

    void Start()
    {
        originalPosition = transform.position;
        originalRotation = transform.rotation;
        curveBaseMath = new BGCurveBaseMath(bgCurve, false, 30, false);
    }

    // Update is called once per frame
    void Update()
    {
        if (playing)
        {
            // Elapsed fraction of the run, e.g. 2.5 s after Play with time 5 gives 0.5. The
            // velocity curve then maps it to a distance ratio along the curve.
            ratio = (Time.time - started) / time;
            if (ratio < 1)
            {
                nextPoint = curveBaseMath.CalcPositionByDistanceRatio(velocity.Evaluate(ratio), false);
                // Slerp by deltaTime times rotationDump eases toward facing the new point instead
                // of snapping to it.
                transform.rotation =
                    Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(-(transform.position - nextPoint).normalized), Time.deltaTime * rotationDump);
                transform.position = nextPoint;
            }
            else
            {
                // Once the ratio reaches 1, the object stays where the last frame put it.
                playing = false;
            }
        }
    }

    public void Play()
    {
        started = Time.time;
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public void Reset()
    {
        curveBaseMath = new BGCurveBaseMath(bgCurve, false, 30, false);
        playing = false;
        ratio = 0;
        transform.position = originalPosition;
        transform.rotation = originalRotation;
    }
}
