using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries DutyCommando soldiers parented to it and hands them off one at a time. Once no soldier
/// is alive, the mission completes, the transport flees and it is destroyed 7 seconds later.
/// </summary>
public class TroopTransport : VehicleBehaviour {
	public GameObject soldier;
	private int numSoldiers;

	///<summary>
	/// Set in the editor the drop points for the troops.
	///</summary>
	public GameObject[] rigPoints;

	private bool isExiting;

	private int availableSeat;

	public HullBouncer hullBouncer;

	private int groundSupportState;
	/// <summary>
	/// Left at 0 on purpose: groundSupportState also starts at 0, so a new transport begins in the
	/// follow-road state.
	/// </summary>
	private int GS_FOLLOW_ROAD;
	private int GS_PARKING = 1;

	private int dropOnLocationSeconds = 3;

	/// <summary>
	/// Troops are dropped if close to this target.
	/// </summary>
	private GameObject target;

	public float soldiersToDrop = 4f;

	/// <summary>
	/// True when the transport is close enough to drop troops.
	/// </summary>
	private bool permitionToDrop;

	/// <summary>
	/// Last result of the distance test against the player base.
	/// </summary>
	private bool lastclose;
	private float dropCheckTime = 0.2f;
	private float closeTestInterval = 1f;

	/// <summary>
	/// Controls time between troop drops.
	/// </summary>
	private float soldierchecktime = 1f;

	/// <summary>
	/// True when there is no soldiers to drop.
	/// </summary>
	private bool noSoldiersToDrop;

	/// <summary>
	/// True when mission is complete.
	/// </summary>
	internal bool missionIsComplete;

	private AboardSection tempAboardSection;

	public bool returnToIntro = true;

	/// <summary>
	/// Gets the list of soldier inside the transport.
	/// </summary>
	internal List<DutyCommando> soldiers = new List<DutyCommando> ();

	public bool jumpToBoardSystem = true;
	public float dropDistance = 14f;
	private int aliveSoldiers = 1;
	private float interval = 4f;

	EnemyUnit enemyUnit;

	internal float boidTopSpeed = 1f;

	private float intv = -1;

	public override void Awake ()
	{
		base.Awake ();
	}

	/// <summary>
	/// Requires rigPoints to hold at least one entry. Seats past the end of rigPoints all sit on
	/// rigPoints[0] while availableSeat keeps counting.
	/// </summary>
	public void addTroop (GameObject soldier)
	{
		DutyCommando dc = soldier.GetComponent<DutyCommando> ();
		dc.setStateNumb ();
		dc.boid.working = false;
		dc.troopTransport = this;
		dc.dropParachuteItemOnly = true;
		dc.transform.parent = transform;
		if (availableSeat >= rigPoints.Length)
			dc.transform.position = rigPoints [0].transform.position;
		else
			dc.transform.position = rigPoints [availableSeat].transform.position;
		availableSeat++;
		numSoldiers++;
		soldiers.Add (dc);
	}

	/// <summary>
	/// Sets truck and troopTransport to complete the mission.
	/// </summary>
	/// <param name="numDrops">Number drops.</param>
	public void setUpForMission (int numDrops)
	{
		layDrops (numDrops);
	}

	/// <summary>
	/// Lays the drops.
	/// </summary>
	/// <param name="numDrops">Number of troop to drop.</param>
	public void layDrops (int numDrops)
	{
		int index = 0;
		int base_invalid_idx = 0;
		float distanceFromTruckPerDrop = 2;
		for (int i = 0; i < numDrops; i++) {
			GameObject sol = GameObject.Instantiate (soldier);
			DutyCommando dc = sol.GetComponent<DutyCommando> ();
			dc.setStateNumb ();
			dc.troopTransport = this;
			dc.dropParachuteItemOnly = true;
			dc.transform.parent = transform;
			// Soldier i takes rig point i, and extras share point 0. With 6 drops and 4 points,
			// soldiers 4 and 5 both sit on point 0.
			dc.transform.position = rigPoints [i < rigPoints.Length ? i : 0].transform.position;
			numSoldiers++;
			soldiers.Add (dc);
		}
	}

	/// <summary>
	/// Transport has taken a hit.
	/// </summary>
	public override void charWasDamaged ()
	{
		base.charWasDamaged ();
		hullBouncer.getBounce ();
	}

	public virtual void troopWasHit ()
	{
		driver.setBouncy ();
		hullBouncer.getBounce ();
	}

	public override void updateGeneral ()
	{	
		// checkCargo recounts aliveSoldiers every update, and the drop logic gates on that count.
		base.updateGeneral ();
		checkCargo ();
	}

	void OnDrawGizmos ()
	{

	}

	/// <summary>
	/// if "roadCombatMode" is false, this method is called by updateVehicle().
	/// </summary>
	public override void updateGroundSupport ()
	{
		// Runs before the state switch, so base ground support and parked drops still happen while
		// fleeing.
		updateDropOnLocation ();
		if (missionIsComplete) {
			Flee (rDriveData.location.transform.position);
		} else if (groundSupportState == GS_FOLLOW_ROAD) {
			walkOnRoad ();
			// Parking is one-way: nothing here returns the state to follow-road.
			if (targetDistance < 45) {
				groundSupportState = GS_PARKING;
			}
		} else if (groundSupportState == GS_PARKING) {
			walkToPark ();
			justDropOnPlayersVehicle ();
		}
	}

	public override void updateRoadCombat ()
	{
		// After mission completion, base road combat stops running and the transport only steers
		// away from the player vehicle.
		if (!missionIsComplete) { 
			base.updateRoadCombat ();
			updateDropOnVehicle ();
		} else { // Fleeing
			Flee (MapPlayerVehicle.currentVehicle.transform.position);
		}
	}

	/// <summary>
	/// Update called when follow the player as a groundsupport and not on road combat mode.
	/// </summary>
	private void updateDropOnLocation ()
	{
		base.updateGroundSupport ();
		if (aliveSoldiers > 0) {
			if (isParked ()) {
				keepDroppingSoldiers (true);
			}
			// intv is shared with updateDropOnVehicle, so ticking it here shifts that method's
			// once-per-second retarget.
			intv -= Time.deltaTime;
			if (intv < 0) {
				intv = 1f;
			}
		}
	}

	/// <summary>
	/// Drops straight into the nearest aboard section of a parked player vehicle, with no
	/// soldierchecktime pacing.
	/// </summary>
	private void justDropOnPlayersVehicle ()
	{
		if (aliveSoldiers > 0) {
			for (int i = 0; i < rDriveData.location.getParkedVehicles ().Count; i++) {
				PlayerBase playerBase = rDriveData.location.getParkedVehicles () [i].playerBase;
				// The timer ticks once per parked vehicle per frame and resets when it fires. Each
				// 0.25 s window therefore tests at most one vehicle, unless a frame is longer than
				// that.
				dropCheckTime -= Time.deltaTime;
				if (dropCheckTime < 0) {
					dropCheckTime = 0.25f;
					AboardSection aboardSection = playerBase.getNearestAboardSect (transform.position);
					float distToTemp = RU.Dis (transform.position, aboardSection.point2ref.transform.position);
					// A soldier is handed off only within 12 units of the aboard point.
					permitionToDrop = distToTemp < 12;
					if (permitionToDrop) {
						dropNextSoldier (true, aboardSection);
					}
				}
			}
		}
	}

	/// <summary>
	/// Update called in road combat mode to drop troops near the player's vehicle.
	/// </summary>
	private void updateDropOnVehicle ()
	{
		if (aliveSoldiers > 0) {
			intv -= Time.deltaTime;
			// intv starts at -1, so the first call picks a target immediately. target stays null
			// only until then.
			if (intv < 0) {
				intv = 1f;
				target = PlayerBase.getNearestBaseGOPoint (transform.position);
				float distToTarget = RU.Dis (transform.position, target.transform.position);
				// Permission is re-evaluated once per second, but Seek and the drop attempt run
				// every frame in between.
				permitionToDrop = distToTarget < 10;
			}

			if (target != null) {
				driver.Seek (target.transform.position, 1);
				if (permitionToDrop) {
					keepDroppingSoldiers (false);
				}
			}
		}
	}

	/// <summary>
	/// Close from player base. If so, is permitted to drop troops.
	/// </summary>
	/// <returns><c>true</c>, if from player base was closed, <c>false</c> otherwise.</returns>
	private bool closeFromPlayerBase ()
	{
		// The result is cached and recomputed once per second. Between tests the previous answer
		// is returned.
		if (PlayerBase.instance == null)
			return false;
		bool dropAtPlayerBase = false;
		closeTestInterval -= Time.deltaTime;
		if (closeTestInterval < 0) {
			closeTestInterval = 1f;
		} else {
			return lastclose;
		}
		float distance = PlayerBase.getNearestBoidDis (transform.position);
		// 4 units are subtracted before the radius check. With radius 5, a distance of 8.5 becomes
		// 4.5 and counts as close.
		distance -= 4f;
		if (distance < driver.getRadius ()) {
			dropAtPlayerBase = true;
		}
		lastclose = dropAtPlayerBase;
		return dropAtPlayerBase;
	}

	/// <summary>
	/// Check if this transport has soldiers onboard. If not, the mission is complete and the transport disapear.
	/// </summary>
	private void checkCargo ()
	{
		aliveSoldiers = 0;
		// Iterating backwards keeps RemoveAt from skipping entries. Null entries are kept but not
		// counted as alive.
		for (int i = soldiers.Count - 1; i >= 0; i--) {
			if (soldiers [i] == null) {
				continue;
			}
			if (soldiers [i].isAlive) {
				aliveSoldiers++;
			} else {
				soldiers.RemoveAt (i);
			}
		}
		// An empty list also counts as zero alive and completes the mission. missionComplete
		// tolerates being called every update.
		if (aliveSoldiers <= 0) {
			missionComplete ();
		}
	}

	private Tiledata getTD (Vector3 pos)
	{
		// Builds a tile at index 0,0 whose vector3 is pos in the base tilemap's local space.
		return new Tiledata (0, 0) {
			tilemapRef = MainGame.getBaseTilemapData (),
			vector3 = MainGame.getBaseTilemapData ().transform.InverseTransformPoint (pos)
		};
	}

	private void setNoSoldierToDrop ()
	{
		// The guard makes sure the 6-second Destroy is scheduled only once.
		if (!noSoldiersToDrop) {
			noSoldiersToDrop = true;
			Destroy (gameObject, 6);
		}
	}

	public void keepDroppingSoldiers (bool onLocation)
	{		
		// Drops at most one soldier per second. soldierchecktime starts at 1, so the first drop
		// comes one second after parking or permission.
		soldierchecktime -= Time.deltaTime;
		if (soldierchecktime < 0) {
			soldierchecktime = 1f;
			if (aliveSoldiers > 0) {
				dropNextSoldier (onLocation);
			}
		}
	}

	/// <summary>
	/// Marks the mission as complete and schedules the transport's removal.
	/// </summary>
	public virtual void missionComplete ()
	{
		// Destroy is scheduled only on the first call. Later calls just keep the flag set.
		if (!missionIsComplete) {
			Destroy (gameObject, 7);
		}
		missionIsComplete = true;
	}

	internal void dropNextSoldier (bool onLocation)
	{
		AboardSection asb = null;
		// On location, the aboard section stays null, so the soldier jumps out along a tile path
		// instead of boarding.
		if (!onLocation) {
			asb = StageManag.getNearestAboardSection (transform.position);
		}
		dropNextSoldier (onLocation, asb);
	}

	internal void dropNextSoldier (bool onLocation, AboardSection aboardSection)
	{
		// Always hands off the last soldier in the list. A null or dead tail entry is removed and
		// used up as this call's drop, with no other soldier dropped.
		if (soldiers.Count > 0) {
			if (soldiers [soldiers.Count - 1] == null) {
				soldiers.RemoveAt (soldiers.Count - 1);
				return;
			}
			DutyCommando db = soldiers [soldiers.Count - 1];
			if (!db.isAlive) {
				soldiers.RemoveAt (soldiers.Count - 1);
				return;
			}
			db.setStateWalk ();
			db.troopTransport = null;
			db.boid.working = true;

			//if aboardsection:
			if (aboardSection != null) {
				db.boid.working = true;
				aboardSection.aboardThis (db);
			} else {
				Vector3 forward = db.transform.right * 3;
				if (!TilemapUtilities.getTiledataFromWorldPos (db.transform.position + forward).isWalkable ()) {
					// Returns before RemoveAt, so this soldier stays at the tail and is retried on
					// the next tick. The state changes above have already been applied to it.
					return;
				}
				List<Tiledata> pathtd = TilemapUtilities.getTilemapJumpPath (db, forward);
				db.boid.working = true;
				db.goToPath (pathtd);
			}

			// Soldiers dropped on location join the HQ patrol. This requires an Enemy_BasePatrol
			// component on the soldier.
			if (onLocation) {
				db.tilemapData.registerSoldierToHQ (db.GetComponent<Enemy_BasePatrol> ());
				db.GetComponent<Enemy_BasePatrol> ().getPatrolPoints ();
			}
			// Removed from the cargo only after the hand-off has been issued.
			soldiers.RemoveAt (soldiers.Count - 1);
		}
	}

	internal void registerUnit (EnemyUnit eu)
	{
		enemyUnit = eu;
	}
}	
