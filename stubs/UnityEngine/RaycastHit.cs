// Stand-in of the Unity engine: RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }
}
