/*
 * Turret weapon whose damage and slowTurretSpeed are scaled: rusted multiplies both by 0.8, Mark
 * II by 1.25 and 1.45.
 */
using UnityEngine;

public class TurretWeapon : BaseWeapon {
	private bool isRusted;

	internal float price;

	public Renderer renderer;

	public override void Awake ()
	{
		base.Awake ();
		isTurret = true;
	}

	internal void setRusted(){
		isRusted = true;
		damage *= 0.8f;
		slowTurretSpeed *= 0.8f;
	}

	internal void setMarkII(){
		damage *= 1.25f;
		slowTurretSpeed *= 1.45f;
	}
}
