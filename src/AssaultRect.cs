/*
 * Groups assault positions, where only the last position added decides whether the group can take
 * a unit. numFree and getNumBusy count every position.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssaultRect {


	public List<AssaultPos> positions=new List<AssaultPos>();
	public bool endIsStart;

	public void addPos(AssaultPos newPos)
	{
		positions.Add(newPos);
	}
	public int numFree()
	{
		int free=0;
		for(int i=positions.Count-1;i>=0;i--){
			if(positions[i].available)
				free++;
		}
		return free;
	}
	/// <summary>
	/// Only the last position is read, so the state of earlier ones does not matter here;
	/// posAvailable returns that same position, or null.
	/// </summary>
	public bool available()
	{
		//general pattern
		if(positions[positions.Count-1].available){
			return true;
		}
		return false;
	}
	// Update is called once per frame
	public void Update () 
	{
		for(int i=positions.Count-1;i>=0;i--){
			positions[i].Update();
		}
	}
	public AssaultPos posAvailable()
	{
		//general pattern
		if(positions[positions.Count-1].available){
			return positions[positions.Count-1];
		}
		return null;
	}

	internal int getNumBusy()
	{
		int busy=0;
		for(int i=0;i<positions.Count;i++){
			if(!positions[i].available)
				busy++;
		}
		return busy;
	}
}
