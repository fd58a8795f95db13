// Stand-in of the Unity engine: ExecuteInEditMode.
using System;

namespace UnityEngine
{
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
