/*
 * Moves the rigidbody left at 80 units per second and shifts it 160 units right once it passes x
 * -80, looping it between -80 and 80.
 */
using UnityEngine;

public class bodyRoller : MonoBehaviour {
	private Vector3 zeroPos = new Vector3 (80f , -3.80105f , 0);
	private Vector3 speed3 = new Vector3(-1 , 0 , 0) * 80;

	void Start () {
	}
	
	void FixedUpdate () {
		GetComponent<Rigidbody>().MovePosition(GetComponent<Rigidbody>().position + speed3 * Time.deltaTime);
		if(this.transform.position.x < -80){
			this.transform.Translate(160 , 0 , 0 );
		}
	}
}
