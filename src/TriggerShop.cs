/*
 * On Start, halts the stage boat and sets estato to 1. Update moves estato to 66 on the first
 * frame, and the gizmo draws three nested yellow cubes.
 */
using UnityEngine;

public class TriggerShop : MonoBehaviour {
	
	private int estato = -1;
	private bool goNotSent = true;
	// Use this for initialization
	void Start () {
		RiverStageManager.haltStageBoat();
		estato = 1;
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position, new Vector3( 5, 5, 5) );
		Gizmos.DrawWireCube(transform.position, new Vector3( 5.5f, 5.5f, 5.5f) );
		Gizmos.DrawWireCube(transform.position, new Vector3( 7, 7, 7) );
	}

	// Update is called once per frame
	void Update () {
		if(estato==1) {
			estato = 66;
		}
	}
}
