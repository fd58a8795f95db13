// Stand-in of the Unity engine: SkinnedMeshRenderer.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
