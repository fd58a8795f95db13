// Stand-in of the Unity engine: AudioHighPassFilter (holds its values; nothing is heard).
namespace UnityEngine
{
    public sealed class AudioHighPassFilter : Behaviour
    {
    }
}
