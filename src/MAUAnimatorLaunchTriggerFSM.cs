/*
 * While its animator state runs unpaused, fires the named trigger repeatedly after random waits
 * between the min and max times.
 */
using UnityEngine;

public class MAUAnimatorLaunchTriggerFSM : StateMachineBehaviour
{
	public string m_triggerName;
	public float m_randomMaxTime;
	public float m_randomMinTime;
	
	private float m_timer;
	private float m_targetTime;
	
	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(animator.speed == 0)
		{
			return;	
		}
		
		if(m_targetTime == 0 || m_timer >= m_targetTime)
		{
			// A zero target means no wait was chosen yet, and this check keeps that first pass
			// from firing.
			if(m_timer > 0)
			{
				animator.SetTrigger(m_triggerName);
			}
			
			m_targetTime = Random.Range(m_randomMinTime, m_randomMaxTime);
			m_timer = 0;
		}
		else
		{
			m_timer += Time.deltaTime;
		}
	}
}
