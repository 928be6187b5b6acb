using UnityEngine;

public class PinScript : MonoBehaviour {

	public GameObject refToDestroy;
	// Use this for initialization
	void Awake () {
		// The marker mesh is hidden at load and refToDestroy is removed. Start hides it again.
		GetComponent<MeshRenderer>().enabled = false;
		if (refToDestroy != null)
		{
			Destroy(refToDestroy.gameObject);
		}
	}
	void Start () {
		
		GetComponent<MeshRenderer>().enabled = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
