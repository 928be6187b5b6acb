/*
 * Adds character behaviour on top of BaseDuty: a walk, idle or numb state, the side-dependent
 * choice of its own layer and of the bullet layer that hurts it, and a freshly spawned health bar.
 * It also makes a default aim point when none is set. Trigger contacts with hostile bullets go
 * through getDamage and then the bullet's hasHit, and pickups go to collectPickup. Perk events are
 * forwarded to an optional PerksSystem and are ignored when it is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseChar : BaseDuty {

	public int mainState;
	/// <summary>
	/// Left unassigned, so idle is 0, distinct from walking 1 and numb 2.
	/// </summary>
	public static int MAIN_IDDLE;
	public static int MAIN_WALKING = 1;
	public static int MAIN_NUMB = 2;

	[HideInInspector]
	public int layerBulletsThatHurts;
	private int enemyLayer;

	public GameObject terrain;
	internal PerksSystem perksSystem;

	internal BoxCollider boxCollider;

	internal BaseShooter baseShooter;
	public bool isNeutral;
	public bool collectsPickups = true;

	public void setStateWalk () {
		mainState = MAIN_WALKING;
	}
	
	public void setStateStop () {
		mainState = MAIN_IDDLE;
	}
	
	public void setStateNumb () {
		mainState = MAIN_NUMB;
	}
	
	/// <summary>
	/// Numb counts as idle too, since only the walking state returns false.
	/// </summary>
	public bool isIddle () {
		return mainState != MAIN_WALKING;
	}

	public bool isNumb () {
		return mainState == MAIN_NUMB;
	}
	
	/// <summary>
	/// An inspector health bar is swapped for a new prefab instance that keeps its name and uses
	/// its world position as the offset; without one, the bar sits 4.55 units above the character.
	/// </summary>
	public override void Awake () {
		base.Awake();
		perksSystem = this.GetComponent<PerksSystem>();
		boxCollider = this.GetComponent<BoxCollider>();
		baseShooter = this.GetComponent<BaseShooter>();

		Vector3 healthBarPosOffset;
		if(healthBar == null)
        {
			GameObject h =  Instantiate(Resources.Load("HUD/player signs/NwHealthBar")) as GameObject;
			healthBar = h.GetComponent<HealthBarSprite>();
			healthBarPosOffset = this.transform.position + new Vector3(0 , 4.55f , 0);
			healthBar.isEnemy = isEnemy;
		}else{

			 string hname = healthBar.name;

			healthBarPosOffset = healthBar.transform.position;
			Vector3 pos = healthBar.transform.position;

			Destroy(healthBar.gameObject);

			GameObject h =  Instantiate(Resources.Load("HUD/player signs/NwHealthBar")) as GameObject;
			healthBar = h.GetComponent<HealthBarSprite>();
			healthBar.isEnemy = isEnemy;
			h.name = hname;

		}
		healthBar.getFixedOffset(this.transform.position, healthBarPosOffset);
		
		
		// Default aim height is size.y*0.125 + center.y in local space; for example, a collider 4
		// high centred at 2 gives 2.5. Without a box collider it sits at the pivot.
		if(targetPoints == null || targetPoints.Count == 0){
			GameObject tp = new GameObject("hit point");
			tp.transform.parent = this.transform;
			
			Vector3 hpPos;
			hpPos = new Vector3();
			
			float height = 0;
			if(boxCollider != null){
				height = (boxCollider.size.y*0.125f) + boxCollider.center.y;
			}
			hpPos.y += height;
			
			tp.transform.localPosition = hpPos;
			targetPoints = new List<GameObject>();
			targetPoints.Add(tp);
		}

	}
	
	public override void Start () {
		base.Start();
		initSoldier();
	}
	

    /// <summary>
    /// Layers come from isEnemy when Start runs; a character on the enemy side is hurt by player
    /// bullets and targets the player squad, and the reverse holds for player characters.
    /// </summary>
    internal void initSoldier()
    {
        isAlive = true;
        currentEnergy = maxEnergy;
        if (isEnemy)
        {
            this.gameObject.layer = LayerData.layerSquadEnemy;
            layerBulletsThatHurts = LayerData.layerBulletsPlayer;
            enemyLayer = LayerData.layerSquadPlayer;
        }else{
            this.gameObject.layer = LayerData.layerSquadPlayer;
            layerBulletsThatHurts = LayerData.layerBulletsEnemy;
            enemyLayer = LayerData.layerSquadEnemy;
        }
    }
	
	/// <summary>
	/// Neutral characters take damage from a Damageable on any layer. hasHit comes after getDamage
	/// so the bullet deactivates itself only once its damage has landed. Only non-enemy characters
	/// collect pickups.
	/// </summary>
	public virtual void OnTriggerEnter (Collider other) {
		if(!isAlive){
			return;
		}
		
		if(other.gameObject.layer == layerBulletsThatHurts || isNeutral){ 
			Damageable bullet = other.gameObject.GetComponent<Damageable>();
			if(bullet == null){
				return;
			}
			
			if(bullet.isActive)
            {
				getDamage(bullet);
				bullet.hasHit();
			}
		} else if (other.gameObject.layer == LayerData.layerPickup && !isEnemy && collectsPickups)  {
			collectPickup(other.gameObject);
		}
	}
	
	public virtual void collectPickup(GameObject pickup)
    {
	}

	internal void perkCriticalScored () {
		if(perksSystem == null){
			return;
		}
		perksSystem.didCriticatHit();
	}
	
	internal void perkRegisterKill()
    {
		if(perksSystem == null){
			return;
		}
		perksSystem.killedEnemy();
	}

    public void perkRegisterTurretKill()
    {
        if (perksSystem == null)
        {
            return;
        }
        perksSystem.killedEnemyWithTurret();
    }

    public void perkRegisterRescue()
    {
        if (perksSystem == null)
        {
            return;
        }
        perksSystem.healedAlly();
    }

    internal void perkEquipWeapon(BaseWeapon newWeapon)
    {
		if(perksSystem == null){
			return;
		}
		perksSystem.equipWeapon(newWeapon);
	}

    internal bool flaggedAsTarget;
	public void flagAsTarget () {
		flaggedAsTarget = true;
	}

	public float precisionOffset;
	internal float currentPrecisionOffset;

	public bool fireAtWill () {
		return baseShooter.fireAtWill();
	}


	public override void damageConsequence (Damageable bullet, float damageTaken) {
		base.damageConsequence(bullet , damageTaken);

		// Tanks and fire hits show no blood.
		if(bullet != null && !isTank && !bullet.isFire)
        {
			EffectsManager.showBlood(bullet.transform.position , bullet.transform.rotation , RU.Range(0,1f) > 0.5f);
		}

		if(perksSystem != null){
			if(bullet != null ){
				if(bullet.grenadeEffect != null){
					perksSystem.getNewPerk(bullet.grenadeEffect);
				}
			}
		}
	}

	internal void getPoison(PoisonEffect poisonEffect)
    {
		if(perksSystem != null) perksSystem.getPoison(poisonEffect);
	}

    internal override void getFreeze(FreezeEffect freezeEffect)
    {
		if(perksSystem != null) perksSystem.getFreeze(freezeEffect);
	}

	/// <summary>
	/// Sets the offset to the base plus amount rather than adding to the current offset, so
	/// repeated calls do not stack.
	/// </summary>
	public void increasePrecisionOffset(float amount)
    {
		currentPrecisionOffset = precisionOffset + amount;
	}

	public void resetPrecisionOffset()
    {
		currentPrecisionOffset = precisionOffset;
	}
}
