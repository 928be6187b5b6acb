/*
 * BaseSoldier subclass whose Start, Update and trigger handling all forward to the base class.
 */
using UnityEngine;

public class EnemyCar : BaseSoldier {
	
	public EnemyCar () {
	}
	
	public override void Start () {
		base.Start ();
	}
	
	public override void Update () {
		base.Update();
	}
	
	public override void OnTriggerEnter (Collider other) {
		base.OnTriggerEnter(other);
	}
}
