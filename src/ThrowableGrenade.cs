using UnityEngine;

public class ThrowableGrenade : MonoBehaviour {

	public float throwStrength = 45f;
	public float throwSeconds = 2f;

	//thrown by a commando's discharge: its special weapon hurts the enemy and lands with ArcComplete
	public void initArcBullet (Vector3 destiny) {
		SpecialWeapon specialWeapon = GetComponent<SpecialWeapon>();
		if (specialWeapon != null) {
			specialWeapon.initBullet(LayerData.layerBulletsPlayer, null, null, null);
		}
		ArcMovement arcMovement = GetComponent<ArcMovement>();
		if (arcMovement == null) {
			arcMovement = gameObject.AddComponent<ArcMovement>();
		}
		Vector3 localDestiny = transform.parent != null ? transform.parent.InverseTransformPoint(destiny) : destiny;
		arcMovement.initArcMovement(localDestiny, throwStrength, throwSeconds);
	}
}
