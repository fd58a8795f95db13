// Stand-in of the Unity engine: GraphicRaycaster (casts nothing: the host names the object the pointer is on).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
