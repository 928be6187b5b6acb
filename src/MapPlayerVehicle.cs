using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's vehicle: driven across the world map (world mode), parked at locations while the
/// commandos are out, and attacked on the road (road combat). It carries the player's base
/// (PlayerBase: deck tilemap, aboard sections, boids) and the turret mounts.
/// </summary>
public class MapPlayerVehicle : Vehicle
{
	public static MapPlayerVehicle currentVehicle;
	/// <summary>
	/// True while the player drives the current vehicle on the world map.
	/// </summary>
	public static bool worldMode;

	public PlayerBase playerBase;
	public Boid[] baseBoids = new Boid[0];
	public GameObject[] turrets = new GameObject[0];
	public Sprite[] mapIcon = new Sprite[0];
	public string originalLocation;

	/// <summary>
	/// Below this speed, inside a location's parking area, the vehicle enters the location.
	/// </summary>
	public float parkingSpeed = 1.5f;
	public float bumpSlowDown = 0.75f;
	public float gameOverDelay = 3f;

	PlayerVehicleController controller;
	Rigidbody rigid;
	List<RoadPatrol> attackers = new List<RoadPatrol>();
	Vector3 lastPosition;
	float speed;
	bool killed;
	bool outOfParking;

	int combatState;
	const int COMBAT_OFF = 0;
	const int COMBAT_INIT = 1;
	const int COMBAT_ON = 2;

	public override void Awake()
	{
		base.Awake();
		controller = GetComponent<PlayerVehicleController>();
		rigid = GetComponent<Rigidbody>();
		if (playerBase == null)
		{
			playerBase = GetComponentInChildren<PlayerBase>();
		}
		if (baseBoids.Length == 0 && playerBase != null && playerBase.baseBoids != null)
		{
			baseBoids = playerBase.baseBoids;
		}
		lastPosition = transform.position;

		//a vehicle placed at a location registers itself as one of the player's vehicles
		Location location = GetComponentInParent<Location>();
		if (location != null && GameData.instance != null && GameData.instance.playerData != null && !GameData.instance.currentVehicles.Contains(this))
		{
			GameData.instance.registerVehicle(this, location);
		}
	}

	public static void initializeMainVehicle(MapPlayerVehicle vehicle)
	{
		currentVehicle = vehicle;
		if (vehicle == null)
		{
			return;
		}
		if (vehicle.playerBase != null)
		{
			vehicle.playerBase.initAsMain(vehicle);
		}
		if (GameData.instance != null && !GameData.instance.currentVehicles.Contains(vehicle))
		{
			GameData.instance.currentVehicles.Add(vehicle);
		}
	}

	public static bool onWorldMode()
	{
		return worldMode && currentVehicle != null;
	}

	public static bool roadCombatReady()
	{
		return currentVehicle != null && currentVehicle.combatState == COMBAT_ON;
	}

	public static Quaternion getRoadCombatRotation()
	{
		if (currentVehicle == null)
		{
			return Quaternion.identity;
		}
		return currentVehicle.transform.rotation;
	}

	public static Vector3 getRoadCombatDir()
	{
		if (currentVehicle == null)
		{
			return Vector3.forward;
		}
		return currentVehicle.transform.forward;
	}

	/// <summary>
	/// The vehicle rammed something: it loses some of its speed.
	/// </summary>
	public static void bumpedIntoRunnable()
	{
		if (currentVehicle == null || currentVehicle.rigid == null)
		{
			return;
		}
		if (currentVehicle.controller != null)
		{
			currentVehicle.controller.bumbedIntoRunnable();
		}
		else
		{
			currentVehicle.rigid.velocity *= currentVehicle.bumpSlowDown;
		}
	}

	public override void Update()
	{
		updateSpeed();
		if (motor != null)
		{
			base.Update();
		}
		else
		{
			CalculateFrustum();
			rcModeDirection = Vector3.zero;
		}

		if (this != currentVehicle || killed)
		{
			return;
		}
		if (combatState == COMBAT_INIT && combatRoutinesAreReady())
		{
			combatState = COMBAT_ON;
		}
		if (worldMode && combatState == COMBAT_OFF)
		{
			drive();
			checkForLocationToEnter();
		}
	}

	void updateSpeed()
	{
		if (rigid != null && !rigid.isKinematic)
		{
			speed = Vector3.Dot(rigid.velocity, transform.forward);
		}
		else if (Time.deltaTime > 0)
		{
			speed = Vector3.Dot(transform.position - lastPosition, transform.forward) / Time.deltaTime;
		}
		lastPosition = transform.position;
	}

	void drive()
	{
		if (controller == null)
		{
			return;
		}
		float throttle = ZLInput.getVerticalAxis();
		controller.setSteerInput(ZLInput.GetHorizontalAxis());
		controller.throttleInput(throttle);
		controller.handbrakeInput(throttle == 0 ? 1 : 0);
	}

	/// <summary>
	/// Once the vehicle has been out of every parking area, stopping in one enters its location.
	/// </summary>
	void checkForLocationToEnter()
	{
		Location parking = getParkingLocation();
		if (parking == null)
		{
			outOfParking = true;
			return;
		}
		parking.drawParkingArea(true);
		if (outOfParking && Mathf.Abs(speed) <= parkingSpeed)
		{
			outOfParking = false;
			WorldTravelSystem.enterLocation(parking);
		}
	}

	Location getParkingLocation()
	{
		if (WorldSection.currentSection == null)
		{
			return null;
		}
		LocationData[] locations = WorldSection.currentSection.locationData;
		for (int i = 0; i < locations.Length; i++)
		{
			Location location = locations[i] == null ? null : locations[i].location;
			if (location != null && location.parkingAreas != null && location.getParkData(transform.position) != null)
			{
				return location;
			}
		}
		return null;
	}

	bool combatRoutinesAreReady()
	{
		if (playerBase == null)
		{
			return true;
		}
		CommandoInOutRoutines routines = playerBase.GetComponent<CommandoInOutRoutines>();
		return routines == null || routines.commandosAreIddleAndReady();
	}

	public bool isParking()
	{
		return getParkingLocation() != null;
	}

	public float getSpeed()
	{
		return speed;
	}

	public bool onRoadCombat()
	{
		return combatState != COMBAT_OFF;
	}

	/// <summary>
	/// Road combat starts: the vehicle stops being driven and its commandos go to their posts;
	/// the combat is ready once they are there.
	/// </summary>
	internal void enableCombatMode()
	{
		combatState = COMBAT_INIT;
		worldMode = false;
		if (controller != null)
		{
			controller.throttleInput(0);
			controller.setSteerInput(0);
		}
		if (playerBase != null && playerBase.GetComponent<CommandoInOutRoutines>() != null)
		{
			if (PlayerBase.instance != playerBase)
			{
				playerBase.initAsMain(this);
			}
			PlayerBase.sendCommandosToCombatHell();
		}
	}

	/// <summary>
	/// The commandos are back inside: the base unlinks from the ground it stood on, the location is
	/// left and the vehicle drives the world again.
	/// </summary>
	public void disableCombatMode()
	{
		combatState = COMBAT_OFF;
		attackers.Clear();
		if (playerBase != null && PlayerBase.instance == playerBase && playerBase.tilemap != null)
		{
			PlayerBase.enableCombatMode(false);
		}
		WorldTravelSystem.leaveLocation();
		worldMode = true;
	}

	public List<RoadPatrol> currentAttackers()
	{
		attackers.RemoveAll(a => a == null);
		return attackers;
	}

	public void addAttacker(RoadPatrol roadPatrol)
	{
		if (!attackers.Contains(roadPatrol))
		{
			attackers.Add(roadPatrol);
		}
	}

	public void removeAttacker(RoadPatrol roadPatrol)
	{
		attackers.Remove(roadPatrol);
	}

	public int getNumTurrets()
	{
		return turrets.Length;
	}

	public GameObject geTurret(int index)
	{
		return turrets[index];
	}

	public float getNearestBoidDis(Vector3 position)
	{
		float nearest = Vector3.Distance(position, transform.position);
		for (int i = 0; i < baseBoids.Length; i++)
		{
			if (baseBoids[i] == null)
			{
				continue;
			}
			float d = Vector3.Distance(position, baseBoids[i].transform.position) - baseBoids[i].radius;
			if (d < nearest)
			{
				nearest = d;
			}
		}
		return nearest;
	}

	/// <summary>
	/// The vehicle was destroyed: it stops, and if it was the player's, the game is over and the
	/// last saved game loads after gameOverDelay.
	/// </summary>
	public void setKilled()
	{
		if (killed)
		{
			return;
		}
		killed = true;
		if (controller != null)
		{
			controller.throttleInput(0);
			controller.disable();
		}
		if (this == currentVehicle && WorldTravelSystem.lockGameOver())
		{
			Invoke("gameOver", gameOverDelay);
		}
	}

	void gameOver()
	{
		GameData.loadSavePoint();
	}
}
