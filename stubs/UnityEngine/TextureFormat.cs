// Stand-in of the Unity engine: TextureFormat (the stand-in keeps every texture as Color values).
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
}
