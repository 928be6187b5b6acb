/*
 * Moves the boat along the river for the stage singleton. Start chains the RiverSection objects by
 * nearest neighbour from firstRiverSection and flattens their path nodes into one list. It then
 * aims at the node nearest the boat. FixedUpdate advances to the next node within 3 units, eases
 * speed toward each node's speed while going and brakes while halted. It also pushes the boat
 * along its own Z. Other scripts switch halt and go through the instance or static methods, and
 * camera changes go through MainGame.askCamFollow.
 */
using UnityEngine;
using System.Collections.Generic;

public class RiverStageManager : BaseStageManager
{

    static	public		float					roadSpeed			= 1;

	/// <summary>
	/// Static copies of the bait objects, set in Start, so the static bait getters can reach them.
	/// </summary>
	static	public		GameObject				frontBait;
	public		GameObject				frontGameObjectBait;
	static	public		GameObject				backBait;
	public		GameObject				backGameObjectBait;

	public		RiverSection			firstRiverSection;

	/// <summary>
	/// Index in pathNodes of the node the boat is heading for.
	/// </summary>
	int						currentNode			;

	public		GameObject						boat;

	public		GameObject[]	cameraRefs			;

	static	public	bool	truckBeingPushed	;
	int						boatState			;
	List<RiverSection>		riverSections = new List<RiverSection>();
	List<RiverPathNode>		pathNodes = new List<RiverPathNode>();

	float					currentSpeed		= 1;

	/// <summary>
	/// Values for boatState, which is 0 (neither) until Start calls sendBoatToGo.
	/// </summary>
	int 					BOAT_GO				= 1;
	int 					BOAT_HALT			= 2;
	bool					endOfLine			;
	public	float			camSizeStart		= 17;
	GameObject				enemyTimedBomb		;

	static public GameObject getMainBoat		(					) 
	{
		return instance.boat;
	}

	static public void		changeCameraPoint	( int i 			)	
	{
		changeCameraPoint( i, 16 );
	}

	static public void		changeCameraPoint	( int i, float camsize	)		
	{
		// Follows a fixed camera reference with no offset; i must be a valid index into
		// cameraRefs.
		MainGame.askCamFollow( instance.cameraRefs[i], Vector3.zero, camsize );
	}

	static public void		changeCameraPoint	( Vector3 v 					)		
	{
		// Keeps following the boat; the offset toward v is taken from the boat's position at the
		// moment of the call.
		MainGame.askCamFollow( instance.boat, v - instance.boat.transform.position, 16);
	}

	static public	RiverStageManager		instance							{ get; set; }

	internal			override 
	 GameObject getPlayerBaseGameObject	( )									{ return instance.playerBase; }

	/// <summary>
	/// Sets the singleton before any Start runs so sections and static getters can use it. Needs an
	/// object named _PlayerBase in the scene, and flattens the boss position to z = 0.
	/// </summary>
	void Awake																(	)	{ 
		instance		= this;

		playerBase		= GameObject.Find("_PlayerBase");
		bossIntendedPosition= playerBase.transform.position;
		bossIntendedPosition.z= 0;

		MainGame.askCamFollow( boat, new Vector3(4,5,0.6f), camSizeStart);
	}

	static public		TilemapData	getBaseTilemapData		( ) { return instance.baseTilemap; }

	void Start																(	)	{

		// Each pass appends the remaining section nearest the last one added and nulls its slot. c
		// counts slots that are neither null nor the first section; e.g. with A (first), B and C,
		// passes add two sections, then a pass finds c = 0 and ends.
		RiverSection[] arr = (RiverSection[])FindObjectsOfType(typeof(RiverSection));
		int c = arr.Length;

		RiverSection curr	= firstRiverSection;
		riverSections.Add( curr );

		while (c > 0) 																{
			float near		= 9999999;
			int nearIdx		= 0;
			c				= arr.Length;
			for (int i = 0; i < arr.Length; i++)									{
				if ( arr[i] == null || arr[i] == firstRiverSection )				{ c--; 	continue; }
				float dis = ( curr.transform.position - arr[i].transform.position).magnitude;
				if ( dis < near )													{
					near	= dis;
					nearIdx	= i;
				}
			}

			// near still at its start value means no candidate was found this pass, so nothing is
			// added.
			if ( near != 9999999 )													{
				riverSections.Add( arr[nearIdx] );
				curr	= arr[nearIdx];
				arr[nearIdx] = null;
			}
		} 

		// Links each section to this manager and appends nodes in chain order, hiding each node's
		// mesh; every node needs a MeshRenderer.
		for ( int i = 0; i < riverSections.Count; i++ )	{
			riverSections[i].riverStageManager = this;
			for ( int j = 0; j < riverSections[i].pathNodes.Length; j++ )	{
				pathNodes		.Add( riverSections[i].pathNodes[j] );
				riverSections[i].pathNodes[j].GetComponent<MeshRenderer>().enabled = false;
			}
		}

		// GET CURRENT STEP
		float nearestNode		= 9999;
		int nearestNodeIdx		= 0;
		// Starting from the node nearest the boat, not index 0, keeps a boat placed mid-river from
		// turning back.
		for (int i = 0; i < pathNodes.Count; i++)									{
			float dis		= ( pathNodes[i].transform.position - boat.transform.position).magnitude;
			if ( dis < nearestNode )												{
				nearestNode		= dis;
				nearestNodeIdx	= i;
			}
		}
		currentNode			= nearestNodeIdx;

		frontBait = frontGameObjectBait;
		backBait = backGameObjectBait;

		sendBoatToGo();
	}

	/// <summary>
	/// pathNodes is filled in Start, so these blue lines only appear while playing.
	/// </summary>
	void OnDrawGizmos															(	)	{
		Gizmos.color	= Color.blue;
		for ( int i = 0; i < pathNodes.Count - 1; i++ )							{
			Gizmos.DrawLine(pathNodes[i].transform.position, pathNodes[i+1].transform.position);
		}
	}

	static public	Vector3 getBaseIntendedPosition	(					)
	{
		return instance.bossIntendedPosition;
	}

	public override Vector3 getParachuteDeployPosition	(	)									{
		// Jitters a random deploy point by up to 1.5 units in x and z, leaving y alone.
		int rIdx					= Random.Range( 0, instance.parachuteDepoyPositions.Length );
		Vector3 target				= instance.parachuteDepoyPositions[rIdx].transform.position;
		target.x					= Random.Range( target.x - 1.5f, target.x + 1.5f);
		target.z					= Random.Range( target.z - 1.5f, target.z + 1.5f);
		return						target;
	}

    public		void    haltBoat()													
	{
		boatState	= BOAT_HALT;
	}

    public		void    sendBoatToGo()
	{
		boatState	= BOAT_GO;
	}

	/// <summary>
	/// Static forms for callers without a reference; they act on the singleton.
	/// </summary>
	static public		void    haltStageBoat					()							{
		instance.boatState	= instance.BOAT_HALT;
	}

	static public		void    sendStageBoatToGo				()							{
		instance.boatState	= instance.BOAT_GO;
	}

	void	FixedUpdate		()																{
		// At the last node, the 3-unit test stays true, so endOfLine is set and the boat is
		// re-halted on every step.
		float dis				= ( pathNodes[currentNode].transform.position - boat.transform.position).magnitude;
		if ( dis < 3 )																	{
			if ( currentNode < pathNodes.Count-1 )										{	currentNode++;	}
			else																		{
				endOfLine		= true;
				haltStageBoat();
			}
		}

		if ( boatState == BOAT_GO )														{
			// Eases toward the node's speed at 2 per second without overshooting; e.g. from 1 to 4
			// takes 1.5 s.
			if ( pathNodes[currentNode].speed != currentSpeed )							{
				if ( pathNodes[currentNode].speed > currentSpeed )						{
					currentSpeed += Time.deltaTime *		2;
					if ( currentSpeed > pathNodes[currentNode].speed )					{ currentSpeed = pathNodes[currentNode].speed; }
				}																		else	{
					currentSpeed -= Time.deltaTime *		2;
					if ( currentSpeed < pathNodes[currentNode].speed )					{ currentSpeed = pathNodes[currentNode].speed; }
				}
			}

			Quaternion tRot 			= Quaternion.LookRotation( pathNodes[currentNode].transform.position - boat.transform.position );
			// Turning only dt/3 of the way each step makes the heading lag, so the boat curves
			// into turns.
			boat.transform.rotation 	= Quaternion.Slerp 		(	boat.transform.rotation, tRot, Time.deltaTime / 3f );
		}									else
		if ( boatState == BOAT_HALT	)										{
			// Brakes at 2.5 per second down to 0, so a halted boat coasts before stopping.
			if ( currentSpeed > 0 )											{
				currentSpeed -= Time.deltaTime *		2.5f;
				if ( currentSpeed < 0 )														{ currentSpeed = 0;	}
			}
		}
		// Runs in every state and moves along the boat's own forward axis, so the direction comes
		// only from the rotation.
		boat.transform.Translate(0,0,Time.deltaTime * currentSpeed);
	}

	static public		void		registerEnemyTimedBomb	(	GameObject bomb		)			{
		instance.enemyTimedBomb	= bomb;
	}

	static public		bool		isThereAnEnemyBomb		(						)			{
		// Unity's null comparison also treats a destroyed bomb as absent.
		return instance.enemyTimedBomb != null ? true : false;
	}

    static public float boatOffset = 22;

	internal static Vector3 getFrontJetskyBait(Vector3 oposition) 
	{
		return frontBait.transform.position;
	}

	internal static Vector3 getBackJetskyBait(Vector3 oposition) 
	{
		Vector3 o = backBait.transform.position;
		// Shifts the back bait boatOffset units toward the caller's side; e.g. bait at x 0 and
		// caller at x 5 gives x 22, while a caller at x -5 or at x 0 gives x -22.
		if (oposition.x > o.x) o.x += boatOffset; else o.x -= boatOffset;

		return o;
	}
}
