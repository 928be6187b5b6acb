using UnityEngine;

public class CheapParallax : MonoBehaviour {

	public Vector3 direction;
	public Vector3 limit;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (direction * Time.deltaTime);
		// Wraps by moving by -limit in local space. Unrotated, limit (-20,0,0) at x -20.5 jumps to
		// -0.5.
		if (transform.position.x < limit.x) {
			transform.Translate (-limit);

		}
	}
}
