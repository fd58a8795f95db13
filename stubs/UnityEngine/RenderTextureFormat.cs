// Stand-in of the Unity engine: RenderTextureFormat.
namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0 }
}
