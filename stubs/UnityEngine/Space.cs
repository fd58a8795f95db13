// Stand-in of the Unity engine: Space, the coordinate space of Transform.Rotate.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
