/*
 * Activates triggerObject once, on the first frame the object named "_MainBoat" comes within
 * minimunDistance of target, which defaults to this object.
 */
using UnityEngine;

public class StageProximityTrigger : MonoBehaviour {

    public GameObject target, triggerObject;
    GameObject boat;
    public float minimunDistance = 5;

    bool triggered;
	void Start () {

        if (target == null) {
            target = this.gameObject;
        }
        // Looked up by name once in Start, so a boat created later is not found.
        boat =  GameObject.Find("_MainBoat");
    }
	
	void Update () {
        if (!triggered) {

        

            // The test uses >=, so a distance of exactly minimunDistance already counts as in
            // range.
            if (minimunDistance >= (target.transform.position - boat.transform.position).magnitude) {

                triggered = true;
                triggerObject.SetActive(true);
               
            }
        }

    }
}
