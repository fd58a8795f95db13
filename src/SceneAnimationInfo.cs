/// <summary>
/// An extra animation that a MAUSceneEntryPoint plays when the player enters through it: after
/// m_delay seconds, the animator on the object named m_animatorName goes to state m_stateName on
/// layer m_stateLayer.
/// </summary>
[System.Serializable]
public class SceneAnimationInfo
{
    public string m_animatorName;
    public string m_stateName;
    public int m_stateLayer;
    public float m_delay;
}
