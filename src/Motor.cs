using UnityEngine;

/// <summary>
/// Base of the vehicle motors. A driver (Vehicle, Boid) hands it the direction it wants to go
/// with getDirection; the motor turns that into pedal (forward) and steering (steer).
/// Without a Rigidbody the motor drives its transform itself; motors with a Rigidbody
/// (VehicleMotor_Ground) apply the pedal and steering through physics.
/// </summary>
public class Motor : MonoBehaviour {

	public float maxSpeed = 10;
	/// <summary>Degrees per second the vehicle turns at full steer.</summary>
	public float maxSteeringAngle = 90;
	/// <summary>How fast the pedal follows the wanted speed (per second).</summary>
	public float pedalChangeRatio = 1;

	internal Rigidbody rigid;
	/// <summary>Direction asked by the driver, in world space. Its length is the wanted speed ratio.</summary>
	internal Vector3 targetDirection;
	internal bool onRoadCombatMode;
	/// <summary>Speed ratio: drops to 0 when the vehicle takes a hit and recovers to 1.</summary>
	internal float bumpRatio = 1;
	/// <summary>Pedal, -1 (reverse) to 1.</summary>
	internal float forward;
	/// <summary>Steering, -1 (left) to 1 (right).</summary>
	internal float steer;

	bool frozen;

	public virtual void Awake() {
		if (rigid == null) {
			rigid = GetComponent<Rigidbody>();
		}
	}

	public virtual void Start() {
		bumpRatio = 1;
		frozen = false;
	}

	/// <summary>
	/// Reads the asked direction into pedal and steering.
	/// </summary>
	public virtual void Update() {
		if (frozen) {
			return;
		}
		Vector3 local = transform.InverseTransformDirection(targetDirection);
		forward = RU.updateToLimit(forward, Mathf.Clamp(local.z, -1, 1), pedalChangeRatio);
		steer = Mathf.Clamp(local.x, -1, 1);
	}

	/// <summary>
	/// A motor without a Rigidbody moves its transform by the pedal and steering.
	/// </summary>
	public virtual void LateUpdate() {
		if (frozen || rigid != null) {
			return;
		}
		bumpRatio = RU.updateToLimit(bumpRatio, 1, 1);
		if (onRoadCombatMode) {
			transform.position += targetDirection * maxSpeed * Time.deltaTime * bumpRatio;
			return;
		}
		Vector3 euler = transform.eulerAngles;
		euler.y += Time.deltaTime * steer * maxSteeringAngle;
		transform.eulerAngles = euler;
		transform.position += transform.forward * maxSpeed * forward * bumpRatio * Time.deltaTime;
	}

	/// <summary>
	/// Called by the driver with the direction to follow.
	/// </summary>
	public void getDirection(Vector3 direction) {
		targetDirection = direction;
	}

	/// <summary>
	/// Road combat: the vehicle slides along the asked direction instead of steering.
	/// </summary>
	public void setRoadCombatMode() {
		onRoadCombatMode = true;
	}

	public virtual void freeze() {
		frozen = true;
		forward = 0;
		steer = 0;
		targetDirection = Vector3.zero;
	}

	public virtual void unfreeze() {
		frozen = false;
	}

	/// <summary>
	/// The vehicle is out: the motor stops for good.
	/// </summary>
	public virtual void disableMotor() {
		freeze();
		enabled = false;
	}

	/// <summary>
	/// A hit: the vehicle loses its speed and regains it over a second.
	/// </summary>
	internal virtual void getDamageBounce() {
		bumpRatio = 0;
		forward = 0;
	}
}
