/*
 * Only finds the _MainBoat object on Start; Update does nothing.
 */
using UnityEngine;

public class RiverStage_ShopStop : MonoBehaviour 
{

	int					estato				;
	GameObject			boat				;
	float				ff					= 555;

	bool				stonesNotTargeted	= true;
	bool				goNotSent			= true;
	bool				shopSentGo			= false;

	void	Start 			()	{ boat = GameObject.Find("_MainBoat"); }

	void	Update 			()
	{
	}
}
