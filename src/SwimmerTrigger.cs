using UnityEngine;

public class SwimmerTrigger : MonoBehaviour {
	// Use this for initialization
	void Start () {
	// Fires once, then the trigger object removes itself.
	RSSwimmerManager.triggerSwimmers();
	GameObject.Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
