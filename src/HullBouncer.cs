using UnityEngine;

/// <summary>
/// Makes a vehicle's hull jump when the vehicle is hit: getBounce kicks it up,
/// gravity brings it back down to where it rests.
/// </summary>
public class HullBouncer : MonoBehaviour {

	public float bounceForce = 3;
	public float gravity = 30;

	Vector3 restPosition;
	float velocity;
	bool bouncing;

	void Awake() {
		restPosition = transform.localPosition;
	}

	void Update() {
		if (!bouncing) {
			return;
		}
		velocity -= gravity * Time.deltaTime;
		Vector3 p = transform.localPosition;
		p.y += velocity * Time.deltaTime;
		if (p.y <= restPosition.y && velocity < 0) {
			p.y = restPosition.y;
			velocity = 0;
			bouncing = false;
		}
		transform.localPosition = p;
	}

	public void getBounce() {
		velocity = bounceForce;
		bouncing = true;
	}
}
