using UnityEngine;

public class PerkBase : MonoBehaviour {

	public BaseSoldier baseSoldier;

	//called by the PerksSystem when the perk is given to baseSoldier
	public virtual void applyPerk () {
	}

	//called when the perk goes away (the perk object is destroyed)
	public virtual void removePerk () {
	}

	public virtual void didCriticatHit () {
	}

	public virtual void killedEnemy () {
	}

	public virtual void killedEnemyWithTurret () {
	}

	public virtual void healedAlly () {
	}

	public virtual void equipWeapon (BaseWeapon newWeapon) {
	}

	void OnDestroy () {
		if(baseSoldier != null){
			removePerk();
		}
	}
}
