// Stand-in of the Unity engine: UnityEventBase, the runtime listener list of every UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are never serialized, so Instantiate does not copy them (as in Unity).
        [NonSerialized] private List<Delegate> m_Listeners;

        // The stand-in has no inspector-made (persistent) listeners.
        public int GetPersistentEventCount() { return 0; }

        public void RemoveAllListeners() { m_Listeners = null; }

        protected void AddDelegate(Delegate listener)
        {
            if (listener == null) return;
            (m_Listeners ??= new List<Delegate>()).Add(listener);
        }

        protected void RemoveDelegate(Delegate listener)
        {
            if (m_Listeners == null || listener == null) return;
            // Unity removes every registration of the same target and method.
            m_Listeners.RemoveAll(d => d.Equals(listener));
        }

        // A copy, so listeners may add or remove listeners while the event is being invoked.
        protected Delegate[] Snapshot() { return m_Listeners == null ? Array.Empty<Delegate>() : m_Listeners.ToArray(); }
    }
}
