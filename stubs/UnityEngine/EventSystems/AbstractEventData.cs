// Stand-in of the Unity engine: AbstractEventData.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }
}
