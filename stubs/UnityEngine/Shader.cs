// Stand-in of the Unity engine: Shader (a named asset). Property ids are a stable hash of the name.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
    }
}
