using UnityEngine;

public class TrainBoss_car : BaseSoldier {

	public Enemy_BasePatrol boss;
	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	/// <summary>
	/// Reports the death to MainGame after the base kill handling.
	/// </summary>
	public override void gotKilled () { base.gotKilled(); MainGame.registerEnemyDeath(this); }
	// Update is called once per frame
	public override void Update () {
		base.Update();
	}
}
