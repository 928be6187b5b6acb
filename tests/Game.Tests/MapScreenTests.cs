/*
 * Tests the management scene's map travel window, the world map panel and the strategy map through
 * xunit facts. Travel, WorldMapPanel and Strategy each build a scene in code, adding components to
 * inactive objects and filling their fields before activation. The facts then hold the mouse over
 * world points with DriveTo, press buttons or call public methods, and assert on popup text,
 * active scenes, time scale, icon layout and saved map locations. The constructor resets Host and
 * every static these facts read or write, so no fact depends on another's leftovers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The map travel window (J14), the world map screen (J15) and the strategy map (J16).
public class MapScreenTests
{
	public MapScreenTests()
	{
		Host.Reset();
		MapTravelSystem.instance = null;
		// Fuel 100 and difficulty 1 are the baselines the facts compare against: the first fact
		// expects fuel below 100 after driving and difficulty 2 after Ok.
		GameData.playerFuel = 100;
		GameData.travelTime = 0;
		GameData.difficultyLevel = 1;
		GameData.isNight = false;
		GameData.instance = null;
		GeneralHud.instance = null;
		GameHud.instance = null;
		IconMap.instance = null;
		CommandoControl.instance = null;
		DD_WorldManager.instance = null;
		WorldSection.currentSection = null;
		WorldSectionTravelNode.travelNodes.Clear();
		MapPlayerVehicle.currentVehicle = null;
		StringMap.language = StringMap.Language.English;
		Time.timeScale = 1;
		// The private static loadingFromStage flag is cleared through reflection, since it has no
		// public setter here.
		typeof(MainManager).GetField("loadingFromStage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	static Text Label(string name)
	{
		return new GameObject(name).AddComponent<Text>();
	}

	/// <summary>
	/// Builds a one-entry equipment table from an ItemID on an object named after the item. The
	/// popup text expects it in the form "name - percentage%", for example "Tank - 30%".
	/// </summary>
	static MapEquipmentData[] Chances(string item, float percentage)
	{
		return new[] { new MapEquipmentData { item = new GameObject(item).AddComponent<ItemID>(), percentage = percentage } };
	}

	// The management scene's map window: the map camera, the player's pin driven by the mouse, the popup and a stage node.
	static MapTravelSystem Travel(out ManagementWindowMap window, out MapLeafNode node)
	{
		// Registers the build scenes the facts load. The map camera looks straight down from y 20,
		// so DriveTo can turn ground points into mouse positions with WorldToScreenPoint. The
		// player-base prefab is kept inactive, and the first fact expects it active after zooming
		// into a stage.
		SceneManager.SetBuildScenes("Assets/Scenes/Management.unity", "Assets/Scenes/Oasis.unity", "Assets/Scenes/SquadManagement.unity");
		GameObject cam = new GameObject("Map Camera");
		cam.AddComponent<Camera>().orthographic = true;
		cam.AddComponent<GameCamera>();
		cam.transform.position = new Vector3(0, 20, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);

		GameObject sceneBase = new GameObject("Player base");
		sceneBase.SetActive(false);
		sceneBase.AddComponent<Camera>();
		sceneBase.AddComponent<GameCamera>();
		GameObject pin = new GameObject("Pin");
		pin.AddComponent<BoxCollider>();
		pin.AddComponent<MouseCarControl>().cam = cam.GetComponent<Camera>();
		MapPlayerPin playerPin = pin.AddComponent<MapPlayerPin>();
		playerPin.sceneBasePrefab = sceneBase;
		playerPin.mesh = pin;

		// The stage node at x 6 has power 2, reward 300 and one hardware and one gift entry, which
		// the first fact's popup text lists.
		node = new GameObject("Oasis").AddComponent<MapLeafNode>();
		node.gameObject.AddComponent<SphereCollider>();
		node.transform.position = new Vector3(6, 0, 0);
		node.levelName = "Oasis";
		node.currentPower = 2;
		node.rewardMoney = 300;
		node.enemyEquipment = Chances("Tank", 30);
		node.possibleGifts = Chances("Medkit", 50);

		GameObject popup = new GameObject("Popup");
		popup.SetActive(false);
		MapPopup mapPopup = popup.AddComponent<MapPopup>();
		mapPopup.descriptionText = Label("Description");
		mapPopup.button1Text = Label("Ok");
		mapPopup.button2Text = Label("Cancel");
		mapPopup.button1 = mapPopup.button1Text.gameObject;
		mapPopup.button2 = mapPopup.button2Text.gameObject;
		popup.SetActive(true);

		GameObject go = new GameObject("Window Map Travel");
		go.SetActive(false);
		MapTravelSystem travel = go.AddComponent<MapTravelSystem>();
		travel.cam = cam.GetComponent<Camera>();
		travel.player = pin;
		travel.possibleVehicles = new[] { pin };
		travel.testText = Label("Travel info");
		travel.mapPopup = mapPopup;
		go.SetActive(true);
		// The buttons are wired only after activation, binding Ok and Cancel to ConfirmOption1 and
		// ConfirmOption2.
		mapPopup.button1.AddComponent<Button>().onClick.AddListener(travel.ConfirmOption1);
		mapPopup.button2.AddComponent<Button>().onClick.AddListener(travel.ConfirmOption2);
		window = new GameObject("Window Map").AddComponent<ManagementWindowMap>();
		window.mapTravelSystem = travel;
		Host.Frame();
		return travel;
	}

	/// <summary>
	/// Holds the left button over the screen point of a world position for the given time, then
	/// releases it. One more frame runs so the release is processed before the caller asserts.
	/// </summary>
	static void DriveTo(MapTravelSystem travel, Vector3 point, float seconds)
	{
		Input.mousePosition = travel.cam.WorldToScreenPoint(point);
		Input.SetMouseButton(0, true);
		Host.Run(seconds);
		Input.SetMouseButton(0, false);
		Host.Frame();
	}

	[Fact]
	public void DrivingThePinOntoAStageShowsItsOddsAndOkZoomsIntoTheStage()
	{
		ManagementWindowMap window;
		MapLeafNode node;
		MapTravelSystem travel = Travel(out window, out node);
		GameObject sceneBase = travel.player.GetComponent<MapPlayerPin>().sceneBasePrefab;

		// After showWindow(null) and a drive onto the node, the popup must open with the exact
		// text for power 2 (Difficult), hardware and rewards. The travel info must start with
		// "Time: " and fuel must have dropped.
		window.showWindow(null);
		DriveTo(travel, node.transform.position, 2);

		Assert.True(travel.mapPopup.gameObject.activeSelf);
		Assert.Equal("Oasis\nEnemy Power: 2 (Difficult)\nEnemy hardware: \nTank - 30%\nRewards: \n$ 300\nMedkit - 50%\n", travel.mapPopup.descriptionText.text);
		Assert.StartsWith("Time: ", travel.testText.text);
		Assert.True(GameData.playerFuel < 100);

		// Pressing Ok and running 2 must raise difficulty to the node's power 2, load Oasis and
		// activate the base prefab. It must also destroy the travel system, which compares equal
		// to null afterwards.
		travel.mapPopup.button1.GetComponent<Button>().onClick.Invoke();
		Host.Run(2);

		Assert.Equal(2, GameData.difficultyLevel);
		Assert.Equal("Oasis", SceneManager.GetActiveScene().name);
		Assert.True(sceneBase != null && sceneBase.activeSelf);
		Assert.True(travel == null);
	}

	[Fact]
	public void MapCameraBackFromAStageZoomsOutToItsSizeFromBeforeTheZoomIn()
	{
		// initTransition(false) zooms in from size 10, and the size must read 2 after 1.5.
		// initExit(false) must return to the 10 held before the zoom and clear onTransition.
		Camera cam = new GameObject("Map Camera").AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 10;
		GameCamera map = cam.gameObject.AddComponent<GameCamera>();

		map.initTransition(false);
		Host.Run(1.5f);
		Assert.Equal(2f, cam.orthographicSize, 3);
		map.initExit(false);
		Host.Run(2);

		Assert.False(map.onTransition);
		Assert.Equal(10f, cam.orthographicSize, 3);
	}

	[Fact]
	public void RewardsScreenAwardsOneOfTheLocationsPossibleGifts()
	{
		ManagementWindowMap window;
		MapLeafNode node;
		MapTravelSystem travel = Travel(out window, out node);
		// The popup doubles as the summary screen. Four gifts at 10 percent go to
		// showRewardsScreen by SendMessage, and exactly one description line may contain " x".
		travel.summaryScreenRef = travel.mapPopup;
		List<MapEquipmentData> gifts = new List<MapEquipmentData>();
		foreach (string item in new[] { "Medkit", "Grenade", "Ammo", "Fuel" })
			gifts.AddRange(Chances(item, 10));

		travel.SendMessage("showRewardsScreen", gifts);

		Assert.Single(travel.mapPopup.descriptionText.text.Split('\n'), line => line.Contains(" x"));
	}

	[Fact]
	public void PopupSkipsAnOfflineStageAndClosesWhenThePinDrivesOff()
	{
		ManagementWindowMap window;
		MapLeafNode node;
		MapTravelSystem travel = Travel(out window, out node);
		// While the node is offline, arriving on it must leave the popup closed. Switching it
		// online makes the next frame open the popup with the pin still there, and driving back to
		// the origin must close it.
		node.onLine = false;
		window.showWindow(null);
		DriveTo(travel, node.transform.position, 2);
		Assert.False(travel.mapPopup.gameObject.activeSelf);

		node.onLine = true;
		Host.Frame();
		Assert.True(travel.mapPopup.gameObject.activeSelf);
		DriveTo(travel, Vector3.zero, 2);
		Assert.False(travel.mapPopup.gameObject.activeSelf);
	}

	[Fact]
	public void SquadButtonZoomsIntoSquadManagementAtNightAfterALongDrive()
	{
		ManagementWindowMap window;
		MapLeafNode node;
		MapTravelSystem travel = Travel(out window, out node);
		// Starting from travel time 12, the drive to z -10 must show 19h, night and GAS 98.
		// goToSquadManagement must then set isNight and load SquadManagement.
		GameData.travelTime = 12;
		window.showWindow(null);
		DriveTo(travel, new Vector3(0, 0, -10), 2);
		Assert.Equal("Time: 19h\nnight\nGAS: 98", travel.testText.text);

		travel.goToSquadManagement();
		Host.Run(2);

		Assert.True(GameData.isNight);
		Assert.Equal("SquadManagement", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PinStoppingOnAStageAreaOffersItAndTheButtonAsksManagementToLoadIt()
	{
		ManagementWindowMap window;
		MapLeafNode node;
		MapTravelSystem travel = Travel(out window, out node);
		// Unity raises trigger events only when one side has a Rigidbody, so the pin gets a
		// kinematic one. The stage area at z 6 is filled in while inactive.
		travel.player.AddComponent<Rigidbody>().isKinematic = true;
		travel.stageAboardButton = new GameObject("Go");
		travel.stageAboardText = Label("Go label");
		GameObject area = new GameObject("Swamp area");
		area.SetActive(false);
		area.transform.position = new Vector3(0, 0, 6);
		area.AddComponent<BoxCollider>().isTrigger = true;
		MapStageArea stageArea = area.AddComponent<MapStageArea>();
		stageArea.highlight = new GameObject("Highlight");
		stageArea.sceneName = "Swamp_Stage";
		stageArea.stageName = "Swamp";
		area.SetActive(true);

		GameObject data = new GameObject("GameData");
		data.SetActive(false);
		data.AddComponent<GameData>().playerData = new PlayerData();
		data.SetActive(true);
		GameObject hud = new GameObject("GeneralHud");
		hud.AddComponent<GeneralHud>().pausePopup = hud.AddComponent<PausePopup>();
		// Management lists the travel window among its windows, so loadMap has a window to hand
		// off from.
		GameObject go = new GameObject("Management");
		go.SetActive(false);
		ManagementSystem management = go.AddComponent<ManagementSystem>();
		management.windows = new[] { travel.gameObject };
		management.stageLoadPopup = new GameObject("Load stage?");
		management.loadingButton = new GameObject("Loading");
		management.moneyText = Label("Money");
		go.SetActive(true);

		// Stopping in the area must show its highlight and the aboard button labelled with
		// stageName. loadMap must then open management's stage-load popup and leave travel not
		// activated.
		DriveTo(travel, area.transform.position, 2);
		Assert.True(stageArea.highlight.activeSelf);
		Assert.True(travel.stageAboardButton.activeSelf);
		Assert.Equal("Swamp", travel.stageAboardText.text);

		travel.loadMap();
		Assert.True(management.stageLoadPopup.activeSelf);
		Assert.False(travel.activated);
	}

	/// <summary>
	/// Adds a RectTransform first and parents without keeping world position. It returns the
	/// existing T when T is RectTransform, and otherwise adds T.
	/// </summary>
	static T Ui<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	/// <summary>
	/// A detail row: a MapSmallIcon with its Image and a child Amount text, which the world map
	/// fact reads back.
	/// </summary>
	static GameObject SmallIcon(string name, Transform parent)
	{
		MapSmallIcon small = Ui<MapSmallIcon>(name, parent);
		small.icon = small.gameObject.AddComponent<Image>();
		small.text = Ui<Text>("Amount", small.transform);
		return small.gameObject;
	}

	// A location of the world section: its stage (tile grid, stage script, mission list with two radars to destroy).
	static Location Outpost(string name, Vector3 at, bool onLine)
	{
		// One export and two reinforcement imports, plus two MissionObjective radars under the
		// MissionList, give the row counts "", "x2" and "x2" that the first world map fact
		// expects. The object stays inactive until its stage children exist.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = at;
		Location location = go.AddComponent<Location>();
		location.onLine = onLine;
		location.exportingProduction = new[] { new ProductionElement { type = ProductionElement.Type.Reinforcement } };
		location.receivingProduction = new List<ProductionElement> { new ProductionElement { type = ProductionElement.Type.Reinforcement }, new ProductionElement { type = ProductionElement.Type.Reinforcement } };
		GameObject stage = new GameObject("Stage");
		stage.transform.SetParent(go.transform, false);
		stage.AddComponent<TilemapData>();
		stage.AddComponent<SS_LocationBase>();
		MissionList missions = Ui<MissionList>("Missions", stage.transform);
		Ui<MissionObjective>("Radar", missions.transform);
		Ui<MissionObjective>("Radar", missions.transform);
		go.SetActive(true);
		return location;
	}

	// The world scene with the hud's world map panel (closed), a world section with a travel node, the outpost and the truck.
	static WorldMap WorldMapPanel(bool onLine)
	{
		// Money 1500 and 42 enemy casualties feed the info page that the second world map fact
		// checks.
		new GameObject("StringMap").AddComponent<StringMap>();
		GameObject data = new GameObject("GameData");
		data.SetActive(false);
		data.AddComponent<GameData>().playerData = new PlayerData { money = 1500, enemyCasualties = 42 };
		data.SetActive(true);
		DD_WorldManager.instance = Host.Asset("WorldManager").AddComponent<DD_WorldManager>();
		new GameObject("GeneralHud").AddComponent<GeneralHud>().hudCamera = new GameObject("Hud camera").AddComponent<Camera>();
		GameObject hud = new GameObject("GameHud");
		hud.SetActive(false);
		GameHud gameHud = hud.AddComponent<GameHud>();
		gameHud.healthBarLayer = Ui<RectTransform>("Health bars");
		gameHud.charHud = Ui<RectTransform>("Char hud");
		gameHud.objectiveRef = SmallIcon("Objective", gameHud.healthBarLayer);
		gameHud.itemFoundPopupRef = new GameObject("Item found");
		hud.SetActive(true);
		IconMap icons = new GameObject("IconMap").AddComponent<IconMap>();
		icons.reinforcementIcon = new Sprite();
		icons.missionDestroy = new Sprite();
		Ui<MouseCursorSprite>("MouseCursor");
		new GameObject("Control").AddComponent<CommandoControl>();

		GameObject go = new GameObject("Desert section");
		go.SetActive(false);
		WorldSection section = go.AddComponent<WorldSection>();
		// The section camera looks down from y 100 with orthographic size 60. The outpost at z 20
		// on a 400 by 400 map rect then matches the expected icon y of 20 / 60 * 200, about 66.7.
		section.cameraMapRef = new GameObject("Map view").AddComponent<Camera>();
		section.cameraMapRef.orthographic = true;
		section.cameraMapRef.orthographicSize = 60;
		section.cameraMapRef.transform.position = new Vector3(0, 100, 0);
		section.cameraMapRef.transform.rotation = Quaternion.Euler(90, 0, 0);
		section.mapMask = new GameObject("Mask");
		section.locationData = new[] { new LocationData { location = Outpost("Outpost", new Vector3(20, 0, 20), onLine) } };
		go.SetActive(true);
		// The travel node sits at the origin, so its icon must land at the map centre. The truck
		// is registered as the main vehicle and is the third icon.
		new GameObject("To Swamp").AddComponent<WorldSectionTravelNode>().worldSectionToTravelName = "Swamp";
		GameObject truck = new GameObject("Truck");
		truck.AddComponent<Rigidbody>();
		truck.AddComponent<MapPlayerVehicle>().mapIcon = new[] { new Sprite(), new Sprite() };
		MapPlayerVehicle.initializeMainVehicle(truck.GetComponent<MapPlayerVehicle>());

		GameObject panel = new GameObject("World map");
		panel.SetActive(false);
		WorldMap map = panel.AddComponent<WorldMap>();
		map.mapCamera = new GameObject("Map camera").AddComponent<Camera>();
		map.mapCamera.orthographic = true;
		map.mapRect = Ui<RectTransform>("Map", panel.transform);
		map.mapRect.sizeDelta = new Vector2(400, 400);
		map.mapIconRef = Ui<MapIcon>("Icon").gameObject;
		map.mapIconRef.GetComponent<MapIcon>().image = map.mapIconRef.AddComponent<Image>();
		map.mapIconRef.AddComponent<Button>();
		map.descriptionText = Ui<Text>("Description", panel.transform);
		map.infoTextField = Ui<Text>("Info", Ui<RectTransform>("Info page", panel.transform));
		map.infoButtonText = new[] { Ui<Text>("Info button", panel.transform) };
		map.enemyFlag = new[] { new Sprite() };
		map.heroFlag = new[] { new Sprite() };
		map.travelNode = new Sprite();
		map.evilFlahRef = new Sprite();
		map.heroFlahRef = new Sprite();
		map.locationSideIcon = Ui<Image>("Side icon", panel.transform);
		map.title = Ui<Text>("Title", panel.transform);
		map.select_Mark = Ui<RectTransform>("Selected", panel.transform);
		RectTransform details = Ui<RectTransform>("Details", panel.transform);
		map.importRef = SmallIcon("Import", details);
		map.exportRef = SmallIcon("Export", details);
		map.missionRef = SmallIcon("Mission", details);
		// The panel stays inactive here. The facts open it with SetActive(true) and read its icons
		// after a frame.
		Host.Frame();
		return map;
	}

	static List<MapIcon> Icons(WorldMap map)
	{
		return new List<MapIcon>(map.mapRect.GetComponentsInChildren<MapIcon>());
	}

	[Fact]
	public void OpeningTheWorldMapPausesAndPinsEachNodeLocationAndVehicle()
	{
		// Opening the panel must set timeScale to 0, show the mask, hide the health bars and
		// describe the vehicle as "You". Icons must come in node, location, vehicle order.
		WorldMap map = WorldMapPanel(true);

		map.gameObject.SetActive(true);
		Host.Frame();

		List<MapIcon> icons = Icons(map);
		Assert.Equal(new[] { MapIcon.IconType.TravelNode, MapIcon.IconType.Location, MapIcon.IconType.PlayerVehicle }, icons.ConvertAll(i => i.iconType));
		Assert.Equal(0, Time.timeScale);
		Assert.True(WorldSection.currentSection.mapMask.activeSelf);
		Assert.False(GameHud.instance.healthBarLayer.gameObject.activeSelf);
		Assert.Equal("You", map.descriptionText.text);
		Assert.True(icons[0].GetComponent<RectTransform>().anchoredPosition.magnitude < 0.01f);
		Assert.Equal(66.7f, icons[1].GetComponent<RectTransform>().anchoredPosition.y, 1);

		// Clicking the location icon must show its level, exports, imports and targets, with the
		// rows in Import, Export, Mission order. After 0.7 the map camera must be off, and
		// closeMap must restore time scale 1 and hide the panel and mask.
		icons[1].GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Lv.0\n-------\nExports:\n\nImports:\n\nTargets:", map.descriptionText.text);
		List<MapSmallIcon> rows = new List<MapSmallIcon>(map.importRef.transform.parent.GetComponentsInChildren<MapSmallIcon>());
		Assert.Equal(new[] { "", "x2", "x2" }, rows.ConvertAll(r => r.text.text));
		Assert.Same(IconMap.instance.missionDestroy, rows[2].icon.sprite);
		Host.Run(0.7f);
		Assert.False(map.mapCamera.gameObject.activeSelf);

		map.closeMap();
		Assert.Equal(1, Time.timeScale);
		Assert.False(map.gameObject.activeSelf);
		Assert.False(WorldSection.currentSection.mapMask.activeSelf);
	}

	[Fact]
	public void WorldMapFlagsALiberatedLocationAndPagesThroughIconsAndGameInfo()
	{
		// An offline outpost must show the hero flag and read "Liberated". Two showNextInfo(true)
		// calls from there must land on the travel node titled "*: Swamp".
		WorldMap map = WorldMapPanel(false);
		map.gameObject.SetActive(true);
		Host.Frame();
		List<MapIcon> icons = Icons(map);

		Assert.Same(map.heroFlag[0], icons[1].image.sprite);
		map.showNextInfo(false);
		Assert.Equal("Liberated", map.descriptionText.text);
		Assert.Same(map.heroFlahRef, map.locationSideIcon.sprite);
		map.showNextInfo(true);
		map.showNextInfo(true);
		Assert.Equal("*: Swamp", map.title.text);

		// showGameInfo toggles between the info page (button "MAP", map hidden) and the map
		// (button "INFO").
		map.showGameInfo();
		Assert.Contains("Enemy casualties: </color>42", map.infoTextField.text);
		Assert.Contains("<color=green>1500</color>", map.infoTextField.text);
		Assert.Equal("MAP", map.infoButtonText[0].text);
		Assert.False(map.mapRect.gameObject.activeSelf);
		map.showGameInfo();
		Assert.Equal("INFO", map.infoButtonText[0].text);
		Assert.True(map.mapRect.gameObject.activeSelf);
	}

	// The strategy map scene: a 20 x 20 tile grid with two enemy bases (the second stronger) and the location prefab.
	static MapStrategyLayer Strategy()
	{
		// Two bases at local x -5 and 5 with base power 2 and 3, each with a TilemapBoid. The
		// satellite prefab lives under the tilemap, so the rebuild count below includes it.
		TilemapData map = TileGridTests.Grid(20, 20);
		GameObject prefab = new GameObject("Satellite");
		prefab.transform.SetParent(map.transform, false);
		prefab.AddComponent<MapLocation>();
		prefab.AddComponent<TilemapBoid>();
		GameObject go = new GameObject("Strategy");
		go.SetActive(false);
		MapStrategyLayer layer = go.AddComponent<MapStrategyLayer>();
		layer.tilemap = map;
		layer.mapLocationPrefab = prefab;
		layer.enemyBases = new MapLocation[2];
		for (int i = 0; i < 2; i++)
		{
			layer.enemyBases[i] = new GameObject("Base " + i).AddComponent<MapLocation>();
			layer.enemyBases[i].gameObject.AddComponent<TilemapBoid>();
			layer.enemyBases[i].isBase = true;
			layer.enemyBases[i].basePower = 2 + i;
			layer.enemyBases[i].transform.SetParent(map.transform, false);
			layer.enemyBases[i].transform.localPosition = new Vector3(i * 10 - 5, 0, 0);
		}
		go.SetActive(true);
		return layer;
	}

	[Fact]
	public void StrategyMapSpreadsSatellitesAroundEachBaseAndSavesThem()
	{
		GameObject data = new GameObject("GameData");
		data.SetActive(false);
		data.AddComponent<GameData>().playerData = new PlayerData();
		data.SetActive(true);
		MapStrategyLayer layer = Strategy();

		// After 1.1 the layer must have saved 2 + 3 + 4 + 15 = 24 locations, with saved[0] linking
		// 3 maps and saved[4] linking 4. Base 1's power must be 7, the heat at its position at
		// least 7, and base 0's TilemapBoid disabled.
		Host.Run(1.1f);

		List<MapLocationSaveData> saved = GameData.getSavedMapLocations();
		Assert.Equal(2 + 3 + 4 + 15, saved.Count);
		Assert.Equal(3, saved[0].linkedMaps.Count);
		Assert.Equal(4, saved[4].linkedMaps.Count);
		Assert.Equal(7, layer.enemyBases[1].getPower());
		Assert.True(MapStrategyLayer.getHeatAt(layer.enemyBases[1].transform.position) >= 7);
		Assert.False(layer.enemyBases[0].GetComponent<TilemapBoid>().enabled);

		// Remembers one saved satellite position, then rebuilds from a fresh GameData that is
		// given the saved list before activation.
		Vector3 satellite = saved[5].pos;
		Host.Reset();
		data = new GameObject("GameData");
		data.SetActive(false);
		data.AddComponent<GameData>().playerData = new PlayerData();
		data.GetComponent<GameData>().savedMapLocations = saved;
		data.SetActive(true);
		layer = Strategy();
		Host.Frame();
		// After one frame the tilemap must again hold 24 MapLocations, one at the remembered
		// position, and base 1 must have its 4 satellites back.
		MapLocation[] rebuilt = layer.tilemap.GetComponentsInChildren<MapLocation>();
		Assert.Equal(24, rebuilt.Length);
		Assert.Contains(rebuilt, m => m.transform.position == satellite);
		Assert.Equal(4, layer.enemyBases[1].satelliteLocations.Count);
	}
}
