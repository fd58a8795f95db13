// Stand-in of the Unity engine: CameraClearFlags.
namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Depth = 3 }
}
