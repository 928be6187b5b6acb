/*
 * When the boat first comes within 59 units, shows one chat balloon from a test speaker. Once no
 * enemies are alive after that, estato becomes 66 and the component idles.
 */
using UnityEngine;

public class RiverSectionTestchat : MonoBehaviour 
{

	int					estato				;
	GameObject			boat				;
	float				ff					= 555	;

	void	Start 			(){ boat = GameObject.Find("_MainBoat"); }

	void	Update 			()
	{
		if ( estato == 0 )						{
			float dis			= ( transform.position - boat.transform.position).magnitude;
			if ( dis < 59	)						{
				MainGame.callNewChatBalloon( null, "moda fucka test lets go\n learn some english!", false, new Vector3(5,5, 0), "test guy"	);
				estato			= 1;
			}
		}										else
		if ( estato == 1 && MainGame.getAliveEnemies() <= 0 )
		 { estato			= 66;	}
	}
}
