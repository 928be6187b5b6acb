/*
 * Drives a car into a target. initRamm turns off boid steering and stores the target and offset.
 * After that, Update eases the car toward the offset point at the car's own height. Once it is
 * within 0.5 units, the car locks onto that point and pushes the target along z every frame.
 */
using UnityEngine;


public class RammCarBehaviour : MonoBehaviour {
	private int state, STATE_IDDLE=0, STATE_LERPING=1, STATE_RAMMING=2;
	private GameObject target;
	private Vector3 targetPosOffset;
	private BoidBase boidBase;
	public float RAMM_FORCE = 1;

	private bool rammingFromLeft;

	public bool isRamming;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (state == STATE_LERPING) {
			
			// Using Time.deltaTime as the lerp factor closes a fraction of the remaining gap each
			// frame, so the car slows near the point. The distance is measured before the move.
			Vector3 pos = target.transform.position + targetPosOffset;
			pos.y = transform.position.y;
			Vector3 dis = pos-transform.position;

			transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime);

			
			if (dis.magnitude < 0.5f) {
				initRammingState();
			}

		} else if (state == STATE_RAMMING) {
			
			Vector3 pos = target.transform.position + targetPosOffset;
			pos.y = transform.position.y;
			transform.position = pos;

			// A positive offset z sets rammingFromLeft and pushes the target toward -z; otherwise
			// it pushes toward +z, at RAMM_FORCE units per second.
			if (!rammingFromLeft) {
				target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z + Time.deltaTime * RAMM_FORCE);
			} else {
				target.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z + Time.deltaTime * -RAMM_FORCE);
			}
		}

	}

	void initRammingState() {
		state = STATE_RAMMING;
		isRamming = true;
	}

	/// <summary>
	/// Nothing moves until this is called, since state starts at 0 (idle). A BoidBase component
	/// must sit on the same object.
	/// </summary>
	public void initRamm(GameObject target, Vector3 targetOffset) {
		boidBase = GetComponent<BoidBase> ();
		boidBase.isBoiding = false;
		rammingFromLeft = targetOffset.z > 0;

		this.target = target;
		targetPosOffset = targetOffset;
		
		state = STATE_LERPING;
	}
}
