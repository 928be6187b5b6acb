/*
 * Shares one boid list and keeps spawning soldiers. At Start each listed boid gets the list. Every
 * intervalForSoldats seconds, a soldat instance is placed on a 10-unit circle, given the list and
 * targetBase as its seek target, and added to the list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class SteerWaveManager : MonoBehaviour {

	public GameObject soldat;
	public GameObject targetBase;
	private float interval;
	public List<BoidBase> boids;
	
	public float intervalForSoldats = 2f;
	
	public static SteerWaveManager instance {
		get; private set;
	}
	
	void Awake () {
		instance = this;	
	}
	
	void Start () {
		for (int i = 0; i < boids.Count; i++) {
			boids[i].boidslink = boids;
		}
	}
	
	void Update () {
		interval -= Time.deltaTime;
		// interval starts at 0, so the first soldier appears on the first Update.
		if (interval < 0) {
			interval = intervalForSoldats;
			instantSoldier();
		}
	}
	
	void instantSoldier () {
		float x = UnityEngine.Random.Range(-1f, 1f);
		float z = UnityEngine.Random.Range(-1f, 1f);
		
		float radius = 10f;
		
		Vector3 pos = new Vector3(x, 0, z);
		// If both random values are near zero, Normalize gives zero and the soldier spawns at the
		// origin.
		pos.Normalize();
		pos *= radius;
		
		GameObject go = Instantiate (soldat, pos, Quaternion.identity);
		BoidBase boid = go.GetComponent<BoidBase>();
		boid.boidslink = boids;
		boid.target = targetBase.GetComponent<BoidBase>();
		boids.Add (boid);
	}
}
