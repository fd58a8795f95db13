// Stand-in of the Unity engine: ParticleSystem (emits nothing; it is playing from Play until Pause or Stop).
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [System.NonSerialized] private bool m_Playing;
        [System.NonSerialized] private bool m_Paused;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }

        public void Play(bool withChildren = true) { ForEach(withChildren, p => { p.m_Playing = true; p.m_Paused = false; }); }
        public void Pause(bool withChildren = true) { ForEach(withChildren, p => { if (p.m_Playing) p.m_Paused = true; }); }
        public void Stop(bool withChildren = true) { ForEach(withChildren, p => { p.m_Playing = false; p.m_Paused = false; }); }

        private void ForEach(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren) { action(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) action(p);
        }
    }
}
