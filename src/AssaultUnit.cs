using UnityEngine;

/// <summary>
/// An enemy unit that the wave controls send into an assault position (AssaultPos).
/// It drives there (through its Vehicle driver, its Boid, or by itself) and waits for the next order.
/// </summary>
public class AssaultUnit : MonoBehaviour {

	static int STATE_IDDLE = 0;
	static int STATE_MOVING = 1;
	static int STATE_IN_POSITION = 2;
	public static int STATE_DEAD = 3;

	internal int currentState = STATE_IDDLE;

	/// <summary>Speed used when the unit has neither a Vehicle driver nor a Boid.</summary>
	public float speed = 8;
	/// <summary>Distance at which the unit counts as arrived.</summary>
	public float arriveDistance = 1.5f;

	Vector3 targetPosition;
	Vehicle driver;
	Boid boid;
	BaseDuty duty;
	bool wasAlive;

	void Awake() {
		driver = GetComponent<Vehicle>();
		boid = GetComponent<Boid>();
		duty = GetComponent<BaseDuty>();
	}

	void Update() {
		if (currentState == STATE_DEAD) {
			return;
		}
		if (duty != null) {
			if (duty.isAlive) {
				wasAlive = true;
			} else if (wasAlive) {
				currentState = STATE_DEAD;
				return;
			}
		}
		if (currentState == STATE_MOVING) {
			moveToTarget();
		}
	}

	void moveToTarget() {
		Vector3 diff = targetPosition - transform.position;
		diff.y = 0;
		if (diff.magnitude <= arriveDistance) {
			currentState = STATE_IN_POSITION;
			return;
		}
		if (driver != null) {
			driver.Seek(targetPosition, 1f);
		} else if (boid != null) {
			boid.seek(targetPosition, 1f);
		} else {
			Vector3 step = diff.normalized * speed * Time.deltaTime;
			if (step.magnitude > diff.magnitude) {
				step = diff;
			}
			transform.position += step;
		}
	}

	/// <summary>
	/// True when the unit is alive and has reached its position, so it can take a new one.
	/// </summary>
	public bool readyToMove() {
		return currentState == STATE_IN_POSITION || currentState == STATE_IDDLE;
	}

	public void goToNewPosition(Vector3 pos) {
		if (currentState == STATE_DEAD) {
			return;
		}
		targetPosition = pos;
		currentState = STATE_MOVING;
	}
}
