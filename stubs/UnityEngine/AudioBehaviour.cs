// Stand-in of the Unity engine: AudioBehaviour, the base of AudioSource.
namespace UnityEngine
{
    public class AudioBehaviour : Behaviour
    {
    }
}
