/*
 * Estimates a swimmer's arrival time as the distance to the nearest base point divided by its
 * diveSpeed, e.g. 30 units at speed 5 gives 6.
 */
using UnityEngine;

public class PlatoonRegSwimmer : PlatoonReg {

	
	public override float getETA(StageManag sm, Vector3 startPos)
	{
		Enemy_RiverSwimmer ers = GetComponent<Enemy_RiverSwimmer>();
		Vector3 nearest = sm.getNearestBaseGOPointP(startPos).transform.position;
		float dis = Vector3.Distance(nearest, startPos);
		float eta = dis / ers.diveSpeed;
		return eta;
	}
}
