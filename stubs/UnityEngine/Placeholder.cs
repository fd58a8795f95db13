// Stand-in of the Unity engine: the UnityEngine namespace (the engine surface comes in later).
namespace UnityEngine { }
