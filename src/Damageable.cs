/*
 * Carries damage and damageAT values, critical settings and an owning soldier, who gets kill
 * credit through registerLastKill.
 */
using UnityEngine;
public class Damageable : MonoBehaviour {
	public bool onTriggerEnterOnly=false;
	internal float explosionDamage;
	public bool isExplosion=false;
	public bool isExplosive;
	public bool isFire=false;
	public float damage=1;
	public float damageAT=1;
	public bool isActive=true; 
	public float critical=.15f;
	internal float criticalChance;
	public float criticalRatio=4;//ratio to apply over damage.


	public BaseSoldier owner;

	public GameObject grenadeEffect;
	public void getEffect(GameObject grenadeEffect)
	{
		this.grenadeEffect=grenadeEffect;
	}


	public virtual void hasHit()
	{
	}

	public virtual void initBullet(int layermask){
		gameObject.layer=layermask;
		isActive=true;
	}

	void Start () {
		// criticalChance starts from critical, for example 0.15.
		criticalChance=critical;
	}

	public void registerLastKill(float killValue)
	{
		if(owner!=null)
			owner.getKillCount(killValue);
	}

	void Update () {
	
	}

	/// <summary>
	/// Sets the layer and activation through the other overload, then uses the explosion amount for
	/// both damage values; for example, 30 sets damage and damageAT to 30.
	/// </summary>
	internal void initBullet(int layermask, float explosionDamage)
	{
		initBullet(layermask);
		this.explosionDamage=explosionDamage;
		damage=explosionDamage;
		damageAT=explosionDamage;
	}
		
}
