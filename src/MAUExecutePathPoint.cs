using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MAUExecutePathPoint : MonoBehaviour
{
  public EventTrigger.TriggerEvent onArriveExecute;

  /// <summary>
  /// Called by CALVETIAExecutePath on arrival. The event gets null data.
  /// </summary>
  public void OnArrive()
  {
    if (onArriveExecute != null)
    {
      onArriveExecute.Invoke(null);
    }
  }
}
