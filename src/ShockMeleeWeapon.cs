/*
 * Melee weapon that applies the normal hit and then freezes the target with freezeEffect.
 */
using UnityEngine;

public class ShockMeleeWeapon : MeleeWeapon {

	public FreezeEffect freezeEffect;

	internal override void hits(BaseChar currentMeleeTarget, BaseSoldier owner) {
		base.hits(currentMeleeTarget, owner);
		currentMeleeTarget.getFreeze(freezeEffect);
	}
}
