/*
 * Holds energy and armour for anything that can be hit and keeps its health bar on the HUD.
 * getDamage picks normal or anti-armour damage, rolls a critical, and takes the hit from armour
 * first, otherwise from energy clamped at lifeLimit. It calls gotKilled at zero and
 * damageConsequence while the target is still alive. gotKilled credits the last bullet, counts
 * enemy casualties and notifies any mission. Each LateUpdate positions the bar through a lazily
 * added ScreenOp, refreshes its values and then records oldPos.
 */
using UnityEngine;
using System.Collections.Generic;


public class BaseDuty : MonoBehaviour {

	public string dutyName = "noname";
	public BaseBar healthBar;
	private Vector3 healthBarPosOffset;

	public float maxEnergy = 5;
	public float currentEnergy = 5;
	private int hbc;

	public bool isPriorityTarget = true;

	public bool isAlive;
	public bool isEnemy;

	public Sprite[] cameo;
	
	public bool isTank;
	public float maxArmor;
	public float currentArmor;
	
	public List<GameObject> targetPoints;
	public List<Vector3> oldTargetPoints;

	private List<SpecialWeapon> addedEquipments = new List<SpecialWeapon>();

	private ScreenOp screenOp;

	//internal variables dodge flags and offscreen
	internal bool dodgeByWalk;
	/// <summary>
	/// Written at the end of LateUpdate, so during the next Update it holds the previous frame's
	/// position.
	/// </summary>
	internal Vector3 oldPos;
	private bool gotCamera;

	public GameObject weaponGripHolder;
	public bool offscreenTarget;
	public float killValue = 1;
    public TilemapData tilemapData;
    private bool missionFlag;
    private MissionList mission;

	internal bool usesHealthbar = true;
    internal float lifeLimit;
    public bool dontDie;
    internal Damageable lastBullet;
    private MissionObjective mo;
    private bool isMission;

    public virtual void Awake ()
    {
		getScreenOp();
    }

    public virtual void Start () {
		
		if(healthBar != null){
			if(healthBar.GetComponent<RectTransform>() != null){
				addHealthbarToHudLayer();
			}
		}
	}

	/// <summary>
	/// A ScreenOp flagged offscreenTarget counts as on screen regardless of its real position.
	/// </summary>
	public bool isOnGameScreen () {
		if(getScreenOp().offscreenTarget){
			return true;
		}

		return checkIfOnScreen();
	}

    internal void forceCheckOnScreen()
    {
        checkIfOnScreen();
    }

    internal bool onScreen()
    {
        return getScreenOp().onScreen;
    }

    internal bool checkIfOnScreen()
    {
        return getScreenOp().onScreen;
    }

    /// <summary>
    /// Adds the component on demand, so callers never get null back.
    /// </summary>
    internal ScreenOp getScreenOp()
    {
        if(screenOp == null){
			screenOp = this.GetComponent<ScreenOp>();
			if(screenOp == null){
				screenOp = this.gameObject.AddComponent<ScreenOp>();
			}
		}

		return screenOp;
	}

    /// <summary>
    /// Enemies at full energy with no armour keep their bar hidden; the return value still reports
    /// on-screen status even when the bar is hidden.
    /// </summary>
    internal bool updateScreenHudPos()
    {
        bool os = getScreenOp().updateScreenHudPos();

        bool show = true;
		if(this.isEnemy){
			if(this.currentEnergy == this.maxEnergy && this.currentArmor <= 0){
				show = false;
			}
		}

		if(os && show){
			if(healthBar != null){
                if (healthBar.showOnLock)
                {
                    healthBar.gameObject.SetActive(true);
                }
				healthBar.updateScreenPos(screenOp.screenPos);
			}
		}else{
            if (healthBar != null)
            {
                healthBar.gameObject.SetActive(false);
            }
		}

		return os;
	}

	public virtual void Update () {

	}

	internal void addHealthbarToHudLayer () {
		healthBar.addToLayer(GameHud.addToHlLayer(healthBar.transform));
    }

	private void removeHealthBar () {
		if(healthBar != null){
			Destroy(healthBar.gameObject);
		}
	}
	
	internal void addEquiptmentToList (SpecialWeapon specialWeapon) {
		addedEquipments.Add(specialWeapon);
	}


	internal void resetEquipment () {

		for (int p = addedEquipments.Count-1; p >= 0; p--) {
			var equipment = addedEquipments[p];
			if(equipment != null){
				equipment.removeEquipment();
			}
		}

		addedEquipments.Clear();
	}

	void OnDestroy () {
		removeHealthBar();
	}
	
	/// <summary>
	/// oldPos is recorded last, after the HUD work that runs in the same frame.
	/// </summary>
	void LateUpdate () {
		updateScreenHudPos();
		updateHealthbar();
		LaterUpdate();
    }

    private void updateHealthbar()
    {
		// healthBar is dereferenced without a check whenever usesHealthbar is true.
		if(usesHealthbar){
			healthBar.updateValues(currentEnergy , maxEnergy);
			healthBar.updateUpperValues(currentArmor, maxArmor);
		}
	}



	public virtual void LaterUpdate () {
		oldPos = this.transform.position;
	}

	/// <summary>
	/// Only raises armour, setting both current and max: at 3, receiving 5 gives 5/5, while
	/// receiving 2 changes nothing.
	/// </summary>
	internal void getArmor (float armorPoints) {
		if(currentArmor < armorPoints){
			currentArmor = armorPoints;
			maxArmor = armorPoints;
		}
	}
    public void damageHardCoded(float damage)
    {
        damageHardCoded(damage , true);
    }

    /// <summary>
    /// Armour takes the whole hit with no carry-over: armour 2 and damage 5 leave armour at -3 with
    /// energy untouched. Energy never drops below lifeLimit, and dontDie keeps the object alive at
    /// zero.
    /// </summary>
    public void damageHardCoded(float damage, bool callConsequence)
    {
        if (!isAlive)
        {
            return;
        }

        if (currentArmor > 0)
        {
            currentArmor -= damage;
        }
        else
        {
            currentEnergy -= damage;
            if(currentEnergy < lifeLimit){
				currentEnergy = lifeLimit;
			}			
            
			if(currentEnergy <= 0)
            {
                if (!dontDie)
                {
                    gotKilled();
                }
            }
		}

		if(isAlive && callConsequence){
			damageConsequence(null , damage);
		}
    }

    public virtual void getExplosionPush(Damageable bullet)
    {
    }

    public virtual void getDamage(Damageable bullet)
    {
        getDamage(bullet , false);
    }

    public virtual void getDamage(Damageable bullet, bool forceCritical)
    {
		float damageEnergy;
		// Tanks always take anti-armour damage, even with no armour left.
		if(isTank || currentArmor > 0){
				damageEnergy = bullet.damageAT;
		}else{
			damageEnergy = bullet.damage;
		 }
		 
		lastBullet = bullet;

		// forceCritical skips the roll. The critical multiplier, effect and perk credit apply
		// before the alive check, so a hit on an already dead target can still count as a
		// critical.
		bool critical = true;

        if (!forceCritical)
        {
            critical = Random.Range(0, 1f) < bullet.criticalChance;
        }

        if (critical)
        {
			damageEnergy *= bullet.criticalRatio;
			MainGame.criticalHappenedAt(lastBullet.transform.position);
			if(bullet.owner != null){ bullet.owner.perkCriticalScored(); }
		}
		
		if(!isAlive){
			return;
		}

		if(currentArmor > 0){
			currentArmor-=damageEnergy;
		}else{
			currentEnergy-=damageEnergy;
			if(currentEnergy < lifeLimit){
				currentEnergy = lifeLimit;
			}			
			if(currentEnergy <= 0){
				if(!dontDie)
				{
					gotKilled();
				}
			}
		}
	
		if(isAlive){
			damageConsequence(bullet , damageEnergy);
		}
	}

    internal void signAsMission(MissionList missionList)
    {
        mission = missionList;
        missionFlag = true;
    }

    public virtual void damageConsequence (Damageable bullet, float damageTaken) {
		charWasDamaged();
	}

	public virtual void charWasDamaged () {
	}

	void OnDisable () {
		if(this.usesHealthbar){
			healthBar.hideHealthBar();
		}
	}

	void OnEnable () {
		if(usesHealthbar){
			healthBar.showHealthbar();
		}
	}

	public void setDestructionTarget (MissionObjective missionObjective) {
		isMission = true;
		mo = missionObjective;
	}

    /// <summary>
    /// isAlive is cleared first, so any damage arriving later returns early.
    /// </summary>
    public virtual void gotKilled()
    {
        isAlive = false;

        if (this.usesHealthbar)
        {
            healthBar.hideHealthBar();
        }

        if (this.lastBullet != null)
        {
            lastBullet.registerLastKill(this.killValue);
        }

        if (this.isEnemy)
        {
            GameData.registerEnemyCasualty();
        }

        if (missionFlag)
        {
            mission.updateMissionStatus();
        }

		if(isMission)
        {
			mo.flagAsComplete();
		}
	}

    internal virtual void getFreeze(FreezeEffect freezeEffect)
    {
    }

}
