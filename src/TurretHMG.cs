using UnityEngine;

/// <summary>
/// Forwards Start and Update to BaseTurret unchanged.
/// </summary>
public class TurretHMG : BaseTurret {
	// Use this for initialization
	public override void  Start (){
		base.Start ();
	}
	
	public override void Update (){
		base.Update ();
	}
	
}
