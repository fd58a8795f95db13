// Stand-in of the Unity engine: ScriptableObject, a data asset (Resources loads them from JSON files).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
