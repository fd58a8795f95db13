/*
 * Runs a timer that calls a static collect routine every autocollectInterval seconds while
 * autocollectEnabled is set. It exposes one registered instance through a static property.
 */
using UnityEngine;

public class MAUGC : MonoBehaviour {
    #region Fields
    public bool autocollectEnabled = false;
    private float timeToCollect = 0.0f;
    public float autocollectInterval = 30.0f;
    private static MAUGC instance = null;
    #endregion

    #region Properties
    public static MAUGC Instance {
        get { return instance; }
    }
    #endregion

    #region Initialization
    void Awake() {
        // Only the first instance registers; a later one logs an error but stays alive without
        // replacing it.
        if(instance == null) {
            instance = this;
            if(autocollectEnabled) {
                timeToCollect = autocollectInterval;
            }
        } else {
            Debug.LogError("[MAUGC] Hay 2 instancias del garbage collector");
        }
    }
    #endregion

    void OnDestroy() {
        if(instance == this) {
            instance = null;
        }
    }

    #region Update
    void Update() {
        if(autocollectEnabled) {
            timeToCollect -= Time.deltaTime;
            // If autocollect was off at Awake and is switched on later, timeToCollect is still 0,
            // so the first Update collects at once.
            if(timeToCollect <= 0.0f) {
                timeToCollect = autocollectInterval;
                Collect();
            }
        }
    }
    #endregion

    #region Functions
    public static void Collect() {
    }

    public static void HardCollect() {
    }
    #endregion
}
