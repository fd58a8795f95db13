// Stand-in of the Unity engine: FilterMode.
namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1 }
}
