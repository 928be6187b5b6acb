/*
 * Each frame shows the health bar, passes frame time to damageHardCoded, and fires when the
 * shooter confirms a target.
 */
using UnityEngine;

public class TurretDroneCombat : BaseSoldier {

	void OnEnable(){
	}
	public override void Update ()
	{
		base.Update ();		
		checkIfOnScreen ();
		healthBar.gameObject.SetActive (true);
		damageHardCoded (Time.deltaTime);
		if (baseShooter != null && baseShooter.checkCurrentTarget ()) {			
			baseShooter.fireAtWill ();
		}
	}
}
