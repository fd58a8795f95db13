/*
 * Turns the end of each button's animation into the matching inspector event, so a choice fires
 * after its button finishes animating. The listeners are kept in fields so OnDestroy can remove
 * the same delegates.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MAUYesNoButtons : MonoBehaviour{

    #region VARIABLES

    public MAUInterfaceButton buttonYes;
    public MAUInterfaceButton buttonNo;

    public EventTrigger.TriggerEvent onYesClicked;
	public EventTrigger.TriggerEvent onNoClicked;

    UnityAction<BaseEventData> yesListener;
    UnityAction<BaseEventData> noListener;

    #endregion

    #region METHODS

    void Start () {
        if(buttonYes != null) {
            // The lambda is stored because RemoveListener needs the same delegate instance that
            // was added.
            yesListener = (eventData) => { OnYesClicked(); };
            buttonYes.m_OnEndAnim_callback.AddListener(yesListener);
        }

        if(buttonNo != null) {
            noListener = (eventData) => { OnNoClicked(); };
            buttonNo.m_OnEndAnim_callback.AddListener(noListener);
        }
    }
    void OnDestroy() {
        if(buttonYes != null && yesListener != null) {
            buttonYes.m_OnEndAnim_callback.RemoveListener(yesListener);
        }

        if(buttonNo != null && noListener != null) {
            buttonNo.m_OnEndAnim_callback.RemoveListener(noListener);
        }
    }

    public void OnYesClicked() {
        if(onYesClicked != null) {
            // Invoked with null event data, so handlers must not rely on it.
            onYesClicked.Invoke(null);
        }
    }

    public void OnNoClicked() {
        if(onNoClicked != null) {
            onNoClicked.Invoke(null);
        }
    }

    #endregion
}
