/*
 * Parameters for one wave: unit and platoon intervals, strength per platoon, and roll thresholds
 * that choose a quad.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveData {

	public float intervalUnit;
	public float intervalPlatoon;
	public int strength;
	public int numPlatoons;
	public float difficultFactor;
	public List<int> quadPercentage=new List<int>();

	public WaveData(float intervalUnit, float intervalPlatoon, int strength, int numPlatoons, float difficultFactor)
	{
		this.intervalUnit=intervalUnit;
		this.intervalPlatoon=intervalPlatoon;
		this.strength=strength;
		this.numPlatoons=numPlatoons;
		this.difficultFactor=difficultFactor;
	}

	internal void addQuad(int perc)
	{
		quadPercentage.Add(perc);
	}

	internal int getQuadNumber(float sorte)
	{
		// Needs at least two thresholds; for example, 40 and 80 send a roll of 30 to quad 0, 55 to
		// quad 1 and 90 to quad 2.
		if(sorte<=quadPercentage[0])
			return 0;
		if(sorte<=quadPercentage[1])
			return 1;
		return 2;
	}

	internal int getStrength(int currentPlatoon)
	{
		return strength;
	}
}
