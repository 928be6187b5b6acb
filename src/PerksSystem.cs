/*
 * Holds the perks a soldier carries, points each one at the soldier and applies it when it is
 * added. It relays the soldier's events (critical hit, kill, turret kill, heal, weapon change) to
 * every perk that still exists. A new perk object is copied onto the soldier unless one of its
 * perk types is already there. Destroyed perks are dropped from the list while it is walked.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerksSystem : MonoBehaviour {

	private BaseSoldier baseSoldier;
	private List<PerkBase> perks = new List<PerkBase>();

	void Awake () {
		baseSoldier = GetComponent<BaseSoldier>();
	}

	void Start () {
		//perks the soldier already carries as children
		PerkBase[] carried = GetComponentsInChildren<PerkBase>();
		for(int i = 0; i < carried.Length; i++){
			// Perks added through getNewPerk before Start are already children and already listed,
			// and this check keeps them from being applied twice.
			if(!perks.Contains(carried[i])){
				addPerk(carried[i]);
			}
		}
	}

	//instantiates the perk object (a perk prefab, a passive item or a grenade effect) on the soldier and applies its perks
	public void getNewPerk (GameObject perkObject) {
		if(perkObject == null){
			return;
		}
		PerkBase[] newPerks = perkObject.GetComponentsInChildren<PerkBase>();
		if(newPerks.Length == 0){
			return;
		}
		for(int i = 0; i < newPerks.Length; i++){
			// Matches the exact type, so a subclass of a running perk can still be added. One
			// match rejects the whole object, including its other perks.
			if(hasPerk(newPerks[i].GetType())){
				//same perk still running (frozen, poisoned...): it is not stacked
				return;
			}
		}

		GameObject go = Instantiate(perkObject, transform.position, transform.rotation);
		go.transform.parent = transform;
		// Keeps the prefab's name instead of the clone suffix Unity appends.
		go.name = perkObject.name;

		PerkBase[] instanced = go.GetComponentsInChildren<PerkBase>();
		for(int i = 0; i < instanced.Length; i++){
			addPerk(instanced[i]);
		}
	}

	public void getPoison (PoisonEffect poisonEffect) {
		getNewPerk(poisonEffect.gameObject);
	}

	public void getFreeze (FreezeEffect freezeEffect) {
		getNewPerk(freezeEffect.gameObject);
	}

	public void didCriticatHit () {
		// Walks backwards because isActive may remove the current entry, and walking forwards
		// would then skip the next one.
		for(int i = perks.Count - 1; i >= 0; i--){
			if(isActive(i)){
				perks[i].didCriticatHit();
			}
		}
	}

	public void killedEnemy () {
		for(int i = perks.Count - 1; i >= 0; i--){
			if(isActive(i)){
				perks[i].killedEnemy();
			}
		}
	}

	public void killedEnemyWithTurret () {
		for(int i = perks.Count - 1; i >= 0; i--){
			if(isActive(i)){
				perks[i].killedEnemyWithTurret();
			}
		}
	}

	public void healedAlly () {
		for(int i = perks.Count - 1; i >= 0; i--){
			if(isActive(i)){
				perks[i].healedAlly();
			}
		}
	}

	public void equipWeapon (BaseWeapon newWeapon) {
		for(int i = perks.Count - 1; i >= 0; i--){
			if(isActive(i)){
				perks[i].equipWeapon(newWeapon);
			}
		}
	}

	private void addPerk (PerkBase perk) {
		perk.baseSoldier = baseSoldier;
		perks.Add(perk);
		perk.applyPerk();
	}

	//drops the perks that are gone
	private bool isActive (int i) {
		// A destroyed perk compares equal to null through Unity's object check, and is removed
		// here.
		if(perks[i] == null){
			perks.RemoveAt(i);
			return false;
		}
		return true;
	}

	private bool hasPerk (System.Type perkType) {
		for(int i = perks.Count - 1; i >= 0; i--){
			if(isActive(i) && perks[i].GetType() == perkType){
				return true;
			}
		}
		return false;
	}
}
