// Stand-in of the Unity engine: TextAnchor.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5 }
}
