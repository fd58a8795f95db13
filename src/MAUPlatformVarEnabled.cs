/*
 * Platform variable carrying one on/off flag per platform, all true by default. IsEnabled picks
 * the flag that matches Platform, and Type() reports Enabled so callers can tell it from the base.
 */
using UnityEngine;

[System.Serializable]
public class MAUPlatformVarEnabled : MAUPlatformVar
{
    [SerializeField]
    public bool editor = true;
    [SerializeField]
    public bool pc = true;
    [SerializeField]
    public bool osx = true;
    [SerializeField]
    public bool ps4 = true;
    [SerializeField]
    public bool xboxone = true;
	[SerializeField]
	public bool nintendoswitch = true;
    [SerializeField]
    public bool ios = true;
    [SerializeField]
    public bool android = true;

	public bool IsEnabled
    {
        get
        {
            // Platform is inherited and returns ANDROID, so as shown IsEnabled reads the android
            // flag; android = false makes the variable report disabled.
            switch (Platform)
            {
                case MAUPlatform.EDITOR:
                    return editor;
                case MAUPlatform.PC:
                    return pc;
                case MAUPlatform.OSX:
                    return osx;
                case MAUPlatform.PS4:
                    return ps4; 
                case MAUPlatform.XBOXONE:
                    return xboxone;
                case MAUPlatform.IOS:
                    return ios;
                case MAUPlatform.ANDROID:
                    return android;
                case MAUPlatform.SWITCH:
                    return nintendoswitch;
                default:
                    return false;
            }
        }
    }

    public override VarType Type()
    {
        return VarType.Enabled;
    }
}
