/*
 * Holds one targeting result: four points, acquired and out-of-sight flags, player range, target
 * distance and hit chance.
 */
using UnityEngine;

public class TargetReport{
	public Vector3 red0;
	public Vector3 red1;
	public Vector3 green1;
	public Vector3 green0;
	public bool targetAquired = false;
	public bool outOfSight = false;
	public float playerRange;
	public float targetDistance;
	public float hitChance= 0f;

	void Start () {
		
	}
	
	void Update () {
		
	}
}
