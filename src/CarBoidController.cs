using UnityEngine;

/// <summary>
/// Steers a car's Boid toward its target (by default the nearest boid of the player's base)
/// and keeps it at attack distance. currentTargetDistance tells the car's weapons how far the target is.
/// </summary>
public class CarBoidController : MonoBehaviour {

	/// <summary>Target to chase; when empty, the nearest base boid of the player's base.</summary>
	public GameObject target;
	public float seekStrength = 1;
	/// <summary>The car stops closing in at this distance and backs off under half of it.</summary>
	public float keepDistance = 15;

	internal float currentTargetDistance = 999;

	Boid boid;

	void Awake() {
		boid = GetComponent<Boid>();
	}

	void Update() {
		GameObject t = getTarget();
		if (t == null) {
			currentTargetDistance = 999;
			return;
		}
		Vector3 targetPos = t.transform.position;
		currentTargetDistance = RU.Dis(transform.position, targetPos);
		if (boid == null) {
			return;
		}
		if (currentTargetDistance > keepDistance) {
			boid.seek(targetPos, seekStrength);
		} else if (currentTargetDistance < keepDistance * 0.5f) {
			boid.flee(targetPos, seekStrength);
		}
	}

	GameObject getTarget() {
		if (target != null) {
			return target;
		}
		if (PlayerBase.instance == null || PlayerBase.instance.baseBoids == null || PlayerBase.instance.baseBoids.Length == 0) {
			return null;
		}
		return PlayerBase.getNearestBoid(transform.position).gameObject;
	}
}
