using UnityEngine;

/// <summary>
/// An assault position of a boss train car: a soldier leaves the car at startGO and goes to endGO
/// (a turret to mount when kind is "turret", a spot on the ground otherwise).
/// The position is busy while its soldier lives.
/// </summary>
[System.Serializable]
public class AssaultPosTrain {

	public GameObject startGO;
	public GameObject endGO;
	public string kind = "turret";

	internal bool available = true;
	internal GameObject gameObject;
	BaseDuty duty;
	bool killed;

	/// <summary>
	/// Takes the soldier sent to this position: the position is busy until it dies.
	/// </summary>
	public void getGameObject(GameObject go) {
		if (go == null || killed) {
			return;
		}
		gameObject = go;
		duty = go.GetComponent<BaseDuty>();
		available = false;
	}

	public void Update() {
		if (available || killed) {
			return;
		}
		if (gameObject == null || (duty != null && !duty.isAlive)) {
			gameObject = null;
			duty = null;
			available = true;
		}
	}

	/// <summary>
	/// Closes the position for good (its car is gone): no soldier is sent to it any more.
	/// </summary>
	public void kill() {
		killed = true;
		available = false;
		gameObject = null;
		duty = null;
	}
}
