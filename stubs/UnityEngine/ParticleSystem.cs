// Stand-in of the Unity engine: ParticleSystem (emits nothing, so playing and pausing change nothing anyone reads).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public void Play(bool withChildren = true) { }
        public void Pause(bool withChildren = true) { }
    }
}
