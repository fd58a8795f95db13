// Stand-in of the Unity engine: UILineInfo, one laid-out line.
namespace UnityEngine
{
    public struct UILineInfo
    {
        public int startCharIdx;
    }
}
