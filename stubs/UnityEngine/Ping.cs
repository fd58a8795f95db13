// Stand-in of the Unity engine: Ping. There is no network: a ping is done at once and got no answer (time -1).
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address) { }

        public bool isDone { get { return true; } }
        public int time { get { return -1; } }
    }
}
