// Stand-in of the Unity engine: SerializeField, marks a private field as serialized (copied by Instantiate, filled from asset JSON).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
