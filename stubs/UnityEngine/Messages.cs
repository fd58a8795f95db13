// Stand-in of the Unity engine: finding and calling the messages scripts declare (Awake, Update, ...) by reflection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        internal sealed class Set
        {
            internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
            internal MethodInfo OnLevelWasLoaded, OnApplicationQuit;
            internal bool HasFrameMessages;
        }

        private const BindingFlags k_Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly ConcurrentDictionary<Type, Set> s_Sets = new ConcurrentDictionary<Type, Set>();
        private static readonly ConcurrentDictionary<(Type, string), MethodInfo> s_Parameterless = new ConcurrentDictionary<(Type, string), MethodInfo>();

        internal static Set For(Type type) => s_Sets.GetOrAdd(type, Build);

        private static Set Build(Type type)
        {
            Set set = new Set
            {
                Awake = Find(type, "Awake"),
                OnEnable = Find(type, "OnEnable"),
                Start = Find(type, "Start"),
                FixedUpdate = Find(type, "FixedUpdate"),
                Update = Find(type, "Update"),
                LateUpdate = Find(type, "LateUpdate"),
                OnGUI = Find(type, "OnGUI"),
                OnDisable = Find(type, "OnDisable"),
                OnDestroy = Find(type, "OnDestroy"),
                OnLevelWasLoaded = Find(type, "OnLevelWasLoaded", typeof(int)),
                OnApplicationQuit = Find(type, "OnApplicationQuit"),
            };
            set.HasFrameMessages = set.FixedUpdate != null || set.Update != null || set.LateUpdate != null || set.OnGUI != null;
            return set;
        }

        // The most derived declaration, whatever its visibility (private methods of base classes included).
        internal static MethodInfo Find(Type type, string name, params Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, k_Declared, null, parameters, null);
                if (method != null && !method.IsGenericMethodDefinition)
                {
                    return method;
                }
            }
            return null;
        }

        internal static MethodInfo FindParameterless(Type type, string name) => s_Parameterless.GetOrAdd((type, name), key => Find(key.Item1, key.Item2));

        // SendMessage: a method of that name taking one parameter that accepts the value, else one without parameters.
        internal static MethodInfo FindWithArgument(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(k_Declared))
                {
                    if (method.Name != name || method.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == 1 && (value == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return method;
                    }
                }
            }
            return Find(type, name);
        }

        // Calls a message; an exception is logged (message and stack trace) and does not stop the loop.
        internal static object Invoke(object target, MethodInfo method, object[] args = null)
        {
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
