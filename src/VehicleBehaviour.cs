/*
 * Wraps a Vehicle driver with a small behaviour state machine: Update runs updateGeneral and then
 * one virtual per-state hook, which subclasses fill in. Seek and Flee forward targets to the
 * driver and record the distance. getRDriveData, walkOnRoad and walkToPark place and steer the
 * vehicle using reinforcement drive data. Road combat mode picks random targets on the player base
 * unless squad control has locked the vehicle.
 */
using UnityEngine;

public class VehicleBehaviour : BaseSoldier
{
	/// <summary>
	/// Starts at ST_FREE, since both values are -1.
	/// </summary>
	int bState = -1;
	int ST_FREE = -1;
	int ST_GROUND_SUPPORT = 1;
	int ST_ROAD_COMBAT = 2;
	
	/// <summary>
	/// Large default until the first Seek, Flee or walkOnRoad sets a real distance.
	/// </summary>
	internal float targetDistance=999;

	internal Vehicle driver;

	internal ReinforcementDriveData rDriveData;

	/// <summary>
	/// Negative at first, so the first updateRoadCombatStandard call picks a target immediately;
	/// after that a new one is chosen every 7 seconds.
	/// </summary>
	float asInterval = -1;

	AboardSection currentAS;

	internal bool lockedToSquadControl;

	public void enterRoadCombatMode()
	{
		bState = ST_ROAD_COMBAT;
		driver.setToRoadCombatMode();
	}
	public void updateRoadCombatStandard()
	{
		if (!lockedToSquadControl)
        {
            asInterval -= Time.deltaTime;
            if (asInterval < 0)
            {
                //currentAS is the target for roadCombat
                currentAS = PlayerBase.getRandomAboardSection();
                asInterval = 7;
            }

            Seek(currentAS.point2ref.transform.position);
        }
	}

	public void enterGroundSupportMode(RoadNode nodeStart, RoadNode nodeEnd, Location targetLocation)
	{
		bState = ST_GROUND_SUPPORT;
	}

	public override void Awake()
	{
		driver = GetComponent<Vehicle>();
		base.Awake();
	}

	public override void Start()
	{
		base.Start();

	}

	public void Seek(Vector3 pos)
	{
		driver.Seek(pos, 1f);
		targetDistance = RU.Dis(transform.position, pos);
	}
	public void Flee(Vector3 pos)
	{
		Vector3 dir = transform.position-pos;
		// The seek point is the away vector scaled by 50: standing 4 units from pos puts the
		// target 200 units further out on the far side.
		driver.Seek(transform.position + dir*50, 1f);
		targetDistance = RU.Dis(transform.position, pos);
	}

	public void goNearPlayerVehicle()
	{

	}
	public void followRoad()
	{

	}

	public void parkOnDock()
	{

	}

	public void parkOnGround()
	{

	}

	public override void Update()
	{
		base.Update();
		updateGeneral();
		if (bState == ST_FREE)
		{
			updateFree();
		}
		else if (bState == ST_GROUND_SUPPORT)
		{
			updateGroundSupport();
		}
		else if (bState == ST_ROAD_COMBAT)
		{
			updateRoadCombat();
		}
	}

    public virtual void updateGeneral()
    {

    }
	public virtual void updateFree()
	{

	}
	public virtual void updateGroundSupport()
	{

	}
	public virtual void updateRoadCombat()
	{

	}

	internal void getRDriveData(ReinforcementDriveData rdd)
	{
		rDriveData = rdd;
        transform.position = rDriveData.getStartPos();
		transform.parent = rdd.location.transform;
		// The lazy fetch covers calls made while driver is still unset.
		if (driver == null) driver = GetComponent<Vehicle>();
		driver.getRDriveData(rDriveData);

		// Always ends in ground support mode, so Update then dispatches to updateGroundSupport.
		enterGroundSupportMode(rdd.roadNodeStart, rdd.roadNodeEnd, rdd.location);
	}


	public void walkOnRoad()
	{
		targetDistance = RU.Dis(transform.position, rDriveData.roadNodeEnd.transform.position);
		Vector3 p = RoadNodeUtils.GetSeekPoint(rDriveData.roadNodeStart, rDriveData.roadNodeEnd, transform.position);
		Seek(p);
		RU.drawColumn(p, Color.white, 10);
	}
	public void walkToPark()
	{
		RU.drawColumn(transform.position, Color.blue, 6);
		Debug.DrawLine(transform.position, rDriveData.getParkPos(), Color.gray, 1f);
		Seek(rDriveData.getParkPos());
		if (rDriveData.getLocation().isParkable(transform.position))
		{
		}
	}

	internal bool isParked()
	{
		return rDriveData.getLocation().isParkable(transform.position);
	}


	public virtual void releaseToRoadCombat()
	{
		// Clearing the lock lets updateRoadCombatStandard resume picking its own targets.
		lockedToSquadControl = false;

    }

	internal virtual void lockToRoadCombat()
	{
		enterRoadCombatMode();
		lockedToSquadControl = true;
		if (driver == null) driver = GetComponent<Vehicle>();
		driver.setPos();
	}

	public override void charWasDamaged()
	{
		base.charWasDamaged();
        driver.setBouncy();
	}
}
