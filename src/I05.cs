using UnityEngine;

/// <summary>
/// I05 scene settings that I00 reads when John sits on the bed to talk with Amanda: where he sits,
/// his sitting clip and when in that clip the phone is hidden.
/// </summary>
public class I05 : MonoBehaviour
{
    public GameObject m_DummyJohnSitOnBedPos;
    public float m_TimeForHidingPhone;
    public AnimationClip m_JohnSitsClip;
}
