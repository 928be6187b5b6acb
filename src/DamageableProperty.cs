using UnityEngine;

//a piece of property (gate, wall...) that the bullets of either side wear down and that is destroyed at zero energy
public class DamageableProperty : BaseDuty {

	public GameObject destroyedEffect;

	public override void Awake () {
		base.Awake();
		usesHealthbar = healthBar != null;
		isAlive = true;
		currentEnergy = maxEnergy;
	}

	public virtual void OnTriggerEnter (Collider other) {
		if(!isAlive){
			return;
		}
		if(other.gameObject.layer != LayerData.layerBulletsPlayer && other.gameObject.layer != LayerData.layerBulletsEnemy){
			return;
		}
		Damageable bullet = other.gameObject.GetComponent<Damageable>();
		if(bullet != null && bullet.isActive){
			getDamage(bullet);
			bullet.hasHit();
		}
	}

	public override void gotKilled () {
		base.gotKilled();
		if(destroyedEffect != null){
			Instantiate(destroyedEffect, transform.position, transform.rotation);
		}
		Destroy(gameObject);
	}
}
