// Stand-in of the Unity engine: Avatar (a named asset).
namespace UnityEngine
{
    public class Avatar : Object
    {
    }
}
