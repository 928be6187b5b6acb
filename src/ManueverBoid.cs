using UnityEngine;

/// <summary>
/// A boid driven by player inputs (PlayerVehicleController in boid mode):
/// steering turns its heading, throttle pushes it along the heading.
/// The boid's motor (or the boid itself when it has none) does the moving.
/// </summary>
public class ManueverBoid : Boid {

	/// <summary>Degrees per second the heading turns at full steer.</summary>
	public float turnSpeed = 90;
	public float throttleStrength = 1;

	float steerInput;
	float throttleInput;
	Vector3 heading;

	public override void Start() {
		base.Start();
		// inputs drive it: no steer is kept from one frame to the next
		driveMode = false;
		resetHeading();
	}

	public override void Update() {
		base.Update();
		if (dontMove) {
			return;
		}
		heading = Quaternion.Euler(0, steerInput * turnSpeed * Time.deltaTime, 0) * heading;
		if (throttleInput != 0) {
			addToSteer(heading * throttleInput * throttleStrength);
		}
	}

	internal void setSteer(float v) {
		steerInput = Mathf.Clamp(v, -1f, 1f);
	}

	internal void throttle(float v) {
		throttleInput = Mathf.Clamp(v, -1f, 1f);
	}

	/// <summary>
	/// Back from a freeze: drop the inputs and the steer kept from before it.
	/// </summary>
	internal void unfreeze() {
		steerInput = 0;
		throttleInput = 0;
		stop(transform.position, 0);
		lastSteer = Vector3.zero;
		resetHeading();
	}

	void resetHeading() {
		heading = transform.forward;
		heading.y = 0;
		heading.Normalize();
	}
}
