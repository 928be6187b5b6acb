/*
 * Base registration holding a strength value; both ETA overloads return zero unless overridden.
 */
using UnityEngine;

public class PlatoonReg : MonoBehaviour {

	public float strenghtValue =1;
	
	public virtual float getETA()
	{
		return 0;
	}
	
	public virtual float getETA(StageManag sm, Vector3 startPos)
	{
		return 0;
	}
}
