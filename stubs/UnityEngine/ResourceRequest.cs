// Stand-in of the Unity engine: ResourceRequest, the result of Resources.LoadAsync (done at the next frame).
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        public Object asset => m_Asset;
    }
}
