// Stand-in of the Unity engine: Time, read from the simulated clock that Engine.Step advances by Engine.FixedStep each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.s_Time;
        public static float deltaTime => Engine.FixedStep;
    }
}
