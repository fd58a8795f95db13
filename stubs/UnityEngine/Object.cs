// Stand-in of the Unity engine: Object, the base of everything the engine owns. A destroyed object compares
// equal to null, as in Unity; Destroy takes effect at the end of the frame.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceID;

        [NonSerialized] internal int m_InstanceID;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_IsResourceAsset;
        internal string m_Name;

        public Object()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
        }

        // For copies made without running a constructor.
        internal void AssignNewInstanceID()
        {
            m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
        }

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name ?? "";
        internal virtual void SetName(string value) => m_Name = value;
        internal virtual bool IsAlive => !m_Destroyed;

        public int GetInstanceID() => m_InstanceID;

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (otherObject == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, otherObject);
        }

        public override int GetHashCode() => m_InstanceID;

        public override string ToString() => IsAlive ? GetName() + " (" + GetType().FullName + ")" : "null";

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return !lhs.IsAlive;
            }
            if (lhsNull)
            {
                return !rhs.IsAlive;
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
        public static implicit operator bool(Object exists) => !CompareBaseObjects(exists, null);

        /// <summary>
        /// Unity's overload taking a delay in seconds is absent.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.QueueDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null)
            {
                Engine.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.DontDestroyOnLoad(target);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = Engine.FindObjects(type);
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = Engine.FindObjects(typeof(T));
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        /// <summary>
        /// Unity's overloads taking a parent Transform are absent.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return ObjectCopier.Instantiate(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCopier.Instantiate(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCopier.Instantiate(original, position, rotation);
        }
    }
}
