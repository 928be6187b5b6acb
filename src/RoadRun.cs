/*
 * Slides along local x by speed times DesertStageManager.roadSpeed. Once it has moved more than
 * limit, it is moved back by that distance, so it loops in place.
 */
using UnityEngine;

public class RoadRun : MonoBehaviour 
{

	float					tf;
	public	float			limit					= 10;
	float					cLimit					;
	public	float			speed					= 100;

	void	Start 			(){cLimit = 0;	}
	void	Update 			()		{

	
		tf			= Time.deltaTime * speed * -1 * DesertStageManager.roadSpeed;
		cLimit		-= tf;
		transform.Translate ( tf, 0, 0 );
		if( cLimit > limit )		{
			transform.Translate( cLimit, 0, 0 );
			cLimit = 0;
		}




	}
}
