using UnityEngine;

public class BlowAfterDead : MonoBehaviour {

	public GameObject explosion;

	//sent by the object's own script as it is destroyed (BarricadeToExplode)
	void triggerDestruction () {
		if (explosion != null) {
			Instantiate(explosion, transform.position, Quaternion.identity);
		}
	}
}
