// Stand-in of the Unity engine: TextAlignment.
namespace UnityEngine
{
    public enum TextAlignment { Left, Center, Right }
}
