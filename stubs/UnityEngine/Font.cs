// Stand-in of the Unity engine: Font (a named asset; no glyphs).
namespace UnityEngine
{
    public sealed class Font : Object
    {
    }
}
