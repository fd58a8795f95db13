// Stand-in of the Unity engine: Ping. There is no network: a ping is done at once and got no answer.
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address) { }

        public bool isDone { get { return true; } }
    }
}
