/*
 * Builds game worlds in code and checks how the game loads, travels between and runs them: game
 * data, world manager, section scenes, locations, parking areas, road networks and production. The
 * constructor resets the test host and the game's static state before every test, so no singleton
 * or registry carries over from an earlier test. The internal static helpers build scene content
 * the way the game's scenes hold it. Many of them create a GameObject inactive, set its fields and
 * only then activate it, so the components wake with their data already in place. Tests advance
 * time only through Host.Frame and Host.Run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// World sections, locations and their production network (jobs J1-J5 of jobs/B.md).
public class WorldTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so this runs once before every test.
	/// </summary>
	public WorldTests()
	{
		Host.Reset();
		WorldReset();
	}

	/// <summary>
	/// Puts back the static singletons, flags and registries that the world code keeps between
	/// scenes; any test that builds a world relies on starting from these values.
	/// </summary>
	internal static void WorldReset()
	{
		GameData.instance = null;
		GameData.gameFullyLoaded = false;
		// Back to 1 so that a difficulty set by an earlier test, such as the 3 a location's start
		// power gives in the parking test, does not leak into the next one.
		GameData.difficultyLevel = 1;
		DD_WorldManager.instance = null;
		WorldSection.currentSection = null;
		Location.currentLocation = null;
		MapPlayerVehicle.currentVehicle = null;
		MapPlayerVehicle.worldMode = false;
		RoadNode.roadNodes.Clear();
		WorldSectionTravelNode.travelNodes.Clear();
		WorldTravelSystem.getPatrols().Clear();
		WorldTravelSystem.leaveLocation();
		GeneralHud.instance = null;
		CommandoControl.instance = null;
		EnemyHardware.instance = null;
	}

	// The game data object of the boot scene, with the lists the scene serializes.
	internal static GameData Data()
	{
		// Created inactive so that GameData wakes with its player data and shop lists already
		// assigned.
		GameObject go = new GameObject("GameData");
		go.SetActive(false);
		GameData data = go.AddComponent<GameData>();
		data.playerData = new PlayerData();
		data.playerTurrets = new List<GameObject>();
		data.weaponsOnSale = new List<GameObject>();
		data.consumablesOnSale = new List<GameObject>();
		data.turretsOnSale = new List<GameObject>();
		go.SetActive(true);
		return data;
	}

	// A location as its scene holds it: the Location, its stage (stage script on a tile grid) and a parking area.
	internal static Location Place(string name, Vector3 position, params System.Type[] stageParts)
	{
		// With zero tiles the grid is empty and the ground collider has zero size.
		return Place(name, position, 0, stageParts);
	}

	// With tiles > 0 the stage stands on a flat ground of tiles x tiles tiles of 2 units.
	internal static Location Place(string name, Vector3 position, int tiles, params System.Type[] stageParts)
	{
		// The location root stays inactive until its stage child and all stage scripts exist, so
		// Location wakes with a complete hierarchy.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		Location location = go.AddComponent<Location>();
		// One default parking area, so the location can be entered by parking.
		location.parkingAreas = new[] { new PlayerParkingData() };
		GameObject stage = new GameObject(name + " stage");
		stage.transform.SetParent(go.transform, false);
		TilemapData grid = stage.AddComponent<TilemapData>();
		// The grid is square, and the ground box spans tiles * 2 units each way to match the
		// 2-unit tiles; 4 tiles give an 8 x 8 ground.
		grid.mapWidth = grid.mapHeight = tiles;
		grid.tileSize = 2;
		GameObject ground = new GameObject("Ground");
		ground.transform.SetParent(stage.transform, false);
		ground.layer = LayerMask.NameToLayer("Terrain");
		ground.AddComponent<BoxCollider>().size = new Vector3(tiles * 2, 1, tiles * 2);
		// Extra stage scripts are added before SS_LocationBase.
		foreach (System.Type part in stageParts)
			stage.AddComponent(part);
		stage.AddComponent<SS_LocationBase>();
		go.SetActive(true);
		return location;
	}

	// The world scene: the world manager (main scene "Main", sections "Desert" and "Swamp"), the game data and the hud.
	// Each section scene holds a WorldSection with one location (the Desert's in a scene of its own) and a travel node
	// to the other section.
	internal static DD_WorldManager World(GameData data)
	{
		SceneManager.SetBuildScenes("Assets/Scenes/Main.unity", "Assets/Scenes/Desert.unity", "Assets/Scenes/Swamp.unity", "Assets/Scenes/DesertOutpost.unity");
		// Fills each scene as it loads, because the build scenes are empty: DesertOutpost gets a
		// location, and Desert and Swamp each get a section, a location and an exit to the other
		// section.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == "DesertOutpost")
				Place("Desert outpost", new Vector3(0, 0, 50));
			if (scene.name != "Desert" && scene.name != "Swamp")
				return;
			string other = scene.name == "Desert" ? "Swamp" : "Desert";
			WorldSection section = new GameObject(scene.name + " section").AddComponent<WorldSection>();
			// The Desert section names its location only by scene, so loading Desert also loads
			// DesertOutpost, while the Swamp location sits directly in the Swamp scene.
			section.locationData = new[] { scene.name == "Desert" ? new LocationData { sceneName = "DesertOutpost" } : new LocationData { location = Place("Swamp outpost", new Vector3(0, 0, 50)) } };
			GameObject exit = new GameObject("To " + other);
			exit.transform.SetParent(section.transform, false);
			// The Desert exit is at x = 100 and the Swamp exit at x = -100; a car leaving the
			// Desert arrives at the Swamp node named "To Desert", which is at (-100, 0, 0).
			exit.transform.position = new Vector3(scene.name == "Desert" ? 100 : -100, 0, 0);
			exit.AddComponent<BoxCollider>().isTrigger = true;
			WorldSectionTravelNode node = exit.AddComponent<WorldSectionTravelNode>();
			node.worldSectionToTravelName = other;
			node.arrivalNodeName = "To " + scene.name;
		};
		GameObject hud = new GameObject("GeneralHud");
		hud.SetActive(false);
		// The hud gets a fader image before it is activated, so it wakes with the fader assigned.
		hud.AddComponent<GeneralHud>().fader = new GameObject("Fader").AddComponent<UnityEngine.UI.Image>();
		hud.SetActive(true);
		// The saved start section decides which section the manager boots into.
		data.playerData.startWorldName = "Desert";
		GameObject go = new GameObject("WorldManager");
		go.SetActive(false);
		DD_WorldManager manager = go.AddComponent<DD_WorldManager>();
		// The main scene name is a private instance field, so it is set by reflection before the
		// manager wakes.
		typeof(DD_WorldManager).GetField("MainSceneRefName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(manager, "Main");
		manager.worldSections = new[] { new SceneData { name = "Desert" }, new SceneData { name = "Swamp" } };
		go.SetActive(true);
		// Waits at most 30 frames for loading to finish and returns either way; callers check
		// gameFullyLoaded themselves.
		for (int i = 0; i < 30 && !GameData.gameFullyLoaded; i++)
			Host.Frame();
		return manager;
	}

	/// <summary>
	/// Names of the loaded scenes in load order; the first entry is always the host's initial,
	/// unnamed scene, hence the leading "".
	/// </summary>
	static string[] Scenes()
	{
		string[] names = new string[SceneManager.sceneCount];
		for (int i = 0; i < names.Length; i++)
			names[i] = SceneManager.GetSceneAt(i).name;
		return names;
	}

	[Fact]
	public void WorldManagerBootsTheGameInTheSavedSectionAtItsStartingLocation()
	{
		GameData data = Data();
		World(data);

		Assert.True(GameData.gameFullyLoaded);
		// Main comes first, then the saved section, then the outpost scene named in that section's
		// location data.
		Assert.Equal(new[] { "", "Main", "Desert", "DesertOutpost" }, Scenes());
		Assert.Equal("Desert", DD_WorldManager.getCurrentWorldSection());
		Assert.Equal("Desert outpost", Location.currentLocation.name);
		Assert.Equal("Desert outpost", data.currentMapNodeName);
	}

	// The player's vehicle driving the world map.
	internal static MapPlayerVehicle Car(Vector3 position, PlayerBase playerBase = null)
	{
		GameObject go = new GameObject("Truck");
		go.transform.position = position;
		// Any player base becomes a child of the truck, so it moves with the car.
		if (playerBase != null)
			playerBase.transform.SetParent(go.transform, false);
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>().useGravity = false; // the stand-in has no ground for it to rest on
		MapPlayerVehicle car = go.AddComponent<MapPlayerVehicle>();
		// The car is registered as the main vehicle and put in world mode before the tests drive
		// it.
		MapPlayerVehicle.initializeMainVehicle(car);
		MapPlayerVehicle.worldMode = true;
		return car;
	}

	[Fact]
	public void DrivingIntoATravelNodeLoadsTheNextSectionAndCarriesTheVehicleThere()
	{
		DD_WorldManager manager = World(Data());
		// Starting at x = 90 and moving at 20 units per second, the car reaches the Desert exit at
		// x = 100 in about half a second, well inside the one-second run.
		MapPlayerVehicle car = Car(new Vector3(90, 0, 0));
		// The car must be in the Desert scene so that travel moves it out of the scene being
		// unloaded.
		SceneManager.MoveGameObjectToScene(car.gameObject, SceneManager.GetSceneByName("Desert"));

		car.GetComponent<Rigidbody>().velocity = new Vector3(20, 0, 0);
		Host.Run(1);

		// Both Desert and its outpost scene have been unloaded.
		Assert.Equal(new[] { "", "Main", "Swamp" }, Scenes());
		Assert.Equal("Swamp", car.gameObject.scene.name);
		Assert.Equal(new Vector3(-100, 0, 0), car.transform.position);
		Assert.Equal("Swamp", DD_WorldManager.getCurrentWorldSection());
		Assert.Equal("Swamp section", WorldSection.currentSection.name);
		Assert.True(MapPlayerVehicle.onWorldMode());
		Assert.Equal("Swamp", manager.getWorldSectionName());
		// Saving goes to a fresh temporary folder; the only check is that a temp.dat file appears
		// there.
		Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
		GameData.saveDataAt("File", false);
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/temp.dat"));
		// Unloading the current section leaves only Main loaded after half a second.
		manager.unloadCurrentScene();
		Host.Run(0.5f);
		Assert.Equal(new[] { "", "Main" }, Scenes());
	}

	[Fact]
	public void TravelWithinTheCurrentSectionKeepsItLoadedAndASectionLoadsByName()
	{
		DD_WorldManager manager = World(Data());
		MapPlayerVehicle car = Car(Vector3.zero);
		SceneManager.MoveGameObjectToScene(car.gameObject, SceneManager.GetSceneByName("Desert"));

		// Travelling to the section already loaded only moves the car to the named node, "To
		// Swamp" at (100, 0, 0); no scene is reloaded and the car survives.
		DD_WorldManager.travelToSection("Desert", "To Swamp", car);
		Host.Run(0.5f);

		Assert.Equal(new[] { "", "Main", "Desert", "DesertOutpost" }, Scenes());
		// Compared with != null, which is false for a destroyed Unity object, so this checks the
		// car was not destroyed.
		Assert.True(car != null);
		Assert.Equal(new Vector3(100, 0, 0), car.transform.position);

		// Loading a section by name adds it next to the scenes already loaded, and it is present
		// after one frame.
		manager.loadScene("Swamp", true);
		Host.Frame();
		Assert.Equal(new[] { "", "Main", "Desert", "DesertOutpost", "Swamp" }, Scenes());
	}

	[Fact]
	public void GameOverUnloadsTheSectionAndItsLocationScenesAndLoadsTheSavePointBack()
	{
		// A default PlayerData is written to zeroFile.dat in a temporary folder, so that the
		// reload after game over has a save to read.
		Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
		using (System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/zeroFile.dat"))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(file, new PlayerData());
		GameData data = Data();
		DD_WorldManager manager = World(data);
		WorldSection before = WorldSection.currentSection;
		Location outpost = Location.currentLocation;
		MapPlayerVehicle car = Car(new Vector3(-50, 0, 0));

		// After the car is killed it still exists at 2.9 seconds, and by 3.4 seconds the world has
		// been torn down and loaded again.
		car.setKilled();
		Host.Run(2.9f);
		Assert.True(car != null);
		Host.Run(0.5f);

		Assert.True(GameData.gameFullyLoaded);
		Assert.True(car == null);
		// The old section and location objects have been destroyed; the ones checked below are new
		// copies from the reload.
		Assert.True(before == null && outpost == null);
		Assert.True(manager.allUnloaded);
		Assert.Equal(new[] { "", "Main", "Desert", "DesertOutpost" }, Scenes());
		Assert.Equal("Desert section", WorldSection.currentSection.name);
		Assert.Equal("Desert outpost", Location.currentLocation.name);
	}

	[Fact]
	public void SceneBootstrapLoadsTheMarkedScenesAndStartsTheGameAtTheStartScenesLocation()
	{
		SceneManager.SetBuildScenes("Assets/Scenes/Outpost.unity", "Assets/Scenes/Roads.unity", "Assets/Scenes/Swamp.unity");
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Outpost") Place("Outpost", Vector3.zero); };
		// Outpost is loaded and filled before the bootstrap starts, so the bootstrap finds it
		// already present.
		SceneManager.LoadScene("Outpost", LoadSceneMode.Additive);
		Host.Frame();
		Data();
		GameObject go = new GameObject("Scenes");
		go.SetActive(false);
		DD_SceneManager bootstrap = go.AddComponent<DD_SceneManager>();
		// The bootstrap adds Roads, the only entry whose second argument is true. It does not load
		// Outpost a second time, and it does not load Swamp, as the asserted scene list shows.
		bootstrap.scenes = new List<SceneData> { new SceneData("Assets/Scenes/Outpost.unity", false, false, null),
			new SceneData("Assets/Scenes/Roads.unity", true, false, null), new SceneData("Assets/Scenes/Swamp.unity", false, false, null) };
		go.SetActive(true);

		Host.Frame();

		Assert.Equal(new[] { "", "Outpost", "Roads" }, Scenes());
		Assert.Equal("Outpost", Location.currentLocation.name);
		Assert.Equal("Outpost", GameData.instance.currentMapNodeName);
	}

	[Fact]
	public void SceneBootstrapStartsTheGameAtTheLocationOfTheStartSceneItLoads()
	{
		SceneManager.SetBuildScenes("Assets/Scenes/Outpost.unity");
		// Here Outpost is not loaded beforehand, so the bootstrap's own load creates the location
		// it starts at.
		SceneManager.sceneLoaded += (scene, mode) => { if (scene.name == "Outpost") Place("Outpost", Vector3.zero); };
		Data();
		GameObject go = new GameObject("Scenes");
		go.SetActive(false);
		go.AddComponent<DD_SceneManager>().scenes = new List<SceneData> { new SceneData("Assets/Scenes/Outpost.unity", false, false, null) };
		go.SetActive(true);

		Host.Run(0.1f);

		Assert.Equal("Outpost", GameData.instance.currentMapNodeName);
	}

	[Fact]
	public void StoppingInAParkingAreaEntersTheLocationAndLeavingAfterItsMissionTakesItOffLine()
	{
		Data();
		Location outpost = Place("Outpost", Vector3.zero);
		outpost.boundingBox = new GameObject("Bounds");
		outpost.startPower = 3;
		new GameObject("Section").AddComponent<WorldSection>().locationData = new[] { new LocationData { location = outpost } };
		// The HQ sits on the stage object, the one that holds SS_LocationBase, so the location can
		// switch it off when it goes off line.
		EnemyHQ hq = outpost.GetComponentInChildren<SS_LocationBase>().gameObject.AddComponent<EnemyHQ>();
		WorldSection.currentSection.PostLoad();
		MapPlayerVehicle car = Car(new Vector3(0, 0, -20));
		Rigidbody body = car.GetComponent<Rigidbody>();

		// Moving north at 10 units per second from z = -20, the car crosses the outpost's parking
		// area without entering it; entry happens only in the frame after the car stops.
		body.velocity = new Vector3(0, 0, 10);
		Host.Run(2);
		Assert.Null(Location.currentLocation);
		body.velocity = Vector3.zero;
		Host.Frame();

		Assert.Equal(outpost, Location.currentLocation);
		Assert.False(MapPlayerVehicle.worldMode);
		// Entering sets the difficulty to the location's start power of 3.
		Assert.Equal(3f, GameData.difficultyLevel);
		Assert.False(outpost.boundingBox.activeSelf);

		// Completing the mission alone is not checked; the location goes off line, its bounds
		// return, its HQ switches off and world mode resumes once combat mode is ended.
		outpost.getLocationStageScript().setMissionComplete();
		car.disableCombatMode();

		Assert.False(outpost.onLine);
		Assert.True(outpost.boundingBox.activeSelf);
		Assert.False(hq.turnedOn);
		Assert.True(MapPlayerVehicle.worldMode);
	}

	[Fact]
	public void ParkingAreaShowsWhileTheVehicleIsInsideAndTellsTheNearestArea()
	{
		Location dock = Place("Dock", new Vector3(50, 0, 0));
		// Turning 90 degrees about y maps local +z to world +x. The first area's park position (0,
		// 0, 20) lies at world (70, 0, 0), and the second area's (0, 0, -20) lies at world (30, 0,
		// 0).
		dock.transform.rotation = Quaternion.Euler(0, 90, 0);
		dock.parkingAreas = new[] { new PlayerParkingData { parkPos = new Vector3(0, 0, 20), width = 4, height = 30 }, new PlayerParkingData { parkPos = new Vector3(0, 0, -20) } };
		new GameObject("Section").AddComponent<WorldSection>().locationData = new[] { new LocationData { location = dock } };
		MeshRenderer marker = dock.GetComponent<MeshRenderer>();
		MapPlayerVehicle car = Car(new Vector3(70, 0, 0));
		// The car starts in the first area and drives east. At 0.5 s it is at x = 72.5, still
		// inside, so the marker shows and scrolls its texture; at 3.5 s it is at x = 87.5, past
		// the area's length of 30 (x 55 to 85), so the marker hides.
		car.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);

		Host.Run(0.5f);
		Assert.True(marker.enabled);
		Assert.True(marker.sharedMaterial.mainTextureOffset.y > 0);
		Host.Run(3);
		Assert.False(marker.enabled);

		// The first area's width of 4 runs across world z, so z = 1.9 lies inside its half width
		// of 2 and z = 2.1 lies outside.
		Assert.True(dock.isParkable(new Vector3(64, 0, 1.9f)));
		Assert.False(dock.isParkable(new Vector3(64, 0, 2.1f)));
		Assert.False(dock.isParkable(new Vector3(50, 0, -20)));
		// From x = 20 the second area, 10 units away, is nearer than the first, which is 50 away;
		// with no areas left the result is null.
		Assert.Equal(dock.parkingAreas[1], dock.getNearestParkingFrom(new Vector3(20, 0, 0)));
		dock.parkingAreas = new PlayerParkingData[0];
		Assert.Null(dock.getNearestParkingFrom(new Vector3(20, 0, 0)));
	}

	// A road node with its 16 tiles; roads between nodes are laid as the road editor lays them (tryToConnect).
	internal static RoadNode Node(string name, Vector3 position, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		go.transform.position = position;
		// The node is scaled 2 x 1 x 2 and gets the 16 tile children the road code expects.
		go.transform.localScale = new Vector3(2, 1, 2);
		RoadNode node = go.AddComponent<RoadNode>();
		node.nodeTiles = new GameObject[16];
		for (int i = 0; i < 16; i++)
			(node.nodeTiles[i] = new GameObject("tile" + i)).transform.SetParent(go.transform, false);
		// Each node gets its own connection prefab asset carrying the spline, mesh and connection
		// scripts that laid roads are built from.
		node.RoadNodeConnectionPrefab = Host.Asset("Road");
		node.RoadNodeConnectionPrefab.AddComponent<BezierSpline>();
		node.RoadNodeConnectionPrefab.AddComponent<BezierMesh>();
		node.RoadNodeConnectionPrefab.AddComponent<RoadNodeConnection>();
		return node;
	}

	internal static RoadNodeConnection Connect(RoadNode from, int exit, RoadNode to)
	{
		// The exit index reaches tryToConnect only through this static field, so it must be set
		// before the call; the new road is then read back from that exit's slot.
		RoadNode.onDragEditorCodeDir = exit;
		from.tryToConnect(to);
		return from.roadLines[exit];
	}

	[Fact]
	public void ExportsTravelTheRoadsToTheNextLocationAndItsPatrolsAndPowerItUp()
	{
		GameObject world = new GameObject("Section");
		world.SetActive(false);
		WorldSection section = world.AddComponent<WorldSection>();
		// The nodes stand 40 units apart along x and are chained A1 to X to B1 to C1, always
		// through exit 2.
		RoadNode a1 = Node("A1", new Vector3(0, 0, 0), world.transform);
		RoadNode x = Node("X", new Vector3(40, 0, 0), world.transform);
		RoadNode b1 = Node("B1", new Vector3(80, 0, 0), world.transform);
		RoadNode c1 = Node("C1", new Vector3(120, 0, 0), world.transform);
		Connect(a1, 2, x);
		Connect(x, 2, b1);
		Connect(b1, 2, c1);
		GameObject patrolGo = new GameObject("Patrol");
		patrolGo.transform.SetParent(world.transform);
		RoadPatrol patrol = patrolGo.AddComponent<RoadPatrol>();
		// The patrol stands on the A1 to X road, so goods that A sends along that road also reach
		// it.
		patrol.patrolType = RoadPatrol.PatrolType.Stationary;
		patrol.leadMember = new GameObject("Jeep").AddComponent<Vehicle>();
		patrol.members = new List<Vehicle>();
		patrol.nodeFrom = a1;
		patrol.nodeTo = x;
		world.SetActive(true);
		// Each location sits 20 units south of its node and is linked to it by name.
		Location a = Place("A", new Vector3(0, 0, -20)), b = Place("B", new Vector3(80, 0, -20)), c = Place("C", new Vector3(120, 0, -20));
		a.roadNodesNames.Add("A1");
		b.roadNodesNames.Add("B1");
		c.roadNodesNames.Add("C1");
		GameObject rifle = Host.Asset("Rifle");
		rifle.AddComponent<BaseWeapon>();
		GameObject slot = Pack();
		// The rifle goes into the pack's enemy list, so it arms B's soldiers and the patrol rather
		// than the player.
		slot.GetComponent<UpgradePack>().EnemyPack.Add(rifle.AddComponent<ItemID>());
		a.exportingProduction = new[] { new ProductionElement { type = ProductionElement.Type.Energy }, new ProductionElement { type = ProductionElement.Type.Reinforcement, intensity = 2 },
			new ProductionElement { type = ProductionElement.Type.Item, itemSlot = slot } };
		GameObject lights = new GameObject("Lights");
		lights.transform.SetParent(b.getLocationStageScript().transform);
		lights.AddComponent<LocationEletricGrid>().poweredObjects = new[] { new GameObject("Lamp") };
		section.locationData = new[] { new LocationData { location = a }, new LocationData { location = b }, new LocationData { location = c } };
		Host.Frame();

		section.initDistributionSystem(true);

		// B receives all three of A's exports: power 3, and reinforcement 2.25 for an intensity of
		// 2, against 1.25 for a default reinforcement in the off-line test. Nothing travels past
		// B, so C has no imports and keeps power 1, while the node X between A and B carries all
		// three elements.
		Assert.Equal(3, b.receivingProduction.Count);
		Assert.Equal(3f, b.currentPower);
		Assert.Equal(2.25f, b.currentReinforcementPower);
		Assert.True(lights.GetComponent<LocationEletricGrid>().poweredObjects[0].activeSelf);
		Assert.Contains(rifle, b.GetComponent<LocalEnemyHardware>().soldierWeapons.currentShelf);
		Assert.Contains(rifle, patrol.GetComponent<LocalEnemyHardware>().soldierWeapons.currentShelf);
		Assert.Equal(3, x.productionElements.Count);
		Assert.Empty(c.receivingProduction);
		Assert.Equal(1f, c.currentPower);
	}

	[Fact]
	public void ImportedWeaponsArmSoldiersByTheirShareOfTheShelf()
	{
		// Soldiers fall back to the pistol whenever the shelf does not pick the rifle.
		new GameObject("Hardware").AddComponent<EnemyHardware>().soldierBasicWeapon = Host.Asset("Pistol");
		GameObject rifle = Host.Asset("Rifle");
		rifle.AddComponent<BaseWeapon>();
		LocalEnemyHardware hardware = new GameObject("Outpost").AddComponent<LocalEnemyHardware>();
		EnemyHardware.loadEnemyCurrentEquipment(hardware, new List<ItemID> { rifle.AddComponent<ItemID>() });

		int rifles = 0;
		// The test passes when between 30 and 70 of 200 draws, that is 15 to 35 percent, return
		// the rifle.
		for (int i = 0; i < 200; i++)
			if (hardware.soldierWeapons.getSortedEquipment() == rifle)
				rifles++;
		Assert.InRange(rifles, 30, 70);
	}

	[Fact]
	public void OffLineLocationsExportNothingAndLoseTheirEnemiesAndConditionalExportsWait()
	{
		WorldRoadTests.Stage();
		GameObject world = new GameObject("Section");
		world.SetActive(false);
		WorldSection section = world.AddComponent<WorldSection>();
		// A1 links to B1 through exit 2 and C1 links to B1 through exit 3, so B is the only place
		// that both A and C can reach.
		RoadNode a1 = Node("A1", new Vector3(0, 0, 0), world.transform), b1 = Node("B1", new Vector3(80, 0, 0), world.transform), c1 = Node("C1", new Vector3(160, 0, 0), world.transform);
		Connect(a1, 2, b1);
		Connect(c1, 3, b1);
		world.SetActive(true);
		// A and B get 4-tile grids, an 8 x 8 ground, so a guard can be planted on each; C gets no
		// grid.
		Location a = Place("A", new Vector3(0, 0, -20), 4), b = Place("B", new Vector3(80, 0, -20), 4), c = Place("C", new Vector3(160, 0, -20));
		a.roadNodesNames.Add("A1");
		b.roadNodesNames.Add("B1");
		c.roadNodesNames.Add("C1");
		a.onLine = false;
		a.exportingProduction = new[] { new ProductionElement { type = ProductionElement.Type.Energy } };
		// C's energy export needs Ore to exist, and nothing here produces Ore, so only C's
		// reinforcement reaches B.
		c.exportingProduction = new[] { new ProductionElement { type = ProductionElement.Type.Reinforcement }, new ProductionElement { type = ProductionElement.Type.Energy, typeToExist = ProductionElement.Type.Ore } };
		GameObject guard = WorldEnemyTests.Soldier("Guard");
		BaseChar aGuard = Object.Instantiate(guard, a.transform.position, Quaternion.identity).GetComponent<BaseChar>();
		BaseChar bGuard = Object.Instantiate(guard, b.transform.position, Quaternion.identity).GetComponent<BaseChar>();
		a.GetComponentInChildren<TilemapData>().plantSoldierOnBoid(aGuard);
		b.GetComponentInChildren<TilemapData>().plantSoldierOnBoid(bGuard);
		section.locationData = new[] { new LocationData { location = a }, new LocationData { location = b }, new LocationData { location = c } };
		Host.Frame();

		section.PostLoad();
		Host.Frame();

		// B gets nothing from A, which is off line, and no energy from C, so it holds power 1,
		// reinforcement 1.25 and only its own guard, while A's guard has been destroyed.
		Assert.Single(b.receivingProduction);
		Assert.Equal(1f, b.currentPower);
		Assert.Equal(1.25f, b.currentReinforcementPower);
		Assert.Equal(1, b.numSoldiers);
		Assert.True(aGuard == null && bGuard != null);
	}

	/// <summary>
	/// Builds a pack asset whose player list holds one item per kind. "Turret" items also get a
	/// BaseTurret, "Rifle" items a BaseWeapon, and any other kind only an ItemID; with no kinds
	/// both lists stay empty.
	/// </summary>
	static GameObject Pack(params string[] kinds)
	{
		GameObject slot = Host.Asset("Pack");
		UpgradePack pack = slot.AddComponent<UpgradePack>();
		pack.PlayerPack = new List<ItemID>();
		pack.EnemyPack = new List<ItemID>();
		foreach (string kind in kinds)
		{
			GameObject item = Host.Asset(kind);
			ItemID id = item.AddComponent<ItemID>();
			if (kind == "Turret")
				item.AddComponent<BaseTurret>();
			else if (kind == "Rifle")
				item.AddComponent<BaseWeapon>();
			pack.PlayerPack.Add(id);
		}
		return slot;
	}

	[Fact]
	public void LiberatedLocationHandsItsExportedPacksToThePlayerAndGoesOffLine()
	{
		GameData data = Data();
		Location location = Place("Outpost", Vector3.zero);
		location.exportingProduction = new[] { new ProductionElement { type = ProductionElement.Type.Item, itemSlot = Pack("Turret", "Rifle", "Medkit") } };
		Host.Frame();

		// Liberating the location sorts each pack item by its parts: the turret goes to the
		// player's turrets, the weapon to the player's weapons, and the plain item to the pickups.
		location.setLocationComplete(false);

		Assert.False(location.onLine);
		Assert.Equal(new[] { "Turret" }, data.playerTurrets.ConvertAll(g => g.name));
		Assert.Equal(new[] { "Rifle" }, data.playerWeapons.ConvertAll(g => g.name));
		Assert.Equal("Medkit", data.currentPickupItems[0].name);
	}
}
