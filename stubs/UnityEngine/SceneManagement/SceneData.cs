// Stand-in of the Unity engine: SceneData, the engine-side record of a loaded scene (its root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly int buildIndex;
        internal readonly string path;
        internal readonly List<Transform> roots = new List<Transform>();

        internal SceneData(string name, int buildIndex, string path)
        {
            this.name = name;
            this.buildIndex = buildIndex;
            this.path = path;
        }
    }
}
