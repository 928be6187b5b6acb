using UnityEngine;

public class TextToDisappear : MonoBehaviour {
	public float timeLeft = 2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		timeLeft -= Time.deltaTime ;
		// The text rises one unit per second, so the default of 2 gives two units before it is
		// destroyed.
		transform.Translate(Vector3.up * Time.deltaTime);
		if(timeLeft < 0){
			Destroy(gameObject);
		}
	}
}
