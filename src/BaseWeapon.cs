/*
 * Fires bursts of bullets from a muzzle at a target. fireAt aims the weapon (a turret turns
 * gradually, any other weapon snaps to face the aim), checks the reload timer, spawns and sets up
 * a bullet, then sets the next reload from cadence and cooldown, which Update counts down. The aim
 * is a point fixed by setTargetPoint, or else the target point's position, which a turret leads
 * when generalBulletSpeed is above zero. equipWeapon and registerOwner set the layer and owner
 * that each new bullet gets, and unequipWeapon clears the owner and aim state.
 */
using UnityEngine;

public class BaseWeapon : MonoBehaviour {

	public GameObject bullet;
	public BaseBullet baseBullet;
	public GameObject heatPoint;//muzzle: where the bullets come out
	public GameObject targetPoint;

	public float damage = 1;
	public float damageAT = 1;
	public float range = 10;
	public float cadence = 0.15f;//seconds between the shots of a burst
	public float cooldown = 0.6f;//pause after each burst
	public int burstAmmount = 3;
	public float precisionOffset = 2;//spread, in degrees
	public bool useReloadAnimation;
	public bool isContinous;//bullets that live for the whole burst (tesla, flames)

	public bool isTurret;
	public float slowTurretSpeed = 90;//degrees per second a turret turns
	public float generalBulletSpeed;
	public float v3d;//how well the weapon faces its aim (1 = on target)

	public bool triggerReady;

	BaseSoldier owner;
	int bulletLayer = -1;
	float reload;
	int shotsFired;
	bool overdrive;
	float overdriveRatio = 0.5f;
	float handleBonus = 1;

	bool hasFixedAim;
	Vector3 fixedAim;
	Vector3 lastTargetPos;
	Vector3 lastSeenPos;
	float lastSeenTime = -1;

	public virtual void Awake () {
		if (heatPoint == null) {
			heatPoint = gameObject;
		}
		refreshBullet();
	}

	void Update () {
		if (reload > 0) {
			reload -= Time.deltaTime;
		}
	}

	void refreshBullet () {
		if (bullet != null) {
			baseBullet = bullet.GetComponent<BaseBullet>();
		}
	}

	public bool fireAt (BaseDuty target, GameObject targetPoint) {
		return fireAt(target, targetPoint, false, 0);
	}

	public bool fireAt (BaseDuty target, GameObject targetPoint, bool closeRange) {
		return fireAt(target, targetPoint, closeRange, 0);
	}

	public bool fireAt (BaseDuty target, GameObject targetPoint, bool closeRange, float extraPrecisionOffset) {
		if (targetPoint == null && target != null) {
			targetPoint = target.gameObject;
		}
		// A new target drops the fixed aim and the lead history, so velocity is never estimated
		// across two different targets.
		if (targetPoint != this.targetPoint) {
			hasFixedAim = false;
			lastSeenTime = -1;
		}
		this.targetPoint = targetPoint;

		Vector3 aim = getAim();
		Transform muzzle = heatPoint != null ? heatPoint.transform : transform;

		if (isTurret) {
			turnTurretTo(aim);
		} else {
			Vector3 flat = aim - transform.position;
			if (flat != Vector3.zero) {
				transform.rotation = Quaternion.LookRotation(flat);
			}
			v3d = 1;
		}

		// A turret fires only once v3d is above 0.75, that is, when its flat facing is within
		// about 41 degrees of the aim.
		if (isTurret && v3d <= 0.75f) {
			return false;
		}
		// triggerReady lets one shot through while a reload is still running, and that shot uses
		// it up.
		if (!triggerReady && reload > 0) {
			return false;
		}
		triggerReady = false;

		if (bullet == null) {
			return false;
		}

		shoot(target, targetPoint, muzzle, aim, closeRange ? 0 : precisionOffset + extraPrecisionOffset);

		shotsFired++;
		float ratio = overdrive ? overdriveRatio : 1;
		// With cadence 0.15, cooldown 0.6 and a burst of 3, the first two shots wait 0.15 and the
		// third waits 0.75 and restarts the count. In overdrive the burst never closes and every
		// wait is halved to 0.075.
		if (shotsFired >= burstAmmount && !overdrive) {
			shotsFired = 0;
			reload = (cadence + cooldown) * ratio;
		} else {
			reload = cadence * ratio;
		}
		return true;
	}

	Vector3 getAim () {
		if (hasFixedAim) {
			lastTargetPos = fixedAim;
		} else if (targetPoint != null) {
			lastTargetPos = targetPoint.transform.position;
			if (isTurret && generalBulletSpeed > 0) {
				lastTargetPos += getLead(lastTargetPos);
			}
		}
		return lastTargetPos;
	}

	Vector3 getLead (Vector3 pos) {
		Vector3 lead = Vector3.zero;
		// Lead is the velocity since the last sample times the bullet's flight time. For example,
		// a target that moved 2 units in 0.5 s is going 4 units/s; at 20 units and speed 40 the
		// flight takes 0.5 s, so the lead is 2 units. No lead is given on the first sample after a
		// target change or on a second call in the same frame.
		float dt = Time.time - lastSeenTime;
		if (lastSeenTime >= 0 && dt > 0) {
			Vector3 velocity = (pos - lastSeenPos) / dt;
			float timeToTarget = Vector3.Distance(transform.position, pos) / generalBulletSpeed;
			lead = velocity * timeToTarget;
		}
		lastSeenPos = pos;
		lastSeenTime = Time.time;
		return lead;
	}

	void turnTurretTo (Vector3 aim) {
		Vector3 dir = aim - transform.position;
		dir.y = 0;
		if (dir == Vector3.zero) {
			v3d = 1;
			return;
		}
		Quaternion look = Quaternion.LookRotation(dir);
		// handleBonus holds a soldier's turretHandlePerk while it is set, scaling how fast the
		// turret turns.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, look, slowTurretSpeed * handleBonus * Time.deltaTime);
		Vector3 forward = transform.forward;
		forward.y = 0;
		// v3d is the cosine between the flat facing and the flat aim direction: 1 on target, 0 at
		// right angles.
		v3d = Vector3.Dot(forward.normalized, dir.normalized);
	}

	void shoot (BaseDuty target, GameObject targetPoint, Transform muzzle, Vector3 aim, float spread) {
		Vector3 from = muzzle.position;
		Vector3 dir = aim - from;
		Quaternion rot = dir == Vector3.zero ? muzzle.rotation : Quaternion.LookRotation(dir);
		if (spread > 0) {
			// Spread is a random yaw only, spread evenly within plus or minus the given degrees.
			rot = rot * Quaternion.Euler(0, Random.Range(-spread, spread), 0);
		}

		int layer = getBulletLayer();
		refreshBullet();
		GameObject bGo = Instantiate(bullet, from, rot);
		BaseBullet bb = bGo.GetComponent<BaseBullet>();
		if (bb != null) {
			if (owner != null) {
				bb.initBullet(layer, target, targetPoint, owner, 0, damage, damageAT);
			} else {
				bb.initBullet(muzzle.gameObject, layer, target, targetPoint, 0, damage, damageAT);
			}
			// Continuous bullets take the burst timing, and all other bullets take a lifetime from
			// range.
			if (isContinous) {
				bb.setContinous(cadence, cooldown, burstAmmount);
			} else {
				bb.setLifetime(range);
			}
		} else {
			Damageable d = bGo.GetComponent<Damageable>();
			if (d != null) {
				d.initBullet(layer);
				d.damage = damage;
				d.damageAT = damageAT;
				d.owner = owner;
			}
		}
	}

	int getBulletLayer () {
		// The layer set by equipWeapon wins. Without it, a player-side owner gets player bullets,
		// and having no owner gives enemy bullets.
		if (bulletLayer >= 0) {
			return bulletLayer;
		}
		if (owner != null && !owner.isEnemy) {
			return LayerData.layerBulletsPlayer;
		}
		return LayerData.layerBulletsEnemy;
	}

	public void FixLastPosIssue (Vector3 pos) {
		// This point stays the aim only while there is no target point, because getAim overwrites
		// it whenever one is set.
		lastTargetPos = pos;
		hasFixedAim = false;
		if (!isTurret && pos != transform.position) {
			transform.LookAt(pos);
		}
	}

	public void setTargetPoint (Vector3 pos) {
		fixedAim = pos;
		hasFixedAim = true;
	}

	public void attachTo (GameObject grip) {
		if (isTurret) {
			return;
		}
		transform.SetParent(grip.transform, false);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	public void equipWeapon (bool isEnemy) {
		bulletLayer = isEnemy ? LayerData.layerBulletsEnemy : LayerData.layerBulletsPlayer;
		refreshBullet();
		shotsFired = 0;
	}

	public void unequipWeapon () {
		targetPoint = null;
		hasFixedAim = false;
		triggerReady = false;
		overdrive = false;
		owner = null;
	}

	public void registerOwner (BaseSoldier owner) {
		this.owner = owner;
	}

	public void enableOverdrive (bool on) {
		overdrive = on;
		shotsFired = 0;
		// Clearing reload lets the next fireAt shoot at once.
		if (on) {
			reload = 0;
		}
	}

	public void addHandleBonus (DutyCommando soldier) {
		handleBonus = soldier.turretHandlePerk;
	}

	public void removeHandleBonus () {
		handleBonus = 1;
	}

	public void blinkDamage () {
		Animator animator = GetComponentInChildren<Animator>();
		if (animator != null) {
			animator.SetTrigger("blinkDamage");
		}
	}
}
