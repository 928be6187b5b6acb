/*
 * Thrown mine that arms when its arc ends, since endArc enables its box collider and starts the
 * ticking. Every tickInterval seconds it looks for members of the opposing squad within radius. If
 * any are found, it spawns a copy of teslaBullet above itself to spark at them. When it is
 * destroyed on enemy hands, it fires one larger burst against enemies instead.
 */
using UnityEngine;

public class ShockMine : ArcThrow {

	public TeslaBullet teslaBullet;
	public float radius = 5;
	public float tickInterval = 2;
	public float cadence = 1;
	public float burstAmmount = 2;

	float interv;

	bool itsOn;

	BaseDuty bdRef;

	void Awake () {
		bdRef = GetComponent<BaseDuty>();
	}

	public override void Update () {
		base.Update ();
		// interv starts at zero, so the first tick runs on the first frame after arming.
		if (itsOn) {
			interv -= Time.deltaTime;
			if (interv < 0) {
				interv = tickInterval;
				tickTheTesla();
			}
		}
	}

	void tickTheTesla() {
		int layerFoe = 0;
		int layerHit = 0;
		// The foe layer comes from the mine's own layer: mines on the player squad layer target
		// enemies, and all others target the player squad.
		if (gameObject.layer == LayerData.layerSquadPlayer) {
			layerFoe = LayerData.layerSquadEnemy;
			layerHit = LayerData.layerBulletsPlayer;
		} else {
			layerFoe = LayerData.layerSquadPlayer;
			layerHit = LayerData.layerBulletsEnemy;
		}
		Collider[] colliders = Physics.OverlapSphere(transform.position, radius,  1 << layerFoe);
		if (colliders.Length > 0) {
			GameObject go = Instantiate(teslaBullet.gameObject);
			go.transform.position = transform.position + Vector3.up * 2.5f;
			go.transform.parent = transform.parent;
			
			TeslaBullet tb = go.GetComponent<TeslaBullet>();
			tb.sparkAttack(radius, cadence, burstAmmount, bdRef, layerFoe);
		}
	}
		
	public override void destroyOnEnemyHands (GameObject bombBarrier)
	{
		int layerFoe = LayerData.layerSquadEnemy;
		int layerHit = LayerData.layerBulletsPlayer;
		// Uses five times the radius and burst count, with four turns. The bombBarrier's duty is
		// ignored, and the first enemy found is passed in as the duty.
		Collider[] colliders = Physics.OverlapSphere(transform.position, radius * 5,  1 << layerFoe);
		if (colliders.Length > 0) {
			GameObject go = Instantiate(teslaBullet.gameObject);
			go.transform.position = transform.position + Vector3.up * 2.5f;
			
			TeslaBullet tb = go.GetComponent<TeslaBullet>();
			tb.addToIgnoreList(bombBarrier.GetComponent<BaseDuty>());
			tb.numTurns = 4;
			tb.sparkAttack(radius * 5, cadence, burstAmmount * 5, colliders[0].GetComponent<BaseDuty>(), LayerData.layerSquadEnemy);
		}
		base.destroyOnEnemyHands(bombBarrier);
		Destroy(gameObject);
	}

	public override void endArc () {
		base.endArc ();
		GetComponent<BoxCollider>().enabled = true;
		itsOn = true;
	}
}
