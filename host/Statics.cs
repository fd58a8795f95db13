// The host plays Unity's part: Statics does what entering play mode does to the scripts' static state. The first
// Setup of a process records the static fields of the game's and the plug-ins' classes as their class constructors
// leave them; every later Setup puts them back (fresh copies of the recorded collections), so a boot always starts
// from the same state however many ran before it in the process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Host
{
    public static class Statics
    {
        private static List<(FieldInfo Field, object Value)> s_Recorded;

        public static void Reload()
        {
            if (s_Recorded == null)
            {
                Record();
                return;
            }
            foreach ((FieldInfo field, object value) in s_Recorded)
            {
                if (!field.IsInitOnly)
                {
                    field.SetValue(null, Copy(value));
                }
                else if (field.GetValue(null) is IList list && value is IList items && !list.IsFixedSize)
                {
                    list.Clear();
                    foreach (object item in items)
                    {
                        list.Add(item);
                    }
                }
                else if (field.GetValue(null) is IDictionary dictionary && value is IDictionary entries)
                {
                    dictionary.Clear();
                    foreach (DictionaryEntry entry in entries)
                    {
                        dictionary.Add(entry.Key, entry.Value);
                    }
                }
            }
        }

        private static void Record()
        {
            s_Recorded = new List<(FieldInfo, object)>();
            foreach (Assembly assembly in new[] { typeof(MAUWorld).Assembly, typeof(RenderHeads.Media.AVProVideo.MediaPlayer).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!field.IsLiteral)
                        {
                            s_Recorded.Add((field, Copy(field.GetValue(null))));
                        }
                    }
                }
            }
        }

        // Immutable values as they are; arrays and collections as new ones with the same items; other objects shallow.
        private static object Copy(object value)
        {
            if (value == null || value is string || value is Delegate || value is UnityEngine.Object || value.GetType().IsValueType)
            {
                return value;
            }
            if (value is Array array)
            {
                return array.Clone();
            }
            Type type = value.GetType();
            if (type.IsGenericType)
            {
                foreach (Type contract in type.GetInterfaces())
                {
                    if (contract.IsGenericType && type.GetConstructor(new[] { contract }) is ConstructorInfo copy)
                    {
                        return copy.Invoke(new[] { value });
                    }
                }
            }
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        }
    }
}
