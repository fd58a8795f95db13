// Stand-in of the Unity engine: Rigidbody (there is no physics simulation).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
