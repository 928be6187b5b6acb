/*
 * Holds the boat at a stone wall until every stone is gone. When the boat comes within
 * distanceToHalt, it halts the stage boat and can aim the camera at camRefObj. Once every stone
 * slot is null, it sends the boat on and destroys itself. As soon as any stone is flagged as a
 * target, all remaining stones become priority targets, once.
 */
using UnityEngine;

public class RiverSectionStoneWall : MonoBehaviour 
{
	public	int				forceCamChange		= -1;
	public	float			distanceToHalt		= 30;
    public	RiverStone[]	stones;
	public	GameObject		camRefObj;

	int						estato;
	GameObject				boat;
	float					ff					= 555;

	bool					stonesNotTargeted	= true;

	void	Start 			(){ boat = GameObject.Find("_MainBoat"); }

	void	Update 			()
	{
		// Enter slow area
		if ( estato == 0 )								{
			float dis			= ( transform.position - boat.transform.position).magnitude;
			if ( dis < distanceToHalt )					{
				RiverStageManager.haltStageBoat( );
				estato			= 1;
				if ( camRefObj != null )					{
					RiverStageManager.changeCameraPoint	( camRefObj.transform.position );
				}
			}
		}												else
		// destroy walls
		if ( estato == 1 && thereIsNoWall() )				{
			estato			= 2;
			RiverStageManager.sendStageBoatToGo( );
			Destroy( gameObject );
		}

		if ( stonesNotTargeted )						{
			for( int i = 0; i < stones.Length; i++ )	{
				if ( stones[i] == null )				{ continue; }
					if ( stones[i].flaggedAsTarget )	{
						flagAllAsTargets();
					}
			}
		}
	}

	void flagAllAsTargets()								{
		for( int i = 0; i < stones.Length; i++ )		{
			if ( stones[i] == null )						{ continue; }
			stones[i].isPriorityTarget = true;
		}
		stonesNotTargeted = false;
	}

	/// <summary>
	/// Destroyed stones compare equal to null in Unity, so an all-null or empty array counts as a
	/// cleared wall.
	/// </summary>
	bool thereIsNoWall									()	{
		int	stonesLeft	= 0;
		for( int i = 0; i < stones.Length; i++ )		{
			if ( stones[i] == null )					{ continue; }
			stonesLeft++;
		}
		return stonesLeft <= 0;
	}
}
