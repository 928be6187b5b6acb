/*
 * Moves a projectile each frame according to its trajectory mode and spends a life budget counted
 * in the same units as its travel. It destroys itself, with an optional explosion or effect, when
 * that budget runs out, when it strikes terrain, or when a target calls hasHit. Start derives
 * flags from the inspector fields. The firer then calls one of the initBullet overloads to set the
 * layer, damage and target and to mark the bullet active. Update also picks the sprite frame from
 * the remaining life, and raises or lowers critical chance with the distance travelled.
 */
using UnityEngine;

public class BaseBullet : Damageable {

	public enum CriticalType{none , shortRange , longRange};
	public CriticalType criticalType = CriticalType.none;

	public float distanceToCritical = 6;
	public float distanceCriticalBonus = 0.65f;

	public enum Trajectory{straight , arc , homing , stationary};
	private float traveledDistance;

	public float bulletSpeed = 1000;
	public float bulletLife = 2;
	private float bullLife;
	public float trailInterval = 0.2f;

	/// <summary>
	/// hasHit subtracts the frame's deltaTime from this value, so with this tiny default the first
	/// hit in any normal frame ends the bullet; a larger value lets it stay alive through several
	/// hit calls.
	/// </summary>
	public float hitsLeft = 0.00001f;

	public bool isHoming = false;

	public GameObject explosion;
	public GameObject trail;
	private float currTrailInterval;

	public bool toDestroyOnTerrain = true;

	private BaseDuty bulletTarget;
	private GameObject bulletTargetPoint;
	private float currentDuration ;
	private Vector3 targetPos ;
	private Vector3 startPos ;
	public Trajectory trajectory;

	public ZLSprite43 zlsprite43;
	private bool usingZl43;

	/// <summary>
	/// Counts down in Update, so terrain contacts in the first 0.06 seconds after spawn never
	/// destroy the bullet.
	/// </summary>
	private float breachInterval = 0.06f;
	private float arcDuration = 2f;
	public bool playRicochetSound = true;
	public float homingTurnSpeedRatio = 1;
	
	public void setToBypassWalls(){
		toDestroyOnTerrain = false;
	}
	
	/// <summary>
	/// bullLife keeps the starting budget because bulletLife is consumed in Update and the sprite
	/// frame needs the ratio between the two; fire bullets always pass through walls and isHoming
	/// overrides the inspector trajectory.
	/// </summary>
	public virtual void Start () {
		this.bullLife = bulletLife;

		if(zlsprite43 != null){
			usingZl43 = true;
		}

		currTrailInterval = trailInterval;

		if(explosion != null){
			isExplosive = true;
		}

		if(isFire){
			setToBypassWalls();
		}

		if(isHoming){
			trajectory = Trajectory.homing;
		}
	}
	
	public override void initBullet(int layermask)
    {
		this.gameObject.layer = layermask;
		isActive = true;   
	}

	private void OnTriggerEnter (Collider other) {
		// Past 4 units of travel, cover lets about a quarter of bullets fly over untouched (r
		// above 0.75); the rest damage the sandbags and then fall through to the terrain handling.
		// Nearer than 4 units, cover acts like plain terrain and the sandbags take no damage.
		if(other.gameObject.layer == LayerData.layerTerrain || other.gameObject.layer == LayerData.layerTerrainCover){
			if(other.gameObject.layer == LayerData.layerTerrainCover){
				if(traveledDistance > 4){
					float r = RU.Range(0 , 1f);
					if(r > 0.75f){
						return;
					}


					// Assumes every collider on the cover layer carries a Sandbags component.
					Sandbags sandbags = other.gameObject.GetComponent<Sandbags>();
					sandbags.hasHit(damageAT);
				}
			}

			// Both conditions must hold; bullets set to bypass walls, or still inside the breach
			// window, keep flying through terrain.
			if(toDestroyOnTerrain && breachInterval < 0){
				if(explosion != null){
					GameObject g = Instantiate(explosion , base.transform.position , Quaternion.identity);
					Damageable d = g.GetComponent<Damageable>();
					// The explosion takes the bullet's layer, so it hurts the same side the bullet
					// would, and it inherits the owner for perk and kill credit.
					d.initBullet(this.gameObject.layer , explosionDamage );
					d.owner = this.owner;
				}

				if(playRicochetSound){
					SoundPlayer.playRicochetSound();
				}

				if(hitSparkGround){
					GameObject g = Instantiate(Resources.Load("_effects/Effect_Flesh Hit") , base.transform.position , Quaternion.identity) as GameObject;
					g.transform.rotation = Quaternion.LookRotation(Vector3.up );
					g.transform.localScale = new Vector3(4,4,4);
				}else{
					Instantiate(Resources.Load("bulletSparkOnHit") , base.transform.position , Quaternion.identity);
				}
	
				
				Destroy(this.gameObject);
				return;
			}
		}
	}

    /// <summary>
    /// Called by the struck character after damage is applied. Stationary bullets are never removed
    /// here. Setting isActive false before Destroy stops a second trigger in the same frame from
    /// dealing damage again, because BaseChar checks isActive.
    /// </summary>
    public override void hasHit()
    {
		hitsLeft -= Time.deltaTime;
		if( hitsLeft <= 0 && trajectory != Trajectory.stationary){
			if(isActive){
				if(explosion != null){
					GameObject g = Instantiate(explosion , base.transform.position , Quaternion.identity);
					Damageable d = g.GetComponent<Damageable>();
					d.initBullet(this.gameObject.layer , explosionDamage);
					d.owner = this.owner;
				}else{
					var go = Instantiate(Resources.Load("_effects/Effect_Flesh Hit") , base.transform.position , base.transform.rotation);
				}
			}
			this.isActive = false;
			
			Destroy(this.gameObject);
		}
	}
	
	public virtual void Update () {
		breachInterval -= Time.deltaTime;
		if(usingZl43){
			// The frame runs forward as life drains. Example: bullLife 2, numFrames 4, bulletLife
			// 1.5 gives floor(1.5/0.5)=3 and frame 0; bulletLife 0.4 gives floor(0.8)=0 and frame
			// 3. A homing bullet starts above bullLife, which makes the result negative, so it is
			// clamped to 0.
			int newFrame = Mathf.FloorToInt(this.bulletLife / (this.bullLife / zlsprite43.numFrames));
			newFrame = zlsprite43.numFrames - 1 - newFrame;
			if(newFrame < 0){
				newFrame = 0;
			}
			zlsprite43.currentFrame = newFrame;
		}

		//releasing trail
		if(trail != null){
			currTrailInterval -= Time.deltaTime;
			if(currTrailInterval <= 0){
				currTrailInterval = trailInterval;
				GameObject d = Instantiate(trail , base.transform.position , Quaternion.identity);
			}
		}
		//calc bullet action
		float distanceTraveled = 0.1f;
		if(trajectory == Trajectory.homing)
		{

			distanceTraveled = (1*Time.deltaTime)*bulletSpeed;
			traveledDistance += Time.deltaTime*bulletSpeed;
			transform.Translate(Vector3.forward  * Time.deltaTime*bulletSpeed );
			// bulletTargetPoint is read whenever bulletTarget is set, so the initBullet overloads
			// assign both together. The turn blend is deltaTime*10*homingTurnSpeedRatio per frame.
			if(bulletTarget != null)
			{
				Quaternion r = Quaternion.LookRotation(bulletTargetPoint.transform.position - base.transform.position);
				transform.rotation = Quaternion.Slerp(transform.rotation , r, Time.deltaTime * 10.0f * homingTurnSpeedRatio );
			}
		}else if(trajectory == Trajectory.arc){
			
		}else if(trajectory == Trajectory.stationary){
			
		}else{
			// Translate works in local space, so the bullet moves along its own facing.
			tv = Vector3.forward*Time.deltaTime*bulletSpeed;
			distanceTraveled = tv.magnitude;
			traveledDistance += distanceTraveled;

			//distance bonis
			if(criticalType == CriticalType.longRange){
				if(traveledDistance > distanceToCritical){
					criticalChance = critical + distanceCriticalBonus;
				}
			}else if(criticalType == CriticalType.shortRange){
				if(traveledDistance < distanceToCritical){
					criticalChance = critical + distanceCriticalBonus;
				}else{
					criticalChance = critical ;
				}
			}

			transform.Translate(tv);
		}

		//life
		bulletLife -= distanceTraveled;
		if( bulletLife < 0 && trajectory != Trajectory.stationary){
			if(explosion != null){
				GameObject g = Instantiate(explosion , base.transform.position , Quaternion.identity);
				Damageable d = g.GetComponent<Damageable>();
				d.initBullet(this.gameObject.layer , explosionDamage);
				d.owner = this.owner;
			}
			
			Destroy(this.gameObject);
		}


	}



	internal void initBullet(int currentBulletLayer,  BaseDuty target, GameObject targetPoint, BaseSoldier owner){
		// Passes a zero critical bonus and the bullet's current damage values, and sets the owner.
		initBullet(currentBulletLayer, target, targetPoint, owner, 0 , damage , damageAT);
	}

    /// <summary>
    /// This overload takes an owner but leaves the owner field untouched. Each call adds
    /// criticalBonus to critical, so initialising twice stacks the bonus; damage is also copied
    /// into explosionDamage.
    /// </summary>
    internal virtual void initBullet(GameObject owner, int currentBulletLayer,  BaseDuty target, GameObject targetPoint, float criticalBonus, float damage, float damageAT)
    {
        critical += criticalBonus;
        this.damage = explosionDamage = damage;
        this.damageAT = damageAT;
        criticalChance = critical;
        initBullet(currentBulletLayer);
        bulletTarget = target;
        bulletTargetPoint = targetPoint;
    }

    internal virtual void initBullet(int currentBulletLayer, BaseDuty target, GameObject targetPoint, BaseSoldier owner, float criticalBonus, float damage, float damageAT)
    {
        critical += criticalBonus;
        this.damage = explosionDamage = damage;
        this.damageAT = damageAT;
        criticalChance = critical;
        this.owner = owner;
        initBullet(currentBulletLayer);
        bulletTarget = target;
        bulletTargetPoint = targetPoint;
    }

    private void initArcBullet(Vector3 destiny){
	}
	
	/// <summary>
	/// Quadratic Bezier: (1-t)^2 start + 2(1-t)t control + t^2 end; t=0.5 gives 0.25 start + 0.5
	/// control + 0.25 end.
	/// </summary>
	private Vector3 CalculateBezierPoint(float t, Vector3 startPosition, Vector3 endPosition, Vector3 controlPoint){
	  float u = 1 - t;
	  float tt = u*u;
	  Vector3 p = tt * startPosition;
	  p += 2 * u * t * controlPoint;
	  p += t * t * endPosition;
	  
	  return p;
	}


    internal void setContinous(float cadence, float cooldown, int burstAmmount)
    {
        // Life becomes cadence times burst size, e.g. 0.1 * 5 = 0.5, which makes one bullet's life
        // match a whole burst.
        bulletLife = (cadence ) * (burstAmmount);
        continousCadence = cadence;
    }

	internal float continousCadence;

	/// <summary>
	/// Homing bullets get 12.5% more budget while bullLife stays at the plain range, so their
	/// sprite stays on frame 0 until the extra part is spent.
	/// </summary>
	internal void setLifetime(float range){
		bulletLife = range;

		if(isHoming){
			bulletLife *= 1.125f;
		}

		bullLife = range;
	}
	private Vector3 tv;
	public bool hitSparkGround;
}
