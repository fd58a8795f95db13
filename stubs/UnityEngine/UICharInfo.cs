// Stand-in of the Unity engine: UICharInfo, one laid-out character.
namespace UnityEngine
{
    public struct UICharInfo
    {
        public float charWidth;
    }
}
