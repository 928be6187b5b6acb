using UnityEngine;
using System.Collections.Generic;

public class SS_LocationBase : StageScript
{
	public MissionList currentMission;
	public List<MapPlayerVehicle> vehicles = new List<MapPlayerVehicle>();
	public float vehiclesCheckInterval = 0.5f;

	Location location;
	TilemapData tilemap;
	ReinforcementSystem reinforcementSystem;
	bool missionRunning;
	float vehiclesCheck;

	public override void Awake()
	{
		base.Awake();
		location = GetComponentInParent<Location>();
		tilemap = GetComponent<TilemapData>();
		reinforcementSystem = GetComponent<ReinforcementSystem>();
		if (currentMission == null)
		{
			currentMission = GetComponentInChildren<MissionList>();
		}
	}

	public override void Start()
	{
		base.Start();
		//the mission list is read from the saved game at once, so the map and the save file can read it
		if (GameData.instance != null && DD_WorldManager.instance != null)
		{
			updateMissionData();
		}
		refreshVehicles();
	}

	//the player enters this location: its mission starts
	public override void init()
	{
		base.init();
		refreshVehicles();
		if (reinforcementSystem != null)
		{
			reinforcementSystem.initAmbush();
		}
		if (currentMission == null || location == null)
		{
			return;
		}
		updateMissionData();
		if (location.onLine)
		{
			currentMission.initMission(tilemap, location, reinforcementSystem);
			missionRunning = true;
		}
	}

	//the player leaves this location; the location itself stays in the world
	public override void disable()
	{
		endMission();
	}

	//the game starts here: the squad is placed around the location's spawn point
	public void initGameAtThisLocation(Vector3 spawnPosition)
	{
		refreshVehicles();
		if (CommandoControl.instance == null)
		{
			Debug.Log("no CommandoControl to place the squad at " + name);
			return;
		}
		int squadSize = Mathf.Min(GameData.getCurrentSquad().Count, CommandoControl.instance.comandos.Length);
		for (int i = 0; i < squadSize; i++)
		{
			Vector3 localPos = tilemap.transform.InverseTransformPoint(spawnPosition + Vector3.right * i);
			CommandoControl.instance.createCommandoFromPlayerDataToTilemap(i, localPos, tilemap);
		}
	}

	public void setReinforcementPower(float power)
	{
		if (reinforcementSystem != null)
		{
			reinforcementSystem.setReinforcementPower(power);
		}
	}

	//the location was taken: its enemy operation stops
	public void triggerDisableOperation()
	{
		if (reinforcementSystem != null)
		{
			reinforcementSystem.ambushTriggered = false;
			reinforcementSystem.enabled = false;
		}
		EnemyHQ enemyHQ = GetComponent<EnemyHQ>();
		if (enemyHQ != null)
		{
			enemyHQ.turnOff();
		}
		endMission();
	}

	public override void Update()
	{
		base.Update();

		vehiclesCheck -= Time.deltaTime;
		if (vehiclesCheck < 0)
		{
			vehiclesCheck = vehiclesCheckInterval;
			refreshVehicles();
		}

		//the mission list takes the location off line when its mission is complete
		if (missionRunning && !missionWasComplete && !location.onLine)
		{
			setMissionComplete();
		}
	}

	void updateMissionData()
	{
		if (currentMission != null && location != null)
		{
			currentMission.updateMission(tilemap, location, reinforcementSystem);
		}
	}

	void endMission()
	{
		if (missionRunning)
		{
			missionRunning = false;
			currentMission.endMission();
		}
	}

	//the player's vehicles parked at this location
	void refreshVehicles()
	{
		vehicles.Clear();
		if (location == null || location.parkingAreas == null)
		{
			return;
		}
		MapPlayerVehicle[] all = FindObjectsOfType<MapPlayerVehicle>();
		for (int i = 0; i < all.Length; i++)
		{
			if (location.isParkable(all[i]))
			{
				vehicles.Add(all[i]);
			}
		}
	}
}
