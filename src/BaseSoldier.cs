/*
 * Soldier behaviour on top of BaseChar that hides four visual setups behind one set of calls.
 * Awake picks the Animator, and the SpriteRenderer for UnitySprite, by spriteType, and the
 * animation, facing and damage-blink methods branch on the same field, with the zlQuads branches
 * doing nothing. Death runs through gotKilled: it stops the TilemapBoid, may roll an item drop,
 * may turn an enemy into a physics body pushed away from the last bullet, then sets deadCount and
 * calls the overridable death animation before the base class. Pushes and speed changes go to the
 * boid when there is one, and targeting goes to baseShooter, falling back to the overridable path
 * search.
 */
using System;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;


public class BaseSoldier : BaseChar
{
	public float turretHandlePerk = 1f;
	
	public float medicRatio = 1f;
	
	/// <summary>
	/// Seconds a body stays around after death, set from MainCon.enemyDeadTime on death or directly
	/// by setDeadCount.
	/// </summary>
	internal float deadCount;
	
	/// <summary>
	/// Taken from this GameObject in Awake and may be null, so most movement calls check it first.
	/// </summary>
	internal TilemapBoid boid;
	
	internal int soldierIndex;
	
	private int SOLDIER_SEARCH_DESTROY = 1;

	public bool underControl = true;

	public Waypoint currentWaypoint;

	public GameObject mainMesh;
	
	public SpriteType spriteType;
	
	public GameObject spriteGameObject;

	[HideInInspector]
	public Color32[] collideColor;

	[HideInInspector]
	public Color32[] normalColor;

	/// <summary>
	/// Copied from the weapon's range each time gotWeapon runs.
	/// </summary>
	internal float currentRange;

	private int soldierState;

	private int SOLDIER_STANDARD;

	internal int currentPathNode;

	/// <summary>
	/// Ladder endpoints in the parent's local space, read by changeSpriteDirectionOnLadder.
	/// </summary>
	private Vector3 ladd1;

	private Vector3 ladd2;

	private float ladderPenalty = 2.75f;

	private Vector3 tempV;

	private bool startFired;

	internal List<Tiledata> path;

	internal Tiledata latestTile;

	private Tiledata next;

	private Tiledata tiledata;

	private Vector3 ladderFloorTile;

	/// <summary>
	/// Accumulated by receiveEdc and never above edcMax.
	/// </summary>
	public float edc;

	public float edcMax = 15f;

	public AudioClip dieSound;

	public AudioClip chargeSound;

	public bool fakeRagDoll;

	[HideInInspector]
	public Animator animator;

	public Animator meshAnimator;

	public bool dropsItem;

	private Mesh mesh;

	private bool startedMeth;

	internal SpriteRenderer spriteRenderer;

	private bool blinkSprite = true;

	public bool dropParachuteItemOnly;

	internal bool dirtyUnparented;

	public bool dirtyCriticalBonus;

	public float killEdcBonus = 1f;

	internal TroopTransport troopTransport;

	public float dropChance = 0.075f;

	private float blinkTimer;

	private bool isBlinking;

	public float edcBonusTimeRatio = 0.1f;

	internal Camera cam;

	internal Vector3 charSetDirection;

	/// <summary>
	/// Name of the last trigger sent by playAni, used to skip repeats when once is true.
	/// </summary>
	internal string lastTrigger = string.Empty;

	/// <summary>
	/// True while the x scale has been negated, so flipSprite negates it only when the wanted state
	/// changes.
	/// </summary>
	public bool spriteFlipped;

	internal BaseChar currentHuntTarget;

	internal bool dontUpdateYFlag;
	
	public enum SpriteType
	{
		zlQuads,
		UnitySprite,
		Mesh,
		HumanMesh
	}

	
	
	public void setDeadCount(float dc)
	{
		this.deadCount = dc;
	}

	public void setFrozen()
	{
		animator.SetBool("isFrozen", true);
	}

	public void setUnrozen()
	{
		animator.SetBool("isFrozen", false);
	}

	public void setPoisoned()
	{
		animator.SetBool("isPoisoned", true);
	}

	public void setUnpoisoned()
	{
		if (animator != null)
		{
			animator.SetBool("isPoisoned", false);
		}
	}

	public void setShootAnimation(AniStrip nsa)
	{
	}

	public virtual void setTutorialDancer()
	{
	}

	/// <summary>
	/// For Mesh an assigned meshAnimator wins over the Animator on mainMesh; UnitySprite reads both
	/// components from spriteGameObject. The boid is fetched after base.Awake.
	/// </summary>
	public override void Awake()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else if (this.spriteType == BaseSoldier.SpriteType.UnitySprite)
		{
			this.animator = this.spriteGameObject.GetComponent<Animator>();
			this.spriteRenderer = this.spriteGameObject.GetComponent<SpriteRenderer>();
		}
		else if (this.spriteType == BaseSoldier.SpriteType.HumanMesh)
		{
			if (this.mainMesh == null)
			{
				Debug.Log("im outa mesh: " + base.name);
			}
			this.animator = this.mainMesh.GetComponent<Animator>();
			this.animator.SetBool("setToIddle", false);
		}
		else if (this.spriteType == BaseSoldier.SpriteType.Mesh)
		{
			if (this.meshAnimator != null)
			{
				this.animator = this.meshAnimator;
			}
			else
			{
				this.animator = this.mainMesh.GetComponent<Animator>();
			}
		}
		base.Awake();
		this.boid = base.GetComponent<TilemapBoid>();
	}

	/// <summary>
	/// The two flags make repeated calls run base.Start only once; the main camera is cached here
	/// for updateAnimatorDirection.
	/// </summary>
	public override void Start()
	{
		if (this.startedMeth)
		{
			return;
		}
		this.startedMeth = true;
		if (this.startFired)
		{
			return;
		}
		base.Start();
		this.startFired = true;
		if (this.boid != null)
		{
		}
		this.cam = Camera.main;
		
	}

	/// <summary>
	/// Sets the pump-reload flag only for UnitySprite, then applies perks, registers ownership and
	/// takes over the weapon's range.
	/// </summary>
	public void gotWeapon(BaseWeapon newWeapon)
	{
		if (this.spriteType == SpriteType.UnitySprite && this.animator != null)
		{
			this.animator.SetBool("usingPumpWeapon", newWeapon.useReloadAnimation);
		}
		this.perkEquipWeapon(newWeapon);
		newWeapon.registerOwner(this);
		this.currentRange = newWeapon.range;
	}

	

	public void initSoldierToDrop()
	{
		this.initSoldier();
		
	}

	/// <summary>
	/// Kills without the drop roll, sound or boid stop of gotKilled: energy goes to -2, the body is
	/// detached from any parent and becomes a non-trigger gravity rigidbody, and the death
	/// animation gets no bullet.
	/// </summary>
	public void instaEndBossKill()
	{
		this.currentEnergy = -2f;
		base.gameObject.transform.parent = null;
		base.gameObject.layer = LayerData.layerDeadyBody;
		Rigidbody rigidBody = base.gameObject.GetComponent<Rigidbody>();
		BoxCollider boxCollider = base.GetComponent<BoxCollider>();
		boxCollider.isTrigger = false;
		rigidBody.isKinematic = false;
		rigidBody.useGravity = true;
		this.isAlive = false;
		this.deadCount = MainCon.enemyDeadTime;
		this.callDeathAnimation(null);
	}

	public override void gotKilled()
	{
		this.isAlive = false;
		if (this.boid != null)
		{
			this.boid.working = false;
		}
		if (this.dieSound != null)
		{
			base.GetComponent<AudioSource>().PlayOneShot(this.dieSound, SoundPlayer.instance.volumeVoz * 0.5f);
		}
		if (this.dropsItem)
		{
			// An item drops when dropChance beats the roll, so with the default 0.075 a roll of
			// 0.05 drops an item and 0.2 does not.
			float dropRoll = RU.Range(0f, 1f);
			if (this.dropChance > dropRoll)
			{                
				if (this.dropParachuteItemOnly)
				{
					MainGame.dropItem(base.transform.position, this.tilemapData);
				}
				else
				{
					MainGame.dropItemAt(base.transform.position);
				}
			}
		}
		if (this.isEnemy && this.fakeRagDoll)
		{
			// The fake ragdoll is moved up to the tilemap's parent, or to the scene root, so it no
			// longer moves with the tilemap object.
			if (this.tilemapData != null)
			{
				base.gameObject.transform.parent = this.tilemapData.transform.parent;
			}
			else
			{
				base.gameObject.transform.parent = null;
			}
			base.gameObject.layer = LayerData.layerDeadyBody;
			Rigidbody rigidBody = base.gameObject.GetComponent<Rigidbody>();
			BoxCollider boxCollider = base.GetComponent<BoxCollider>();
			boxCollider.isTrigger = false;
			rigidBody.isKinematic = false;
			rigidBody.useGravity = true;
			if (this.lastBullet != null)
			{
				if (this.lastBullet.isExplosion || this.lastBullet.isExplosive)
				{
					// The offset is divided by distance and by 3, then multiplied back by distance
					// and 600, so the sideways force is 200 times the offset: 2 units away on x
					// gives 400, with a fixed 1300 upward.
					float distance = Vector3.Distance(base.transform.position, this.lastBullet.transform.position);
					Vector3 pushDirection = (base.transform.position - this.lastBullet.transform.position) / distance / 3f;
					rigidBody.AddForce(pushDirection.x * distance * 600f, 1300f, pushDirection.z * distance * 600f);
					if (this.spriteType == BaseSoldier.SpriteType.UnitySprite || this.spriteType == BaseSoldier.SpriteType.HumanMesh)
					{
						this.updateSpriteDirection(pushDirection);
					}
				}
				else if (this.spriteType == BaseSoldier.SpriteType.UnitySprite || this.spriteType == BaseSoldier.SpriteType.HumanMesh)
				{
					// Non-explosive hits face the body back toward the shot and push it along the
					// bullet's forward by damage times 500: damage 2 straight along x gives 1000
					// sideways and 1550 up. This push runs only for UnitySprite and HumanMesh.
					this.updateSpriteDirection(-this.lastBullet.transform.forward);
					rigidBody.AddForce(this.lastBullet.transform.forward.x * this.lastBullet.damage * 500f, 1550f, this.lastBullet.transform.forward.z * this.lastBullet.damage * 500f);
				}
			}
		}
		
		
		
		// deadCount and the death animation are set before base.gotKilled runs.
		this.deadCount = MainCon.enemyDeadTime;
		this.callDeathAnimation(this.lastBullet);
		base.gotKilled();
	}

	public virtual void getKillCount(float killValue)
	{
		this.perkRegisterKill();
	}

	/// <summary>
	/// Example: edc 14 plus 3 is clamped to the default edcMax of 15.
	/// </summary>
	public void receiveEdc(float recv)
	{
		this.edc += recv;
		if (this.edc > this.edcMax)
		{
			this.edc = this.edcMax;
		}
	}

	public virtual void callDeathAnimation(Damageable lastBullet)
	{
	}

	public virtual void weaponWasChanged()
	{
	}

	

	public void setLifeLimit(float lfl)
	{
		this.lifeLimit = lfl;
	}

	/// <summary>
	/// Clears lastBullet so a death here gets no bullet push or bullet death animation. Energy is
	/// clamped to lifeLimit: with lifeLimit 1, energy 5 and damage 10 it stays at 1 and the soldier
	/// lives. Death also needs dontDie to be false.
	/// </summary>
	public void getDamage(float damageTaken)
	{
		this.lastBullet = null;
		this.currentEnergy -= damageTaken;
		if (this.currentEnergy < this.lifeLimit)
		{
			this.currentEnergy = this.lifeLimit;
		}
		if (this.currentEnergy <= 0f && !this.dontDie)
		{
			this.gotKilled();
		}
	}

	/// <summary>
	/// Also tells a carrying TroopTransport about the hit; every sprite type except zlQuads fires
	/// the blinkDamage trigger.
	/// </summary>
	public override void charWasDamaged()
	{
		base.charWasDamaged();
		if (this.troopTransport != null)
		{
			this.troopTransport.troopWasHit();
		}
		if (this.spriteType == SpriteType.zlQuads)
		{
			if (this.blinkSprite)
			{
			}
		}
		else if (this.spriteType == BaseSoldier.SpriteType.Mesh || this.spriteType == BaseSoldier.SpriteType.HumanMesh)
		{
			this.animator.SetTrigger("blinkDamage");
		}
		else if (this.spriteType == BaseSoldier.SpriteType.UnitySprite)
		{
			this.animator.SetTrigger("blinkDamage");
		}
	}

	/// <summary>
	/// The push is 0.04 times damage along the unit direction away from the bullet, so damage 10
	/// gives 0.4.
	/// </summary>
	public override void getExplosionPush(Damageable bullet)
	{
		if (bullet == null)
		{
			return;
		}
		if (this.boid == null)
		{
			return;
		}
		Vector3 pushDirection = base.transform.position - bullet.transform.position;
		this.boid.getPush(pushDirection.normalized * 0.1f * (bullet.damage * 0.4f));
	}

	/// <summary>
	/// Explosions push away from the blast by 0.1 times damage and return early; other bullets
	/// except fire push 0.2 along the bullet's forward.
	/// </summary>
	public override void damageConsequence(Damageable bullet, float damageTaken)
	{
		base.damageConsequence(bullet, damageTaken);
		if (this.boid != null)
		{
			if (bullet != null)
			{
				if (bullet.isExplosion || bullet.isExplosive)
				{
					Vector3 pushDirection = base.transform.position - bullet.transform.position;
					this.boid.getPush(pushDirection.normalized * 0.1f * bullet.damage);
					return;
				}
			}
			if (bullet != null && !bullet.isFire)
			{
				this.boid.getPush(bullet.transform.forward * 0.2f);
			}
		}
	}

	private void setBlinking()
	{
		this.blinkTimer = MainCon.defaultBlinkTime;
	}

	/// <summary>
	/// Both bonuses scale with frame time, so they add per second rather than per frame: 0.05 per
	/// second, or edcBonusTimeRatio per second.
	/// </summary>
	public void getEdcBonus()
	{
		this.receiveEdc(Time.deltaTime * 0.05f);
	}

	public void getTimedEdcBonus()
	{
		this.receiveEdc(Time.deltaTime * this.edcBonusTimeRatio);
	}

	/// <summary>
	/// Duty.get8Dir compares the direction with the camera's forward and its index goes to the
	/// animator's direction float; needs cam from Start.
	/// </summary>
	public void updateAnimatorDirection(Animator an, Vector3 dir, GameObject go)
	{
		int dirIndex = Duty.get8Dir(this.cam.transform.forward, dir);
		an.SetFloat("direction", (float)dirIndex);
	}

	/// <summary>
	/// The direction is stored in charSetDirection. HumanMesh turns mainMesh only about its
	/// vertical axis by looking at a point at its own height, and draws two debug lines.
	/// </summary>
	public void updateSpriteDirection(Vector3 dir)
	{
		this.charSetDirection = dir;
		if (this.spriteType == BaseSoldier.SpriteType.UnitySprite)
		{
			this.updateAnimatorDirection(this.animator, dir, this.spriteGameObject);
		}
		else if (this.spriteType == BaseSoldier.SpriteType.HumanMesh)
		{
			Vector3 position = this.mainMesh.transform.position + dir;
			position.y = this.mainMesh.transform.position.y;
			RU.drawLine(this.mainMesh.transform.position - Vector3.up * 4f, Color.red);
			RU.drawLine(this.mainMesh.transform.position + dir - Vector3.up * 4f, Color.green);
			this.mainMesh.transform.LookAt(position);
		}
	}

	public Transform getMeshTransform()
	{
		return this.mainMesh.transform;
	}

	internal void flipSprite(bool flip, GameObject go)
	{
		if (flip)
		{
			if (!this.spriteFlipped)
			{
				Vector3 localScale = go.transform.localScale;
				localScale.x *= -1f;
				go.transform.localScale = localScale;
				this.spriteFlipped = true;
			}
		}
		else if (this.spriteFlipped)
		{
			Vector3 localScale = go.transform.localScale;
			localScale.x *= -1f;
			go.transform.localScale = localScale;
			this.spriteFlipped = false;
		}
	}

	public override void Update()
	{
		base.Update();
	}

	private void checkSearchDestroyNodePass()
	{
		
	}
	
	
	

	public void uncheckTarget()
	{
		
	}

	public TargetReport getAttackOrder(BaseChar newPossibleTarget)
	{
		return this.getAttackOrder(newPossibleTarget, true);
	}

	/// <summary>
	/// When the raycast check passes and atOnce is set the shooter locks on at once; when it fails
	/// a path toward the target is requested. The shooter's targetReport is returned either way.
	/// </summary>
	public virtual TargetReport getAttackOrder(BaseChar newPossibleTarget, bool atOnce)
	{
		bool validTarget = this.baseShooter.checkTargetByRaycast(newPossibleTarget);
		if (validTarget && atOnce)
		{
			this.baseShooter.acquireTarget(newPossibleTarget, true);
		}
		Debug.Log("---" + validTarget);
		if (!validTarget)
		{
			Debug.Log("é");
			this.getTargetPath(newPossibleTarget);
		}
		return this.baseShooter.targetReport;
	}

	

	internal virtual void goToHunt(BaseChar newPossibleTarget, List<Tiledata> path)
	{
	}
	
	

	internal virtual void getTargetPath(BaseChar newPossibleTarget)
	{
	}

	public virtual void initDropState(Vector3 start, Transform transform)
	{
		base.transform.position = start;
	}
	
	internal void jumpToBase()
	{
		
	}

	/// <summary>
	/// The direction always points from the lower endpoint to the higher one; with ladd1.y 3 and
	/// ladd2.y 0 it is ladd1 minus ladd2. It is turned from parent space to world space before use,
	/// so a parent is required.
	/// </summary>
	private void changeSpriteDirectionOnLadder()
	{
		Vector3 ladderDir;
		if (this.ladd1.y > this.ladd2.y)
		{
			ladderDir = new Vector3(this.ladd1.x - this.ladd2.x, this.ladd1.y - this.ladd2.y, this.ladd1.z - this.ladd2.z);
		}
		else
		{
			ladderDir = this.ladd2 - this.ladd1;
		}
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else if (this.spriteType == SpriteType.UnitySprite || this.spriteType == BaseSoldier.SpriteType.HumanMesh)
		{
			this.updateSpriteDirection(base.transform.parent.TransformDirection(ladderDir));
		}
	}

	public virtual void playAni(string str)
	{
		this.playAni(str, true);
	}

	/// <summary>
	/// Fetches the Animator and SpriteRenderer from spriteGameObject if none is set, then works
	/// only for UnitySprite and HumanMesh. With once true the same trigger is not sent twice in a
	/// row; lastTrigger is updated either way.
	/// </summary>
	public virtual void playAni(string str, bool once)
	{
		if (this.animator == null)
		{
			this.animator = this.spriteGameObject.GetComponent<Animator>();
			this.spriteRenderer = this.spriteGameObject.GetComponent<SpriteRenderer>();
		}
		if (this.spriteType != BaseSoldier.SpriteType.UnitySprite && this.spriteType != BaseSoldier.SpriteType.HumanMesh)
		{
			return;
		}
		if (once)
		{
			if (this.lastTrigger != str)
			{
				this.animator.SetTrigger(str);
			}
		}
		else
		{
			this.animator.SetTrigger(str);
		}
		this.lastTrigger = str;
	}

	public void setJumpAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else
		{
			this.playAni("setToJump", true);
		}
	}

	/// <summary>
	/// Chooses dash or walk from the boid's dash state, so a boid must exist for non-zlQuads types.
	/// </summary>
	public void setWalkAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else if (this.boid.onDash())
		{
			this.playAni("setToDash", true);
		}
		else
		{
			this.playAni("setToWalk", true);
		}
	}

	public void setRollAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else
		{
			this.playAni("setToDive", true);
		}
	}

	/// <summary>
	/// Shoot and crouch pass once as false, so the trigger is sent again on every call.
	/// </summary>
	public virtual void setShootAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else
		{
			this.playAni("setToShoot", false);
		}
	}

	public void setCrouchAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else
		{
			this.playAni("setToCrouch", false);
		}
	}

	public virtual void setLadderAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else
		{
			this.playAni("setToLadder", true);
		}
	}

	public void setStopAni()
	{
		if (this.spriteType == SpriteType.zlQuads)
		{
		}
		else
		{
			this.playAni("setToIddle", true);
		}
	}

	public virtual void animationEnded()
	{
	}

	/// <summary>
	/// Pushes the current and max energy to the health bar straight away.
	/// </summary>
	internal void forceHealthUpdate()
	{
		this.healthBar.updateValues(this.currentEnergy, this.maxEnergy);
	}

	internal void decreaseSpeed(float freezeRatio)
	{
		if (this.boid != null)
		{
			this.boid.decreaseSpeed(freezeRatio);
		}
	}

	internal void recoverSpeed()
	{
		if (this.boid != null)
		{
			this.boid.recoverSpeed();
		}
	}
	
	/// <summary>
	/// The position is ignored; the dash comes entirely from the boid.
	/// </summary>
	public void DoABarrelRoll(Vector3 pos)
	{
		this.boid.performDash();
	}
	
	/// <summary>
	/// The alarm is handed to the tilemap, which receives the origin, target position and radius;
	/// without a tilemap nothing is sent.
	/// </summary>
	internal void sendAlarm(Vector3 pos, Vector3 targetPos, float radius)
	{
		if (this.tilemapData != null)
		{
			this.tilemapData.getAlarm(pos, targetPos, radius);
		}
		
	}
}
