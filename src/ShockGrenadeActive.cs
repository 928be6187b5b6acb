/*
 * On start, it turns off the healthbar of the BaseDuty on the same object and starts a tesla blast
 * with the configured radius, spark interval and spark count.
 */
using UnityEngine;

public class ShockGrenadeActive : MonoBehaviour {
	
	TeslaBullet teslaBullet;
	public float initialRadius = 8;
	public float sparks = 10;
	public float sparkIntervals = 1;

	void Awake () {
		teslaBullet = GetComponent<TeslaBullet>();
	}

	void Start () {
		BaseDuty bd = GetComponent<BaseDuty>();
		bd.usesHealthbar = false;
		teslaBullet.initBlast(initialRadius, sparkIntervals, sparks, bd);
	}

	void Update () {
		
	}
}
