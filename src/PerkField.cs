/*
 * Serializable perk entry: which attribute it changes, by how much, and whether the value is added
 * or a percentage.
 */
using UnityEngine;
[System.Serializable]
public class PerkField {

	public Attribute attribute; public enum Attribute { healthBonus,armorBonus,gunDamageBonus,killEdcBonus,medicBonus, turretHandlingBonus }
	public float value;
	public Kind kind; public enum Kind { add,percentage}
}
