// Stand-in of the Unity engine: Scene, a handle on a loaded scene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name => m_Data?.name;
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public string path => m_Data?.path;
    }
}
