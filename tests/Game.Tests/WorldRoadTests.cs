/*
 * Lays road nodes and connections, then checks road meshes, vehicles kept on the road, patrols
 * that spot and chase the player's car, and the road combat in which a platoon's squads come at
 * the player's base. The constructor clears the world state and the world-mode, platoon,
 * player-base and troop-manager singletons. Road, Patrol, WorldMode, Hud, Base and SquadOf build
 * these pieces, and Near compares positions within 1 cm.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Roads, road patrols and road combat (jobs J6-J8 of jobs/B.md).
public class WorldRoadTests
{
	public WorldRoadTests()
	{
		Host.Reset();
		WorldTests.WorldReset();
		SS_WorldMode.instance = null;
		Platoon.instance = null;
		PlayerBase.instance = null;
		TroopManager.instance = null;
	}

	internal static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	// What every soldier and enemy vehicle needs from the scene: the main camera and the health bar prefab.
	internal static void Stage()
	{
		new GameObject("LayerData").AddComponent<LayerData>();
		new GameObject("TilemapUtilities").AddComponent<TilemapUtilities>();
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<UnityEngine.UI.Image>();
		Resources.Add("HUD/player signs/NwHealthBar", bar);
	}

	// An enemy road vehicle prefab: its driver (Vehicle) with a motor, and its soldier part (VehicleBehaviour).
	internal static GameObject EnemyCar(string name)
	{
		GameObject car = Host.Asset(name);
		car.AddComponent<Vehicle>().motor = car.AddComponent<Motor>();
		car.GetComponent<Vehicle>().vehicleType = Vehicle.VehicleType.Assault;
		car.AddComponent<VehicleBehaviour>().isEnemy = true;
		car.AddComponent<PlatoonReg>().strenghtValue = 40;
		return car;
	}

	// Two road nodes 100 apart along x with the road from A's right exit to B's left one, laid in the editor.
	static RoadNodeConnection Road(out RoadNode a, out RoadNode b)
	{
		GameObject roads = new GameObject("Roads");
		// Both nodes and the connection exist before the roads object activates, which is when the
		// tests expect the mesh to be built.
		roads.SetActive(false);
		a = WorldTests.Node("A", Vector3.zero, roads.transform);
		b = WorldTests.Node("B", new Vector3(100, 0, 0), roads.transform);
		// The road leaves A by exit 2.
		RoadNodeConnection road = WorldTests.Connect(a, 2, b);
		roads.SetActive(true);
		return road;
	}

	[Fact]
	public void RoadLaidBetweenTwoNodesIsMeshedWhenItsSceneLoadsAndLeadsVehiclesAlongIt()
	{
		RoadNode a, b;
		RoadNodeConnection road = Road(out a, out b);

		Vector3[] strip = road.GetComponent<MeshFilter>().sharedMesh.vertices;
		// 26 vertices form 13 left/right pairs, 2 m either side of the centre line. The strip
		// starts 4 m past A (x 4) and ends 4 m short of B (x 96).
		Assert.Equal(26, strip.Length);
		Near(new Vector3(4, 0, 2), strip[0]);
		Near(new Vector3(4, 0, -2), strip[1]);
		Near(new Vector3(96, 0, 2), strip[24]);
		Near(new Vector3(96, 0, -2), strip[25]);
		// Each node shows one active tile: A's tile 3 and B's tile 2.
		Assert.True(a.nodeTiles[3].activeSelf && b.nodeTiles[2].activeSelf);
		Assert.Single(System.Array.FindAll(a.nodeTiles, t => t.activeSelf));

		// A vehicle at x 25 heading for B seeks x 45.17, 20.17 m ahead. Mirrored from x 75 heading
		// for A, it seeks x 54.83.
		Near(new Vector3(45.17f, 0, 0), RoadNodeUtils.GetSeekPoint(a, b, new Vector3(25, 0, 0)));
		Near(new Vector3(54.83f, 0, 0), RoadNodeUtils.GetSeekPoint(b, a, new Vector3(75, 0, 0)));
		Near(Vector3.back, road.bspline.GetOrientation3D(0.5f, Vector3.back) * Vector3.up);
	}

	[Fact]
	public void RefreshedRoadTurnsItsMeshEndAcrossTheEndNodesExit()
	{
		RoadNode a, b;
		RoadNodeConnection road = Road(out a, out b);
		// With endDir 0, the last vertex pair lies across x at z 4, 2 m either side of B's x, so
		// the strip now ends 4 m to B's +z side.
		road.endDir = 0;

		road.refreshRoad();

		Vector3[] strip = road.GetComponent<MeshFilter>().sharedMesh.vertices;
		Near(new Vector3(98, 0, 4), strip[24]);
		Near(new Vector3(102, 0, 4), strip[25]);
	}

	[Fact]
	public void RoadEditorRefusesATakenExitAndRoadsHoldVehiclesWithinTheirWidth()
	{
		RoadNode a, b;
		RoadNodeConnection road = Road(out a, out b);
		RoadNode c = WorldTests.Node("C", new Vector3(-100, 0, 0), null), d = WorldTests.Node("D", new Vector3(-100, 0, 50), null);

		Assert.NotNull(WorldTests.Connect(c, 2, a));
		// C takes A's free slot, after which D's connection into A is refused and returns null.
		// The change moves A's active tile from 3 to 5.
		Assert.Null(WorldTests.Connect(d, 2, a));
		Assert.Equal(c, a.roadsIn[3]);
		Assert.True(a.nodeTiles[5].activeSelf && !a.nodeTiles[3].activeSelf);
		// B has only one connection, so its random pick must be that road.
		Assert.Equal(road, b.getRandomConnectedNode());

		GameObject stray = new GameObject("Stray");
		stray.transform.position = new Vector3(50, 0, 10);
		// A vehicle 10 m off the road is pulled back to its 2 m edge. One already inside, at z -1,
		// is left where it is.
		RoadNodeUtils.forceToStayOnRoad(stray, a, b);
		Assert.InRange(stray.transform.position.z, 1.9f, 2f);
		stray.transform.position = new Vector3(30, 0, -1);
		RoadNodeUtils.forceToStayOnRoad(stray, b, a);
		Near(new Vector3(30, 0, -1), stray.transform.position);
	}

	// A road patrol on the road from A to B: its lead vehicle at x=20 looks along the road (+x).
	static RoadPatrol Patrol(RoadNode a, RoadNode b)
	{
		GameObject lead = Object.Instantiate(EnemyCar("Jeep"), new Vector3(20, 0, 0), Quaternion.Euler(0, 90, 0));
		GameObject go = new GameObject("Patrol");
		// The patrol is built inactive so the lead, members and both nodes are set before it
		// activates.
		go.SetActive(false);
		go.transform.position = new Vector3(20, 0, 0);
		RoadPatrol patrol = go.AddComponent<RoadPatrol>();
		patrol.leadMember = lead.GetComponent<Vehicle>();
		patrol.members = new List<Vehicle>();
		patrol.nodeFrom = a;
		patrol.nodeTo = b;
		go.SetActive(true);
		return patrol;
	}

	// The world mode stage with its road combat stage.
	static SS_RoadCombat WorldMode()
	{
		GameObject go = new GameObject("WorldMode");
		// Both stages are built inactive. The road combat stage stays inactive until combat
		// starts, which the tests read from activeSelf.
		go.SetActive(false);
		GameObject stage = new GameObject("RoadCombat");
		stage.SetActive(false);
		SS_RoadCombat combat = stage.AddComponent<SS_RoadCombat>();
		go.AddComponent<SS_WorldMode>().roadCombat = combat;
		go.SetActive(true);
		return combat;
	}

	[Fact]
	public void PatrolThatSpotsTheSlowPlayerChasesItAndStartsRoadCombat()
	{
		Stage();
		RoadNode a, b;
		Road(out a, out b);
		RoadPatrol patrol = Patrol(a, b);
		SS_RoadCombat combat = WorldMode();
		MapPlayerVehicle car = WorldTests.Car(new Vector3(50, 0, 0));

		Host.Frame();
		// The car at x 50 lies ahead of the lead at x 20 facing +x. It is listed as attacked on
		// the first frame, and by the second frame world mode is off, road combat is running and
		// the patrol's state is 6.
		Assert.Contains(patrol, car.currentAttackers());
		Host.Frame();

		Assert.False(MapPlayerVehicle.worldMode);
		Assert.True(combat.gameObject.activeSelf && !combat.isDone);
		Assert.Equal(6, patrol.state);
	}

	[Fact]
	public void PatrolIgnoresAPlayerBehindItOrOnAnotherLayerAndLetsAFastOneGo()
	{
		Stage();
		RoadNode a, b;
		Road(out a, out b);
		RoadPatrol patrol = Patrol(a, b);
		SS_RoadCombat combat = WorldMode();
		// A car at x -10 is behind the lead and is ignored. A lead on the Water layer ignores it
		// too, even ahead of it.
		MapPlayerVehicle car = WorldTests.Car(new Vector3(-10, 0, 0));

		Host.Frame();
		Assert.Empty(car.currentAttackers());
		patrol.leadMember.boidLayer = Vehicle.BoidLayer.Water;
		car.transform.position = new Vector3(50, 0, 0);
		Host.Frame();
		Assert.Empty(car.currentAttackers());

		patrol.leadMember.boidLayer = Vehicle.BoidLayer.Ground;
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		car.GetComponent<Rigidbody>().velocity = new Vector3(30, 0, 0);
		// Driving along the road at 30 m/s, the car is chased briefly but no combat starts. After
		// 5 s more, the chase is dropped and the patrol's state returns to 0.
		Host.Run(0.5f);
		Assert.Contains(patrol, car.currentAttackers());
		Assert.True(MapPlayerVehicle.worldMode && !combat.gameObject.activeSelf);
		Host.Run(5);
		Assert.Empty(car.currentAttackers());
		Assert.Equal(0, patrol.state);
	}

	// The hud and controls a stage runs with (CommandoControl here only answers pause and cutscene questions).
	internal static GameHud Hud()
	{
		GameObject mouse = new GameObject("MouseCursor");
		mouse.AddComponent<RectTransform>();
		mouse.AddComponent<MouseCursorSprite>();
		GameObject control = new GameObject("CommandoControl");
		// CommandoControl is added disabled, and the GameHud is built inactive so its references
		// are filled in before it activates.
		control.SetActive(false);
		control.AddComponent<CommandoControl>().enabled = false;
		control.SetActive(true);
		GameObject go = new GameObject("GameHud");
		go.SetActive(false);
		GameHud hud = go.AddComponent<GameHud>();
		hud.charHud = new GameObject("CharHud").AddComponent<RectTransform>();
		hud.objectiveRef = new GameObject("Objective");
		hud.itemFoundPopupRef = new GameObject("ItemFound");
		hud.objectiveBar = new GameObject("ObjectiveBar").AddComponent<StageObjectiveBar>();
		hud.objectiveBar.text = hud.objectiveBar.gameObject.AddComponent<UnityEngine.UI.Text>();
		hud.objectiveBar.imagebar = hud.objectiveBar.gameObject.AddComponent<UnityEngine.UI.Image>();
		go.SetActive(true);
		return hud;
	}

	// The player's base aboard the truck, with the zones where enemy squads come in front of it and behind it.
	internal static PlayerBase Base()
	{
		GameObject go = new GameObject("Base");
		PlayerBase playerBase = go.AddComponent<PlayerBase>();
		playerBase.tilemap = go.AddComponent<TilemapData>();
		playerBase.baseBoids = new Boid[0];
		playerBase.frontDeployZone = new GameObject("Front").AddComponent<BoxCollider>();
		playerBase.frontDeployZone.transform.SetParent(go.transform);
		playerBase.frontDeployZone.transform.position = new Vector3(0, 0, 30);
		playerBase.frontDeployZone.size = new Vector3(20, 1, 10);
		// The back zone is a copy of the 20 x 10 front zone, placed 30 m behind the base instead
		// of 30 m in front.
		playerBase.backDeployZone = Object.Instantiate(playerBase.frontDeployZone, new Vector3(0, 0, -30), Quaternion.identity, go.transform);
		return playerBase;
	}

	static GameObject SquadOf(params EnemyUnit.Type[] types)
	{
		GameObject go = Host.Asset("Squad");
		Squad squad = go.AddComponent<Squad>();
		squad.units = new List<EnemyUnit>();
		foreach (EnemyUnit.Type type in types)
			squad.units.Add(new EnemyUnit { type = type, coord = new Vector2(0, 10 * squad.units.Count) });
		return go;
	}

	[Fact]
	public void PlatoonSpendsItsCreditsOnASquadThatDrivesAtThePlayerAndReleasesItsVehicles()
	{
		Stage();
		GameHud hud = Hud();
		WorldTests.Car(Vector3.zero, Base());
		TroopManager troops = new GameObject("Troops").AddComponent<TroopManager>();
		troops.LightVehicleRef = EnemyCar("Buggy");
		GameObject go = new GameObject("Platoon");
		go.SetActive(false);
		Platoon platoon = go.AddComponent<Platoon>();
		platoon.startMoney = 100;
		platoon.squadsToSort = new List<GameObject> { SquadOf(EnemyUnit.Type.LightVehicle) };
		go.SetActive(true);

		platoon.init();
		Host.Frame();

		// Buying one light-vehicle squad leaves 70 of the starting 100 credits. The buggy appears
		// 55 m from the base along z, locked to squad control. After 1.5 s it is released and
		// within 40 m of the base.
		Assert.Equal(70f, platoon.currentMoney, 3);
		Assert.Equal("Enemy force", hud.objectiveBar.text.text);
		VehicleBehaviour buggy = Object.FindObjectOfType<VehicleBehaviour>();
		Assert.Equal(55f, Mathf.Abs(buggy.transform.position.z), 3);
		Assert.True(buggy.lockedToSquadControl);
		Host.Run(1.5f);
		Assert.False(buggy.lockedToSquadControl);
		Assert.True(Mathf.Abs(buggy.transform.position.z) < 40);
		Object.Destroy(buggy.gameObject);
		Host.Run(0.1f);
		// Once its only vehicle is destroyed, the squad is gone within 0.1 s.
		Assert.Null(Object.FindObjectOfType<Squad>());
	}

	[Fact]
	public void RoadCombatHidesTheChasingPatrolAndSendsItsVehiclesBackInSquads()
	{
		Stage();
		Hud();
		RoadNode a, b;
		Road(out a, out b);
		RoadPatrol patrol = Patrol(a, b);
		GameObject member = Object.Instantiate(EnemyCar("Truck"), new Vector3(10, 0, 0), Quaternion.identity);
		patrol.members.Add(member.GetComponent<Vehicle>());
		SS_RoadCombat combat = WorldMode();
		GameObject go = new GameObject("Platoon");
		go.SetActive(false);
		combat.platoon = go.AddComponent<Platoon>();
		combat.platoon.squadsToSort = new List<GameObject> { SquadOf(EnemyUnit.Type.LightVehicle) };
		PlayerBase playerBase = Base();
		WorldTests.Car(new Vector3(50, 0, 0), playerBase);

		Host.Run(1);

		// After a second of chase, exactly one of the patrol's two vehicles remains active, moved
		// under the player base, with its motor in road combat mode.
		GameObject[] sent = System.Array.FindAll(new[] { patrol.leadMember.gameObject, member }, v => v.activeSelf);
		Assert.Single(sent);
		Assert.Equal(playerBase.transform, sent[0].transform.parent);
		Assert.True(sent[0].GetComponent<Motor>().onRoadCombatMode);

		patrol.leadMember.GetComponent<VehicleBehaviour>().isAlive = false;
		member.GetComponent<VehicleBehaviour>().isAlive = false;
		// With both vehicles dead, combat ends and world mode returns. Both vehicles become active
		// again and the patrol's state is 5.
		Host.Run(0.1f);
		Assert.True(MapPlayerVehicle.worldMode && !combat.gameObject.activeSelf);
		Assert.True(patrol.leadMember.gameObject.activeSelf && member.activeSelf);
		Assert.Equal(5, patrol.state);
	}

	[Fact]
	public void ChasingPatrolPassesTheLeadToAMemberAndDisbandsWhenNoVehicleIsLeft()
	{
		Stage();
		RoadNode a, b;
		Road(out a, out b);
		RoadPatrol patrol = Patrol(a, b);
		Vehicle member = Object.Instantiate(EnemyCar("Truck"), new Vector3(10, 0, 0), Quaternion.identity).GetComponent<Vehicle>();
		patrol.members.Add(member);
		WorldTests.Car(new Vector3(50, 0, 0));
		Host.Frame();

		Object.Destroy(patrol.leadMember.gameObject);
		Host.Run(0.1f);
		// When the lead is destroyed, the member takes over. When the last vehicle goes too, the
		// patrol object is destroyed, which Unity's equality reports as null.
		Assert.Equal(member, patrol.leadMember);
		Object.Destroy(member.gameObject);
		Host.Run(0.1f);
		Assert.True(patrol == null);
	}

	[Fact]
	public void PatrolWhoseLeaderDiedCountsOnlyLiveVehiclesAndItsNewLeaderGivesChase()
	{
		Stage();
		RoadNode a, b;
		Road(out a, out b);
		RoadPatrol patrol = Patrol(a, b);
		Vehicle member = Object.Instantiate(EnemyCar("Truck"), new Vector3(10, 0, 0), Quaternion.Euler(0, 90, 0)).GetComponent<Vehicle>();
		patrol.members.Add(member);
		MapPlayerVehicle car = WorldTests.Car(new Vector3(-10, 0, 0));
		Host.Frame();
		Object.Destroy(patrol.leadMember.gameObject);
		Host.Frame();

		List<BaseDuty> soldiers = new List<BaseDuty>();
		patrol.addSoldiersToList(soldiers);
		// After the leader is destroyed, only the surviving member's soldier is added to the list.
		Assert.Equal(new[] { member.GetComponent<BaseDuty>() }, soldiers);

		car.transform.position = new Vector3(50, 0, 0);
		// The member, now leading at x 10 and facing +x, spots the car moved ahead to x 50.
		Host.Frame();
		Assert.Equal(member, patrol.leadMember);
		Assert.Contains(patrol, car.currentAttackers());
	}
}
