// Stand-in of the Unity engine: SleepTimeout, the values of Screen.sleepTimeout.
namespace UnityEngine
{
    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
