/*
 * Saves an animation's state for the incident system: the Animator state hash, a set of setting
 * strings and the normalized time. Clone adds copies of these three fields to the base clone, and
 * CreateInstanceForClone supplies the empty instance of this type that the cast in Clone relies
 * on.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MAUIncidentAnimation : MAUIncidentObject
{
    public int AnimationStateHash { get; set; }
    public string[] AnimationSettings{ get; set; }
    public float AnimationStateNormalizedTime { get; set; }
	public MAUIncidentAnimation()
    {

    }

    public MAUIncidentAnimation(String _strKey, List<String> _vStatus)
        : base(_strKey, _vStatus)
    {
		// Starts empty so the keyed constructor never leaves the array null.
		AnimationSettings = new String[0];		
    }

	public override MAUIncidentObject Clone() 
	{
		MAUIncidentAnimation _clone = (MAUIncidentAnimation)base.Clone();

		_clone.AnimationStateHash = AnimationStateHash;
		_clone.AnimationSettings = (String[]) AnimationSettings.Clone();
		_clone.AnimationStateNormalizedTime = AnimationStateNormalizedTime;

		return _clone;
	}
		
	protected override MAUIncidentObject CreateInstanceForClone() 
	{
		return new MAUIncidentAnimation();
	}

    public override ETypeIncident IncidentType
    {
        get
        {
            return ETypeIncident.ANIMATION;
        }
    }
}
