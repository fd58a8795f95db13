// Stand-in of the Unity engine: GameObject, a node of the scene holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal int m_Layer;
        [NonSerialized] internal SceneManagement.SceneData m_Scene;
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] internal bool m_PendingActivation;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Engine.InitGameObject(this, name, false);
        }

        public GameObject(string name, params Type[] components)
        {
            bool rect = false;
            foreach (Type type in components ?? new Type[0])
            {
                rect |= type != null && typeof(RectTransform).IsAssignableFrom(type);
            }
            Engine.InitGameObject(this, name, rect);
            Engine.BeginDefer();
            try
            {
                foreach (Type type in components ?? new Type[0])
                {
                    if (type != null && !typeof(Transform).IsAssignableFrom(type))
                    {
                        AddComponentInternal(type);
                    }
                }
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        // Used by Instantiate: a bare object with the given kind of transform, not announced to the loop yet.
        internal GameObject(string name, bool rectTransform, bool unused)
        {
            Engine.InitGameObject(this, name, rectTransform);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return !m_Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.OnHierarchyActiveChanged(this, wasActive);
        }

        public string tag
        {
            get => m_Tag;
            // Any string is kept as the tag here, and null or empty becomes "Untagged"; Unity
            // accepts only tags defined in its Tag Manager and reports an error for any other.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public int layer
        {
            get => m_Layer;
            // Any int is stored here; Unity keeps a game object's layer in the range 0 to 31 and
            // reports an error for a value outside it.
            set => m_Layer = value;
        }

        internal GameObject Root
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t.m_GameObject;
            }
        }

        internal SceneManagement.SceneData Scene => Root.m_Scene;

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponentInternal(typeof(T));

        internal Component AddComponentInternal(Type type)
        {
            if (m_Destroyed)
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + m_Name + " because the game object is destroyed.");
                return null;
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("Can't add component '" + type.Name + "' because it is abstract or not a component.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    return Engine.ReplaceWithRectTransform(this);
                }
                Debug.LogError("Can't add component '" + type.Name + "' to " + m_Name + " because such a component is already added to the game object!");
                return null;
            }
            Engine.BeginDefer();
            try
            {
                foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                {
                    Type required = require.m_Type0;
                    if (required != null && GetComponent(required) == null && (required == typeof(RectTransform) || !required.IsAbstract))
                    {
                        AddComponentInternal(required);
                    }
                }
                Component component = (Component)Activator.CreateInstance(type, true);
                ObjectCopier.FillEmptyFields(component);
                Engine.AttachComponent(this, component);
                return component;
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.m_Destroyed)
                {
                    continue;
                }
                for (Type t = c.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                {
                    if (t.Name == type || t.FullName == type)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T found)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return default;
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T found)
                {
                    result.Add(found);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                child.m_GameObject.CollectInChildren(result, includeInactive);
            }
        }

        // Unity's SendMessage: calls the method on every MonoBehaviour of this (active) object, disabled ones too.
        internal void SendMessageInternal(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo method = Messages.FindWithArgument(c.GetType(), methodName, value);
                if (method != null)
                {
                    received = true;
                    Messages.Invoke(c, method, method.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion

        #region Finding

        public static GameObject Find(string name) => Engine.FindGameObject(name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.FindGameObjectWithTag(tag);

        #endregion
    }
}
