/*
 * BaseSoldier subclass that, when killed, runs the base handling, reports the death to MainGame,
 * then sets dead frames.
 */
using UnityEngine;

public class FootSoldier : BaseSoldier {
	
	public FootSoldier () {
	}
	
	public override void Start () {
		base.Start ();
	}
	
	void setStopFrames() {
	}
	
	void setWalkingFrames() {
	}
	
	void setDeadFrames() {
	}
	
	public override void gotKilled () {
		base.gotKilled ();
		MainGame.registerEnemyDeath(this);
		setDeadFrames();
	}
}
