/*
 * Unity turret built on BaseDuty: a primary weapon plus a list of weapon modules, whose averaged
 * range and bullet speed are written back onto the primary weapon. Energy serves as both health
 * and heat. Firing drains it when heatsByUse is set, Update regenerates it, and reaching zero
 * calls gotKilled. gotKilled ejects the mounted soldier and arms a repair timer. The turret comes
 * back either when energy refills or when a fixer soldier runs the timer down through fixMore.
 * Start must run before the module list is used, because it builds BwWeapons through setUpTurrets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseTurret : BaseDuty {
	public bool notForPlayerSquad;

	public bool isDamageable;

	public Vector2 directionVector;

	public GameObject weapon;

	BaseWeapon bwWeapon;

	public GameObject mountPoint;

	[NonSerialized]
	private float timeLeftToFix = 0f;

	/// <summary>
	/// Mount-point sets for one to four modules; setUpTurrets picks the set whose size matches the
	/// count of non-null modules and reads it by module index.
	/// </summary>
	public GameObject[] guns1, guns2, guns3, guns4;
	public DutyCommando mountedSoldier;
	DutyCommando fixerSoldier;

	public List<GameObject> GoWeapons;

	[HideInInspector]
	public List<BaseWeapon> BwWeapons;

	public BaseBar heatBar;

	/// <summary>
	/// Offset that drawView adds to every ring radius, so the rings appear to expand; it wraps to
	/// zero after passing range/5.
	/// </summary>
	float ite = 0f;

	internal int totalGuns;
	Color glColor = Color.cyan;

	internal float generalRange = 20f;

	public GameObject smokeObj;
	float interv = 0f;
	public bool isAvailable = true;
	public bool heatsByUse = true;
	public Tiledata currentTile;
	public Animator gunAnimator;
	public Animator shieldAnimator;
	public GameObject shield;
	public float angleLimit = 30f;
	public float protectionAngle = 90f;

	bool isRusted = false;

	/// <summary>
	/// Eight directions around the turret on the XZ plane, with the first repeated at the end so
	/// segment j to j+1 closes the loop; the diagonal entries use 0.75 rather than unit length.
	/// </summary>
	Vector3[] circleDD = { new Vector3(0, 0, 1), 
		new Vector3(0.75f, 0, 0.75f), 
		new Vector3(1, 0, 0), 
		new Vector3(0.75f, 0, -0.75f), 
		new Vector3(0, 0, -1), 
		new Vector3(-0.75f, 0, -0.75f), 
		new Vector3(-1, 0, 0), 
		new Vector3(-0.75f, 0, 0.75f),
		new Vector3(0, 0, 1)
	};
	internal float price = 0f;
	public Renderer weaponMeshRenderer;
	bool useShield=false;
	public GameObject markIIBullet;
	bool useMarkII = false;

	void Awake() {
		glColor.a = 0.65f;
		bwWeapon = weapon.GetComponent<BaseWeapon>();
	}
	/// <summary>
	/// Editor-only preview of the aim cone: two lines at plus and minus angleLimit from the
	/// turret's flat forward direction, drawn generalRange long when modules exist, else 10.
	/// </summary>
	void OnDrawGizmos() {
			
		Vector2 faceDirection = new Vector2(transform.forward.x, transform.forward.z);
		faceDirection.Normalize();


	

		float range = 0f;

		if (BwWeapons.Count > 0) {
			range = generalRange;
		} else {
			range = 10f;
		}
			
		Vector3 facing = new Vector3(faceDirection.x, 0, faceDirection.y);
		float angL = angleLimit;
		Vector3 vecAngL1 = Quaternion.Euler(0, angL, 0) * facing;
		Vector3 vecAngL2 = Quaternion.Euler(0, -angL, 0) * facing;
		Gizmos.DrawLine(transform.position, transform.position + vecAngL1 * range);
		Gizmos.DrawLine(transform.position, transform.position + vecAngL2 * range);
	}

	/// <summary>
	/// When animated, draws five concentric rings that fade with distance. With range 20, i=2 and
	/// ite=1, the radius is 9 and the alpha is 1-9/20=0.55. Update passes false, so nothing is
	/// drawn from there.
	/// </summary>
	public void drawView(bool animated) {
			
		Vector2 faceDirection = new Vector2(transform.forward.x, transform.forward.z);
		faceDirection.Normalize();


		

		float range = 0f;

		if (BwWeapons.Count > 0) {
			range = generalRange;
		} else {
			range = 10f;
		}
			
		if (animated) {
			for (int j = 0; j < circleDD.Length - 1; j++) {
				for (int i = 0; i < 5; i++) {
					Color customColor = Color.cyan;
					float extVal = i * (range / 5f) + ite;
					customColor.a = 1f - extVal / range;
					GLCamera.drawLine (transform.position + circleDD[j] * extVal, transform.position + circleDD[j + 1] * extVal, customColor);
				}
			}
			ite += Time.deltaTime * 8f;
			if (ite > range / 5f) {
				ite = 0f;
			}
		}
	}


	/// <summary>
	/// Rebuilds BwWeapons from the non-null modules and averages their range and bullet speed onto
	/// the primary weapon. For example, modules with range 10 and 30 give 20. With no modules,
	/// generalRange just takes the primary weapon's existing range. A count above four leaves
	/// module positions untouched.
	/// </summary>
	void setUpTurrets() {
		totalGuns = 0;
		float tempRange=0f;
		float accumulatedBulletSpeed=0f;
		BwWeapons = new List<BaseWeapon>();


		generalRange = 0f;
		for (int i = 0; i < GoWeapons.Count; i++) {
			if (GoWeapons [i] != null) {
				totalGuns++;
				BwWeapons.Add(GoWeapons [i].GetComponent<BaseWeapon>());
				tempRange = GoWeapons [i].GetComponent<BaseWeapon> ().range;
				accumulatedBulletSpeed += GoWeapons [i].GetComponent<BaseWeapon> ().bullet.GetComponent<BaseBullet> ().bulletSpeed;
				generalRange += tempRange;
			}
		}
		if (totalGuns > 0) {
			bwWeapon.generalBulletSpeed = accumulatedBulletSpeed / totalGuns;
			bwWeapon.range = generalRange / totalGuns;
		}
		generalRange = bwWeapon.range;
		if (totalGuns == 1) {
			for (int i = 0; i < GoWeapons.Count; i++) {
				GoWeapons [i].transform.position = guns1 [i].transform.position;
			}
		} else if (totalGuns == 2) {
			for (int i = 0; i < GoWeapons.Count; i++) {
				GoWeapons [i].transform.position = guns2 [i].transform.position;
			}
		} else if (totalGuns == 3) {
			for (int i = 0; i < GoWeapons.Count; i++) {
				GoWeapons [i].transform.position = guns3 [i].transform.position;
			}
		} else if (totalGuns == 4) {
			for (int i = 0; i < GoWeapons.Count; i++) {
				GoWeapons [i].transform.position = guns4 [i].transform.position;
			}
		}
	}

	/// <summary>
	/// The primary weapon always fires. The modules fire, and heat is applied, only when the
	/// primary's v3d exceeds 0.75. The return value is always false.
	/// </summary>
	internal bool fireAt(BaseDuty currentTarget, GameObject lastConfirmedGO) {
		bwWeapon.fireAt (currentTarget,lastConfirmedGO);
		if (bwWeapon.v3d > 0.75f) {
			for (int i = 0; i < BwWeapons.Count; i++) {
					BwWeapons[i].fireAt (currentTarget,lastConfirmedGO);
			}
			updateWeaponHeat ();
		}
		return false;
	}


	public virtual void Start() {
		if (heatBar != null) {
			healthBar.getOffset (transform.position, heatBar.transform.position);
			addHealthbarToHudLayer();
		}

		// Resolves the tilemap from the parent, preferring a TilemapdataPointer over a TilemapData
		// on the same parent.
		if (tilemapData == null) {
			if (transform.parent != null) {
				if (transform.parent.GetComponent<TilemapdataPointer> () != null) {
					tilemapData = transform.parent.GetComponent<TilemapdataPointer> ().tilemapRef;
				} else if (transform.parent.GetComponent<TilemapData> () != null) {
					tilemapData = transform.parent.GetComponent<TilemapData> ();
				}
			}
		}
			
		// Runs before anything that reads BwWeapons or generalRange, since those are only valid
		// after this call.
		setUpTurrets();
		directionVector = new Vector2(transform.forward.x, transform.forward.z);
		directionVector.Normalize();

		setFrames();
		if (useMarkII) {
			weaponMeshRenderer.material.SetColor ("_Color", Color.blue);
		}
		if (tilemapData != null) {
			tilemapData.registerTurretToHQ (this);
		}
	}

	void setFrames() {
	}

	internal GameObject getTempModule() {
		return tempModule;
	}

	/// <summary>
	/// Restores full energy and availability. It is shared by fixMore, energy regeneration and
	/// instantCoolDown.
	/// </summary>
	void ressurrectTurret() {
		currentEnergy = maxEnergy;

			if (heatBar != null) {
				heatBar.updateValues (currentEnergy, maxEnergy);
			}
			
		isAvailable = true;
		isAlive =true;
	}

	/// <summary>
	/// Returns true only for a damageable turret that does not heat by use, and only when the
	/// bullet's reversed heading is within protectionAngle of the weapon's forward direction, which
	/// means the bullet is arriving at the front.
	/// </summary>
	public bool takenByTheTeam(Damageable bullet) {
		if (heatsByUse) {
			return false;
		}
			
		if (!isDamageable) {
			return false;
		}
		float angsFront = Vector3.Angle (weapon.GetComponent<Transform>().forward, -bullet.transform.forward);
		if (angsFront <= protectionAngle) {
			return true;			
		}

		return false;
	}

	public void enterFixer(DutyCommando soldier) {

		fixerSoldier = soldier;
	}

	/// <summary>
	/// Expects a fixer to be present; it is called on fixerSoldier without a null check.
	/// </summary>
	public void exitFixer() {
		fixerSoldier.getOutOfFixing ();
		fixerSoldier = null;
	}

	public bool isFixing () {
		return fixerSoldier != null;
	}

	/// <summary>
	/// Call once per frame while fixing. It counts down the timer armed by gotKilled and returns
	/// false once the repair completes and the fixer is released, true while work remains.
	/// </summary>
	public bool fixMore () {
		timeLeftToFix -= Time.deltaTime;
		if (timeLeftToFix <= 0) {
			ressurrectTurret ();
			fixerSoldier = null;
			return false;
		}
		return true;
	}

	/// <summary>
	/// A new soldier displaces any current one. Each module is equipped for the soldier's side and
	/// registered to that soldier, and the handling bonus goes on the primary weapon.
	/// </summary>
	public virtual void initMount(DutyCommando soldier) {
		if (mountedSoldier != null) {
			mountedSoldier.unmountTurretByOcupation ();
			mountedSoldier = null;
		}
		for (int i = 0; i < BwWeapons.Count; i++) {
			BwWeapons[i].equipWeapon (soldier.isEnemy);
			BwWeapons[i].registerOwner(soldier);
		}
		bwWeapon.addHandleBonus (soldier);
		mountedSoldier = soldier;
		isAvailable = false;
	}

	/// <summary>
	/// The turret becomes available again only if it is still alive; a destroyed turret stays
	/// unavailable until resurrected.
	/// </summary>
	public virtual void initUnmount() {
		bwWeapon.removeHandleBonus();
		mountedSoldier = null;
		if (isAlive) {
			isAvailable = true;
		}
	}

	/// <summary>
	/// Damage at or below zero energy destroys the turret. Otherwise the modules blink, and the
	/// shield also animates if it was enabled through setShielded.
	/// </summary>
	public void takeDamage(Damageable bullet) {
		currentEnergy -= bullet.damage;
		healthBar.updateValues (currentEnergy, maxEnergy);
		if (currentEnergy <= 0) {
			gotKilled ();
		} else {
			for (int i = 0; i < BwWeapons.Count; i++) {
					BwWeapons[i].blinkDamage();
			}
			if (useShield){
				shieldAnimator.SetTrigger ("blinkDamage");
			}
		}
	}

	public override void gotKilled() {
		isAlive = false;
		isAvailable = false;
		if (mountedSoldier != null) {
			mountedSoldier.unmountTurretByDestruction ();
			mountedSoldier = null;
		}
		// Arms the repair countdown that fixMore consumes.
		timeLeftToFix = MainCon.defaultTimeToFixTurret;
	}

	/// <summary>
	/// Checks on the XZ plane against the weapon's forward direction with a fixed 25-degree
	/// half-angle, unlike enemyIsOnLock, which uses the turret body and angleLimit.
	/// </summary>
	public bool enemyIsOn(Vector3 targetPos) {
		Vector2 faceDirection = new Vector2(weapon.transform.forward.x, weapon.transform.forward.z);
		Vector2 posTorretita = new Vector2(transform.position.x, transform.position.z);
		Vector2 posEnemyita = new Vector2(targetPos.x - posTorretita.x, targetPos.z - posTorretita.y);
		faceDirection.Normalize();
		posEnemyita.Normalize();
		float angAmp = Vector2.Angle(faceDirection, posEnemyita);
		if (angAmp <= 25f) {
			return true;
		}
		return false;
	}	
		
	public bool enemyIsOnLock(BaseDuty target) {
		if (target == null) {
			return false;
		}
		Vector2 faceDirection = new Vector2(transform.forward.x, transform.forward.z);
		Vector2 posTorretita = new Vector2(transform.position.x, transform.position.z);
		Vector2 posEnemyita = new Vector2(target.transform.position.x, target.transform.position.z);
		Vector2 diffpos = new Vector2(posEnemyita.x - posTorretita.x, posEnemyita.y - posTorretita.y);
		faceDirection.Normalize();
		diffpos.Normalize();
		float angAmp = Vector2.Angle(faceDirection, diffpos);
		if (angAmp <= angleLimit) {
			return true;
		}
		return false;
	}

	public override void Update() {
		checkIfOnScreen();

			if (mountedSoldier != null && mountedSoldier.isEnemy == false) {
				
				drawView(false);//Turret Range
			}
			 updateWeaponRecovery ();
	}

	/// <summary>
	/// While dead, spawns smoke every 0.2 s. Energy rises 2 per second for alive and dead turrets
	/// alike. A dead turret revives on its own once energy passes the maximum, so one with 100 max
	/// energy recovers from zero in about 50 s unless fixed sooner.
	/// </summary>
	void updateWeaponRecovery () {
		if (!isAlive) {
			interv -= Time.deltaTime;
			if (interv < 0) {
				interv = 0.2f;
				Instantiate (smokeObj, transform.position + Vector3.up * 2, transform.rotation);
			}
		}
		currentEnergy += Time.deltaTime * 2;
		if (currentEnergy > maxEnergy) {
			currentEnergy = maxEnergy;
			if (!isAlive) {
				ressurrectTurret ();
			}
		}
		if (heatBar != null) {
			heatBar.updateValues (currentEnergy, maxEnergy);
		}
	}

	/// <summary>
	/// Drains 7 energy per second per qualifying fireAt call. Together with the 2 per second
	/// regeneration, continuous firing nets about -5 per second.
	/// </summary>
	void updateWeaponHeat() {
		if (heatsByUse) {
			currentEnergy -= Time.deltaTime * 7;
			if (heatBar != null) {
				heatBar.updateValues (currentEnergy, maxEnergy);
			}

			if (currentEnergy <= 0) {
				gotKilled ();
			}
		}
	}

	internal float getFixTimeLeft() {
		return timeLeftToFix;
	}

	void OnDisable() {
		if (healthBar != null) {
			healthBar.gameObject.SetActive (false);
		}
	}
	void OnEnable() {
		if (healthBar != null) {
			healthBar.gameObject.SetActive (true);
		}
	}

	internal void initNewTurretModel () {
		currentEnergy = maxEnergy;
		shield.SetActive (false);
		gunAnimator.SetBool ("hardDisableFade", true);

	}
	/// <summary>
	/// Scales the primary weapon's damage and speed and the maximum energy, then refills. For
	/// example, 100 max energy becomes 60. Repeated calls compound the multipliers, as they do in
	/// setShielded and setMarkII.
	/// </summary>
	internal void setRusted() {
		isRusted = true;
		weapon.GetComponent<BaseWeapon>().damage *= 0.8f;
		weapon.GetComponent<BaseWeapon>().slowTurretSpeed *= 0.8f;
		maxEnergy *= 0.6f;
		currentEnergy = maxEnergy;
	}
	internal void setShielded() {
		useShield=true;
		shield.SetActive (true);
		shieldAnimator.SetBool ("hardDisableFade", true);
		maxEnergy *= 2.25f;
		currentEnergy = maxEnergy;
	}

	/// <summary>
	/// Swaps in the Mark II bullet. Start tints the mesh blue if this was called before it.
	/// </summary>
	internal void setMarkII () {
		useMarkII = true;
		weapon.GetComponent<BaseWeapon> ().bullet = markIIBullet;
		weapon.GetComponent<BaseWeapon> ().damage *= 1.25f;
		weapon.GetComponent<BaseWeapon> ().slowTurretSpeed *= 1.45f;
	}

	/// <summary>
	/// Copies the source name onto the clone so removeModule can match it by name later. The clone
	/// is parented to the primary weapon, and setUpTurrets then recomputes averages and positions.
	/// </summary>
	internal GameObject addWeaponModule(GameObject moduleToAdd) {
		GameObject tempModule = null;
		tempModule = GameObject.Instantiate (moduleToAdd);
		tempModule.name = moduleToAdd.name;
		GoWeapons.Add (tempModule);
		tempModule.transform.position = guns1[0].transform.position;
		tempModule.transform.rotation = bwWeapon.transform.rotation;
		tempModule.transform.parent = bwWeapon.transform;
		tempModule.transform.localScale = new Vector3 (1f, 1f, 1f);
		setUpTurrets ();
		return tempModule;
	}

	GameObject tempModule;
	bool usingTempModule = false;

	/// <summary>
	/// Allows only one temporary module at a time, and only while fewer than two modules are
	/// attached.
	/// </summary>
	internal bool placeTempModule(GameObject moduleToAdd) {
		if (usingTempModule) {
			return false;
		}
		if (GoWeapons.Count >= 2) {
			return false;
		}
		usingTempModule = true;
		tempModule = addWeaponModule (moduleToAdd);
		return true;
	}
		
	/// <summary>
	/// Destroys tempModule even when no temporary module is flagged, so tempModule must be set when
	/// this is called.
	/// </summary>
	internal void removeTempModule() {
		if (usingTempModule) {
			GoWeapons.Remove (tempModule);
		}
		GameObject.Destroy (tempModule.gameObject);
		setUpTurrets ();
		usingTempModule = false; 
	}



	internal string getModuleName(int index) {
		return GoWeapons [index].name;
	}

	internal GameObject getModuleObj(int index) { 
		return GoWeapons [index];
	}

	/// <summary>
	/// Removes only the first module whose name matches the reference object's name.
	/// </summary>
	internal void removeModule (GameObject refObj) {
		for (int i = 0; i < GoWeapons.Count; i++) {
			string moduleName = GoWeapons [i].name;
			if (refObj.name == moduleName) {
				GameObject.Destroy (GoWeapons [i]);
				GoWeapons.RemoveAt (i);
				setUpTurrets ();
				return;
			}
		}
	}
		
	/// <summary>
	/// Keeps the temporary module attached as a regular module and stops tracking it as temporary,
	/// so removeTempModule no longer targets it.
	/// </summary>
	internal void setTempAddonAsFixed () {
		usingTempModule = false;
		tempModule = null;
	}

	internal void instantCoolDown() {
		currentEnergy = maxEnergy;
		ressurrectTurret ();
	}
}
