// Stand-in of the Unity engine: Component, something attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awakened;
        [NonSerialized] internal bool m_Started;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
        internal override void SetName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        // A component made with "new" instead of AddComponent has no native side in Unity: it equals null.
        internal override bool IsAlive => !m_Destroyed && m_GameObject != null;

        // Each frame, after the scripts' Update and before LateUpdate, the loop calls this on every component of
        // every active-in-hierarchy scene object (for a Behaviour only while enabled).
        internal virtual void EngineUpdate(float deltaTime) { }

        internal virtual bool IsEnabledInternal => true;

        public Component GetComponent(string type) => m_GameObject?.GetComponent(type);
        public T GetComponent<T>() => m_GameObject != null ? m_GameObject.GetComponent<T>() : default;
        public T GetComponentInChildren<T>() => m_GameObject != null ? m_GameObject.GetComponentInChildren<T>() : default;
        public T[] GetComponents<T>() => m_GameObject != null ? m_GameObject.GetComponents<T>() : new T[0];
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject != null ? m_GameObject.GetComponentsInChildren<T>(includeInactive) : new T[0];

        public void SendMessage(string methodName, object value)
        {
            m_GameObject?.SendMessageInternal(methodName, value);
        }
    }
}
