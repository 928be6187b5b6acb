/*
 * A shield that takes the damage of active projectiles entering it, destroys them, and refills its
 * energy while idle.
 */
using UnityEngine;

public class ForceField : NeutralCover {

	public float recoverRatio=2;
	
	public override void OnTriggerEnter(Collider other)
	{
		Damageable damg=other.gameObject.GetComponent<Damageable>();
		if(damg.isActive)
		{
			getDamage(damg);
			damg.hasHit();
			Destroy(damg.gameObject);
			healthBar.updateValues(currentEnergy,maxEnergy);
		}
	}

	public void rechargeOnNoUse ()
	{
		// For example, recoverRatio 2 over 0.5 s adds 1, capped at maxEnergy.
		currentEnergy+=Time.deltaTime*recoverRatio;
		if(currentEnergy>maxEnergy)
			currentEnergy=maxEnergy;
		healthBar.updateValues(currentEnergy,maxEnergy);
	}
}
