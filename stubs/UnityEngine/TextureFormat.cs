// Stand-in of the Unity engine: TextureFormat (the stand-in keeps every texture as Color values).
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
}
