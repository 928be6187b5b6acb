using UnityEngine;

public class HideRenderer : MonoBehaviour {


	void Awake () {
	
		// Hidden in Awake, before any frame draws; needs a MeshRenderer attached.
		GetComponent<MeshRenderer>().enabled = false;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
