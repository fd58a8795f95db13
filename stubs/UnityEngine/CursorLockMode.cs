// Stand-in of the Unity engine: CursorLockMode.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Confined = 2
    }
}
