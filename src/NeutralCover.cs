using UnityEngine;

//a cover that stands between both sides and takes the bullets of either; running out of energy doesn't destroy it
public class NeutralCover : BaseDuty {

	public override void Awake () {
		base.Awake();
		isAlive = true;
		dontDie = true;
		currentEnergy = maxEnergy;
	}

	public virtual void OnTriggerEnter (Collider other) {
		if(other.gameObject.layer != LayerData.layerBulletsPlayer && other.gameObject.layer != LayerData.layerBulletsEnemy){
			return;
		}
		Damageable bullet = other.gameObject.GetComponent<Damageable>();
		if(bullet == null){
			return;
		}
		if(bullet.isActive){
			getDamage(bullet);
			bullet.hasHit();
		}
	}
}
