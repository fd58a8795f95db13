/*
 * Per-viewport settings for a character's dialog balloon peak: its side and offset fraction.
 */
using UnityEngine;

public class MAUViewportDialogPeaksNoConv : MonoBehaviour {
    public string m_CharacterNameInScript = string.Empty;
    public BallonPeakPosition balloonPeakPosition = BallonPeakPosition.NoPeak;
    public float balloonPeakOffsetPercent = 0.2f;
}
