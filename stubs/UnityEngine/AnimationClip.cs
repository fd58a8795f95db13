// Stand-in of the Unity engine: AnimationClip. Its length is settable (stand-in only); a blank clip lasts 1 second.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length = 1f;

        public float length { get { return m_Length; } set { m_Length = value; } }
    }
}
