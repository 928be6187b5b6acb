/*
 * Runs an outpost location through host time: alarms that bring troop transports along its road,
 * reinforcement power that sets how many troops come, and the enemy HQ dispatching guards. The
 * constructor resets the host, the world state and the HQ singleton. Outpost and Soldier build the
 * location and its soldier prefab, and Garrison places guards on the location's stage.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The enemy at a location: reinforcements during an alarm and the enemy HQ (jobs J9-J10 of jobs/B.md).
public class WorldEnemyTests
{
	public WorldEnemyTests()
	{
		Host.Reset();
		WorldTests.WorldReset();
		EnemyHQ.instance = null;
	}

	// An enemy soldier prefab (patrolman): its boid on the tile grid and the help sign it carries.
	internal static GameObject Soldier(string name)
	{
		// Each soldier needs the warning sign and a trigger-sphere WatchArea, both registered
		// under their resource paths before the soldier is built.
		Resources.Add("interface/warningHelpNeeded", Host.Asset("Warning"));
		GameObject watch = Host.Asset("WatchArea");
		watch.AddComponent<SphereCollider>().isTrigger = true;
		watch.AddComponent<SphereWatch>();
		Resources.Add("_misc/WatchArea", watch);
		GameObject go = Host.Asset(name);
		go.AddComponent<TilemapBoid>();
		GameObject rifle = new GameObject("Rifle");
		rifle.transform.SetParent(go.transform);
		rifle.AddComponent<BaseWeapon>();
		go.AddComponent<BaseShooter>();
		Enemy_BasePatrol soldier = go.AddComponent<Enemy_BasePatrol>();
		soldier.isEnemy = true;
		soldier.objPath = new List<GameObject>();
		soldier.spriteType = BaseSoldier.SpriteType.UnitySprite;
		soldier.spriteGameObject = new GameObject("Sprite");
		soldier.spriteGameObject.transform.SetParent(go.transform);
		soldier.spriteGameObject.AddComponent<Animator>();
		return go;
	}

	// An online location on a road, with the reinforcement system and the enemy HQ of its stage.
	static Location Outpost(float reinforcementPower = 0.25f)
	{
		// The road section is built inactive with Gate at (0, 0, 20) and Far at (200, 0, 20),
		// joined from Gate's exit 2, then activated.
		WorldRoadTests.Stage();
		WorldTests.Data();
		GameObject roads = new GameObject("Section");
		roads.SetActive(false);
		WorldSection section = roads.AddComponent<WorldSection>();
		RoadNode gate = WorldTests.Node("Gate", new Vector3(0, 0, 20), roads.transform);
		WorldTests.Connect(gate, 2, WorldTests.Node("Far", new Vector3(200, 0, 20), roads.transform));
		roads.SetActive(true);
		GameObject truck = WorldRoadTests.EnemyCar("Transport");
		// DestroyImmediate removes the VehicleBehaviour at once, before TroopTransport is added in
		// the same frame. The truck gets one seat, parented to it.
		Object.DestroyImmediate(truck.GetComponent<VehicleBehaviour>());
		truck.AddComponent<TroopTransport>().rigPoints = new[] { new GameObject("Seat") };
		truck.GetComponent<TroopTransport>().rigPoints[0].transform.SetParent(truck.transform);
		new GameObject("Hardware").AddComponent<EnemyHardware>().reiforcementVehicle_ground = truck;
		Location outpost = WorldTests.Place("Outpost", Vector3.zero, 25, typeof(ReinforcementSystem), typeof(EnemyHQ));
		outpost.roadNodesNames.Add("Gate");
		outpost.startReinforcementPower = reinforcementPower;
		ReinforcementSystem reinforcements = outpost.GetComponentInChildren<ReinforcementSystem>();
		reinforcements.ambushers = new[] { Soldier("Rifleman") };
		reinforcements.waypoints = new List<GameObject> { new GameObject("Waypoint") };
		section.locationData = new[] { new LocationData { location = outpost } };
		// PostLoad runs only after locationData names the outpost, which was already given Gate as
		// its road node.
		section.PostLoad();
		return outpost;
	}

	[Fact]
	public void AlarmAtTheLocationTheSquadEnteredBringsATransportFullOfTroopsAlongTheRoad()
	{
		Location outpost = Outpost();
		WorldTravelSystem.enterLocation(outpost);
		outpost.setNumAlarms(1);

		// The transport must not exist at 3.9 s but must exist by 4.1 s after the alarm. It is
		// parented to the outpost, placed near x 100 (midway between Gate at x 0 and Far at x
		// 200), and carries a single soldier that the location also lists.
		Host.Run(3.9f);
		Assert.Null(Object.FindObjectOfType<TroopTransport>());
		Host.Run(0.2f);

		TroopTransport transport = Object.FindObjectOfType<TroopTransport>();
		Assert.Equal(outpost.transform, transport.transform.parent);
		Assert.InRange(transport.transform.position.x, 90, 110);
		Assert.Single(transport.soldiers);
		Assert.Equal(transport.transform, transport.soldiers[0].transform.parent);
		Assert.Contains(transport.soldiers[0], outpost.getAttachedSoldiersList());
	}

	static int[] Troops()
	{
		// Counts the live soldiers in each transport (destroyed ones compare equal to null) and
		// sorts the counts so the order in which transports appeared does not matter.
		List<int> troops = new List<TroopTransport>(Object.FindObjectsOfType<TroopTransport>()).ConvertAll(t => t.soldiers.FindAll(s => s != null).Count);
		troops.Sort();
		return troops.ToArray();
	}

	[Fact]
	public void ReinforcementPowerSetsTheTroopsSentWhileTheAlarmStandsAndTheLocationHolds()
	{
		Location outpost = Outpost(2.25f);
		WorldTravelSystem.enterLocation(outpost);
		// No transport comes without an alarm, even after 5 s.
		Host.Run(5);
		Assert.Empty(Troops());

		outpost.setNumAlarms(1);
		Host.Run(4.1f);
		// With power 2.25, the alarm brings two transports carrying 3 and 4 soldiers. Killing one
		// soldier brings a third transport within 2 s, restoring the total of 7.
		Assert.Equal(new[] { 3, 4 }, Troops());
		Object.Destroy(Object.FindObjectOfType<Enemy_BasePatrol>().gameObject);
		Host.Run(2);
		Assert.Equal(3, Troops().Length);
		Assert.Equal(7, System.Linq.Enumerable.Sum(Troops()));

		// Once the location is complete, a killed soldier is not replaced, so the total drops to
		// 6.
		outpost.setLocationComplete(true);
		Object.Destroy(Object.FindObjectOfType<Enemy_BasePatrol>().gameObject);
		Host.Run(2);
		Assert.Equal(6, System.Linq.Enumerable.Sum(Troops()));
	}

	// The location's soldiers, planted on its stage and reporting to its HQ.
	static Enemy_BasePatrol[] Garrison(Location outpost, params Vector3[] places)
	{
		GameObject prefab = Soldier("Guard");
		TilemapData stage = outpost.GetComponentInChildren<TilemapData>();
		Enemy_BasePatrol[] guards = new Enemy_BasePatrol[places.Length];
		for (int i = 0; i < places.Length; i++)
		{
			// Each guard is instantiated at its world position under the location's stage
			// transform.
			guards[i] = Object.Instantiate(prefab, places[i], Quaternion.identity, stage.transform).GetComponent<Enemy_BasePatrol>();
		}
		return guards;
	}

	[Fact]
	public void EnemyHQSendsTheSoldiersNearAnAlarmAfterTheTargetAndHasOneTaunt()
	{
		Location outpost = Outpost();
		Enemy_BasePatrol[] guards = Garrison(outpost, new Vector3(5, 0, 0), new Vector3(20, 0, 0));
		Host.Run(0.5f);
		// Half a second after spawning, exactly one of the two guards is taunting.
		Assert.Single(System.Array.FindAll(guards, g => g.onTaunt()));

		// An alarm at the origin with target (0, 0, 10) and third argument 10 reaches the guard at
		// x 5 but not the one at x 20. Only the nearer guard becomes busy with troopMainState 1.
		outpost.GetComponentInChildren<TilemapData>().getAlarm(Vector3.zero, new Vector3(0, 0, 10), 10);
		Host.Run(0.1f);

		Assert.Equal(1, guards[0].troopMainState);
		Assert.True(guards[0].isBusy() && !guards[1].isBusy());
		Assert.NotEqual(1, guards[1].troopMainState);
	}

	[Fact]
	public void LiberatedLocationsHQNoLongerSendsItsSoldiers()
	{
		Location outpost = Outpost();
		Enemy_BasePatrol[] guards = Garrison(outpost, new Vector3(5, 0, 0));
		WorldTravelSystem.enterLocation(outpost);
		Host.Frame();

		// After the stage is set complete and the squad leaves, the same alarm leaves the guard
		// neither busy nor taunting, even after 6 s.
		outpost.getLocationStageScript().setMissionComplete();
		WorldTravelSystem.leaveLocation();
		outpost.GetComponentInChildren<TilemapData>().getAlarm(Vector3.zero, new Vector3(0, 0, 10), 10);
		Host.Run(6);

		Assert.False(guards[0].isBusy() || guards[0].onTaunt());
	}
}
