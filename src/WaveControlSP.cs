/*
 * Spawns attacks in platoons. Each platoon has a strength budget, and every intervalUnit a
 * weighted random quadrant drops units whose cost is taken from that budget. Once the budget is
 * spent it waits intervalPlatoon and refills. After the last platoon it destroys itself once no
 * quadrant is busy and no enemies are alive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WaveControlSP : StageScript {

	public List<AssaultQuadrantScript> quadrants = new List<AssaultQuadrantScript>();
	public int[] quadPercentage;

	public List<string> quadrantUnitOverride = new List<string>();

	private float currentInterval;
	private float currentStrength;

	private int currentPlatoon;

	public float waveStrength = 100;

	public int numPlatoons = 5;
	public float intervalPlatoon = 3;
	public float intervalUnit = 1.25f;

	public override void Start () {
		startWave();
    }

	private void startWave () {
		currentStrength = waveStrength;
		currentPlatoon = 0;
	}

	public override void Update () {
		base.Update();

		// The quadrants are ticked from here rather than on their own.
		for(int n = 0 ; n < quadrants.Count ; n++){
			quadrants[n].Update();
		}

        currentInterval -= Time.deltaTime;
		if(currentInterval <= 0){

			if(currentStrength <= 0){
				currentPlatoon ++;
				if(currentPlatoon > numPlatoons - 1){
					checkTotalFreePos();
				}else{
					currentInterval = intervalPlatoon;
					currentStrength = waveStrength;
				}
			}else{
				float result = nextAttack();

				// A zero result leaves the interval expired, so the drop is retried next frame.
				if( result > 0){
					currentInterval = intervalUnit;
					currentStrength -= result;
				}
			}
		}
	}

	private void checkTotalFreePos () {
		int busiCounter = 0;
		for (int n = 0; n < quadrants.Count; n++) {
			busiCounter+=quadrants[n].getNumBusy();
		}

		if(busiCounter == 0 && MainGame.getAliveEnemies() == 0){
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// Reads quadPercentage as rising cumulative thresholds: with 50, 80, 100 a roll of 65 picks
	/// index 1; a roll above every entry falls back to index 0.
	/// </summary>
	private int getSortedQuadIndex () {
		float number = UnityEngine.Random.RandomRange(0 , 100);
		for(int n = 0 ; n < quadPercentage.Length ; n ++){
			if(number <= quadPercentage[n]){
				return n;
			}
		}
		return 0;
	}

	private int nextAttack(){

		int quadSortNum = getSortedQuadIndex();
		AssaultQuadrantScript quad = quadrants[quadSortNum];

		//override
	    float result;

		// An override string applies only to the quadrant at the same index.
		if(quadrantUnitOverride.Count > quadSortNum){
	    	result = quad.madeDrop(quadrantUnitOverride[quadSortNum]);
		}else{
	    	result = quad.madeDrop();
		}


        if (result > 0)
        {
            // The cast truncates, so a cost of 2.7 takes 2 from the strength.
            return (int)result;
        }

        return 0;
    }

    internal void setupNextWave()
    {
        startWave();
    }
}
