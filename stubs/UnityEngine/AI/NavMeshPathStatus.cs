// Stand-in of the Unity engine: NavMeshPathStatus.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0 }
}
