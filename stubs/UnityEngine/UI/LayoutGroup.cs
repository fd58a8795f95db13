// Stand-in of the Unity engine: LayoutGroup (the base of the layout groups; nothing lays children out).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }
}
