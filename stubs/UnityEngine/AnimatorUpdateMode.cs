// Stand-in of the Unity engine: AnimatorUpdateMode.
namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal = 0 }
}
