/*
 * Deals damagePerTick to its soldier every tickTime until destroyed after poisonTime, which
 * unpoisons it.
 */
using UnityEngine;

public class PoisonEffect : PerkBase {
	public float poisonTime = 5;
	public float damagePerTick = 0.5f;
	public float tickTime = 1;
	private float nextTick;

	public override void applyPerk () {
		Destroy(gameObject, poisonTime);
		nextTick = tickTime;
		baseSoldier.setPoisoned();
	}

	public override void removePerk () {
		baseSoldier.setUnpoisoned();
	}

	void Update () {
		if(baseSoldier == null || !baseSoldier.isAlive){
			return;
		}
		nextTick -= Time.deltaTime;
		if(nextTick <= 0){
			// Adding rather than resetting keeps overshoot: -0.2 leaves 0.8 to the next tick.
			nextTick += tickTime;
			baseSoldier.damageHardCoded(damagePerTick);
		}
	}
}
