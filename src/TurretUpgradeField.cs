using UnityEngine;

/// <summary>
/// One change: which attribute, the amount, and whether it adds or scales.
/// </summary>
public class TurretUpgradeField {
	public Attribute attribute;
	public float value;
	public Kind kind;

	//	add = add raw value.
	//	percentage = percentage of that value.

	public enum Attribute{damageBonus,weaponExtra,bulletChange,protection}
	public enum Kind{add,percentage}
}
