/*
 * Halts the boat when it comes within 50 units and sends it on 5 seconds later; estato goes 0
 * (waiting), 1 (counting down ff), 2 (done).
 */
using UnityEngine;

public class RiverSectionHalt : MonoBehaviour 
{


	int					estato				;
	GameObject			boat				;
	float				ff					= 5;

	void	Start 			(){ boat = GameObject.Find("_MainBoat"); }

	void	Update 			()
	{
		if ( estato == 0 )						{
			float dis			= ( transform.position - boat.transform.position).magnitude;
			if ( dis < 50 )						{
				GetComponent<RiverSection>().haltBoat( );
				estato			= 1;
			}
		}										else
		if ( estato == 1 )						{
			ff					-= Time.deltaTime;
			if ( ff < 0 )						{
				estato			= 2;
				GetComponent<RiverSection>().sendBoatToGo( );
			}
		}
	}
}
