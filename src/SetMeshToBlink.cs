/*
 * Fires the Animator's "fadingWhite" trigger at start and on every frame, and clears
 * "hardDisableFade" once at start.
 */
using UnityEngine;

public class SetMeshToBlink : MonoBehaviour {

	void Start () {
		GetComponent<Animator>().SetTrigger("fadingWhite");
		GetComponent<Animator>().SetBool("hardDisableFade",false);
	}

	void Update () {
		GetComponent<Animator>().SetTrigger("fadingWhite");
		

	}
}
