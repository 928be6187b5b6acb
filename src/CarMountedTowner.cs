using UnityEngine;

/// <summary>
/// A car that carries a tower on its back. initDrop gives it the assault position where
/// the tower goes; once the car gets there the tower is set down and stays.
/// </summary>
public class CarMountedTowner : MonoBehaviour {

	/// <summary>The mounted tower (a child of the car).</summary>
	public GameObject tower;
	/// <summary>Distance to the assault position at which the tower is set down.</summary>
	public float dropDistance = 2;

	AssaultPos assaultPos;
	bool dropping;

	internal void initDrop(AssaultPos assaultPos) {
		this.assaultPos = assaultPos;
		dropping = true;
	}

	void Update() {
		if (!dropping) {
			return;
		}
		Vector3 diff = assaultPos.pos - transform.position;
		diff.y = 0;
		if (diff.magnitude <= dropDistance) {
			dropTower();
		}
	}

	void dropTower() {
		dropping = false;
		if (tower == null) {
			return;
		}
		tower.transform.parent = null;
		Vector3 p = assaultPos.pos;
		p.y = tower.transform.position.y;
		tower.transform.position = p;
	}
}
