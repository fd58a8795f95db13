/*
 * Fires the Animator's "Glowing" trigger repeatedly, waiting m_fWaitingTime plus a random 0 to 5
 * seconds between firings.
 */
using UnityEngine;

public class MAUUIGlowController : MonoBehaviour
{
  private int m_iGlowingHash = Animator.StringToHash("Glowing");
  public float m_fWaitingTime = 15f;
  /// <summary>
  /// Starts below zero so the first Update fires at once; with the default 15, later gaps fall
  /// between 15 and 20 seconds.
  /// </summary>
  private float m_fWaitSeconds = -1f;
  private Animator m_Animator;

  private void Start()
  {
    this.m_Animator = this.GetComponent<Animator>();
  }

  private void Update()
  {
    this.m_fWaitSeconds -= Time.deltaTime;
    if ((double) this.m_fWaitSeconds >= 0.0)
      return;
    this.m_fWaitSeconds = this.m_fWaitingTime + Random.Range(0.0f, 5f);
    this.m_Animator.SetTrigger(this.m_iGlowingHash);
  }
}
