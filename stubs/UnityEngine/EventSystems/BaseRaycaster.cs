// Stand-in of the Unity engine: BaseRaycaster. The stand-in casts no rays: the host names the object it points at.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
