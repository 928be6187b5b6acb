/*
 * Declares empty Start and Update methods and does nothing at runtime.
 */
using UnityEngine;

public class EdyVehicleTargetSeeker : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
