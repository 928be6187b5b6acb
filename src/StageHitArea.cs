/*
 * Sets triggered once a collider on the squad player layer enters. On the first such entry it also
 * activates objToActivate, if one was assigned at Awake.
 */
using UnityEngine;

public class StageHitArea : MonoBehaviour {
    public bool triggered;
    public GameObject objToActivate;
    /// <summary>
    /// Cached in Awake, so assigning objToActivate later does not enable activation.
    /// </summary>
    private bool usingObjToActivate;    

    void Awake() {
        usingObjToActivate = objToActivate != null;
        triggered = false;
    }	

	void Update () {
        
    }

    public virtual void OnTriggerEnter(Collider other) {
        if (other.gameObject.layer == LayerData.layerSquadPlayer) {
            if (!triggered && usingObjToActivate) {
                objToActivate.SetActive(true);
            }
            triggered = true;
        }
    }
}
