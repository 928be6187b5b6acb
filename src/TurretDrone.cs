/*
 * A placed drone that explodes once enemies linger near it. It is armed either by ArcComplete or,
 * in standalone install mode, by planting it on terrain under the pointer. Update then drains
 * timeLimit while OnTriggerStay reports an enemy squad and refills it toward timeMax otherwise,
 * calling blowUp once it drops below zero.
 */
using UnityEngine;

public class TurretDrone : SpecialWeapon {
	public GameObject explosion;
	private float numExplosions = 1;
	private float distVar;
	private bool isDetecting;

	public float timeLimit = 3f;
	private float timeForNextBip = 1f;
	/// <summary>
	/// Holds the starting timeLimit, copied in Start, and caps the refill.
	/// </summary>
	private float timeMax;
	private float timeRedOn = 0.1f;
	private bool biping = true;
	public Animator animator;
	/// <summary>
	/// used to activate the sonar particle system
	/// </summary>
	public GameObject sonar;
	public bool ready;


	private void unUpdateBip ()
	{
	}

	void updateBip ()
	{
	}

	public void ArcComplete ()
	{
		ready = true;
		gameObject.layer = LayerData.layerStageTrigger;
	}

	/// <summary>
	/// Only sets a flag, which Update clears each frame, so detection lasts only while the trigger
	/// keeps reporting.
	/// </summary>
	public virtual void OnTriggerStay (Collider other)
	{
		if (other.gameObject.layer == LayerData.layerSquadEnemy) {
			isDetecting = true;
		}
	}

	void blowUp ()
	{
		GameCamera.shakeScreen (1, 1.5f);
		if (explosion != null)
			for (int i = 0; i < numExplosions; i++) {
				Vector3 aux = new Vector3 (Random.Range (-distVar, distVar) + transform.position.x, transform.position.y + 1, Random.Range (-distVar, distVar) + transform.position.z);
				GameObject explode = Instantiate (explosion, aux, Quaternion.identity);
				explode.GetComponent<AudioSource> ().playOnAwake = false;
				Damageable dmg = explode.GetComponent<Damageable> ();
				dmg.initBullet (layert);
				dmg.owner = owner;						
			}
		Destroy (gameObject);
	}

	void Start ()
	{
		timeMax = timeLimit;
	}


	void Update ()
	{
		RaycastHit hit;
		if (standaloneInstallMode && CommandoControl.getTerrainForConsumableApply (out hit, 4)) {
			plantOnHitTerrain (hit);			
			CommandoControl.lazyExitSpecialPlacement ();
			standaloneInstallMode = false;
			ready = true;
			gameObject.layer = LayerData.layerStageTrigger;
			initBullet (LayerData.layerBulletsPlayer, null, null, null);			
			GetComponent<TurretDroneCombat> ().initSoldier ();
			GetComponent<TurretDroneCombat> ().enabled = true;
		}
		if (!ready) {
			return;
		}
		updateBip ();
		// With the default 3 seconds, an enemy staying 2 seconds leaves 1, which then refills at
		// one per second back to 3.
		if (isDetecting) {
			timeLimit -= Time.deltaTime;
			isDetecting = false;
			if (timeLimit < 0) {
				blowUp ();
			}
		} else {
			timeLimit += Time.deltaTime;
			if (timeLimit > timeMax) {
				timeLimit = timeMax;
			}
		}
	}
}
