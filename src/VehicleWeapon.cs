/*
 * Vehicle gun that drops a para bomb on a random commando every shootInterval seconds while
 * updateFireAtWill is called each frame. The first shot comes after two seconds.
 */
using UnityEngine;

public class VehicleWeapon : MonoBehaviour {
	
	public float minimunDistanceToFire = 21f;
	public float shootInterval = 3.5f;
	public GameObject paraBomb;
	public GameObject gunMuzzle;
	
	float shootTimer = 2;
	Vehicle driver;

	void Start () {
		
	}

	void Update () {
	
	}

	public void updateFireAtWill() {
		shootTimer -= Time.deltaTime;
		if (shootTimer < 0) {
			shootTimer = shootInterval;
			attack();
		}
	}
	
	void attack() {
		// Picks a slot from 0 to 3. An empty slot skips this shot, and the timer has already been
		// reset.
		DutyCommando dc = CommandoControl.getComando(Random.Range(0, 4));
		if (dc == null) {
			return;
		}
		GameObject go = Instantiate(paraBomb);
		Vector3 target = dc.transform.position;
		target.y += 20;
		go.transform.position = transform.position;
		Vector3 diff = target - transform.position;		
		diff.Normalize();		
		diff *= -1;
		// Turns the gun mostly upward and away from the target for the muzzle flash. The bomb
		// itself is aimed 20 units above the commando.
		transform.LookAt(transform.position + (diff * 2 + Vector3.up * 5));
		GameObject cloneMuzzle = Instantiate(gunMuzzle, transform.position + Vector3.up * 2, transform.rotation);
		cloneMuzzle.transform.localScale = new Vector3(.5f, .5f, .5f);
		go.GetComponent<ParaBomb>().init(target);
	}

	internal void init(Vehicle driver) {
		this.driver = driver;
	}
}
