/*
 * Base platform variable keyed by m_id; Type() reports Basic, and Platform always returns ANDROID.
 */
using UnityEngine;

[System.Serializable]
public class MAUPlatformVar
{
	public enum VarType
	{
		Basic,
		Enabled
	}

	[SerializeField]
	public string m_id = string.Empty;	

	public MAUPlatform Platform
	{
		get { return MAUPlatform.ANDROID; }
	}

	public virtual VarType Type()
    {
        return VarType.Basic;
    }
}
