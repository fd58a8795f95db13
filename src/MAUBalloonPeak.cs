/*
 * Shows or hides the pointer image of a speech balloon, sliding it sideways by a fraction of the
 * balloon width before it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Image))]
public class MAUBalloonPeak : MonoBehaviour
{
    public BallonPeakPosition position;

    private Image image;

    // Use this for initialization
    void Start()
    {
        this.image = GetComponent<Image>();
    }

    /// <summary>
    /// Left peaks move right by balloonWidth * offsetPercent and right peaks move left by the same
    /// amount, e.g. width 400 and 0.2 give x 80 or -80; other positions keep their x, and y never
    /// changes. Start must have run first.
    /// </summary>
    public void Show(float balloonWidth, float offsetPercent)
    {
        if(this.position == BallonPeakPosition.TopLeft || this.position == BallonPeakPosition.BottomLeft)
        {
            this.image.rectTransform.anchoredPosition = new Vector2(balloonWidth * offsetPercent, this.image.rectTransform.anchoredPosition.y);
        }
        else if(this.position == BallonPeakPosition.TopRight || this.position == BallonPeakPosition.BottomRight)
        {
            this.image.rectTransform.anchoredPosition = new Vector2(balloonWidth * offsetPercent * -1, this.image.rectTransform.anchoredPosition.y);
        }
        this.image.enabled = true;
    }

    public void Hide()
    {
        if (this.image != null)
        {
            this.image.enabled = false;
        }
        else
        {
            Debug.LogError("[MAUBalloonPeak] ERROR! Image doesn't exist!");
        }
    }
}
