// Stand-in of the Unity engine: NavMesh. There is no baked mesh: the whole world is walkable, so every point samples
// to itself. Areas get a stable index per name: Unity's built-in three, then others in the order first asked for.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        private static readonly List<string> s_Areas = new List<string> { "Walkable", "Not Walkable", "Jump" };

        public static int GetAreaFromName(string areaName)
        {
            if (string.IsNullOrEmpty(areaName)) return -1;
            lock (s_Areas)
            {
                int index = s_Areas.IndexOf(areaName);
                if (index >= 0) return index;
                if (s_Areas.Count >= 32) return -1;
                s_Areas.Add(areaName);
                return s_Areas.Count - 1;
            }
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit(sourcePosition);
            return true;
        }
    }
}
