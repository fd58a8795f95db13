// Stand-in of the Unity engine: UnityException, thrown where Unity throws it (e.g. Transform.GetChild out of bounds).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
