/*
 * A melee hit briefly spawns the bullet prefab as a Damageable carrying this weapon's damage,
 * applies it, then destroys it.
 */
using UnityEngine;

public class MeleeWeapon : BaseWeapon {

	internal virtual void hits(BaseChar currentMeleeTarget, BaseSoldier owner)
	{
		GameObject bGo=Instantiate(bullet);
		bGo.transform.position=transform.position;
		Damageable dmgbl=bGo.GetComponent<Damageable>();
		dmgbl.damage=damage;
		dmgbl.damageAT=damageAT;
		currentMeleeTarget.getDamage(dmgbl);
		Destroy(bGo);
	}

}
