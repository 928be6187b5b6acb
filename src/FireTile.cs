/*
 * A fire patch that counts down lifeTime and destroys itself, reporting colliders to its
 * MolotovSpread while they enter or stay and removing them on exit.
 */
using UnityEngine;

public class FireTile : MonoBehaviour {

	public float lifeTime = 6f;

	MolotovSpread main;

	public void getMain (MolotovSpread main) {
		this.main = main;
	}

	void Update () {
		lifeTime -= Time.deltaTime;
		if (lifeTime <= 0) {
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider other) {
		feed(other);
	}

	void OnTriggerStay (Collider other) {
		feed(other);
	}

	void OnTriggerExit (Collider other) {
		if (main != null) {
			main.remove(other);
		}
	}

	//reports the chars standing on the fire that its bullets hurt
	void feed (Collider other) {
		if (main == null) {
			return;
		}
		BaseChar baseChar = other.GetComponent<BaseChar>();
		if (baseChar == null || !baseChar.isAlive) {
			return;
		}
		// Neutral chars are reported whatever their layer; others only when the spread's layer is
		// the one whose bullets hurt them.
		if (main.gameObject.layer == baseChar.layerBulletsThatHurts || baseChar.isNeutral) {
			main.add(other);
		}
	}
}
