// Stand-in of the Unity engine: SystemLanguage (Unity's values).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        Dutch = 9,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Polish = 27,
        Russian = 30,
        Spanish = 34
    }
}
