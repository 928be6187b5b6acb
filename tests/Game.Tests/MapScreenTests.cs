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
		GameData.playerFuel = 100;
		GameData.travelTime = 0;
		GameData.difficultyLevel = 1;
		GameData.isNight = false;
		GameData.instance = null;
		GeneralHud.instance = null;
		typeof(MainManager).GetField("loadingFromStage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
	}

	static Text Label(string name)
	{
		return new GameObject(name).AddComponent<Text>();
	}

	static MapEquipmentData[] Chances(string item, float percentage)
	{
		return new[] { new MapEquipmentData { item = new GameObject(item).AddComponent<ItemID>(), percentage = percentage } };
	}

	// The management scene's map window: the map camera, the player's pin driven by the mouse, the popup and a stage node.
	static MapTravelSystem Travel(out ManagementWindowMap window, out MapLeafNode node)
	{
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
		mapPopup.button1.AddComponent<Button>().onClick.AddListener(travel.ConfirmOption1);
		mapPopup.button2.AddComponent<Button>().onClick.AddListener(travel.ConfirmOption2);
		window = new GameObject("Window Map").AddComponent<ManagementWindowMap>();
		window.mapTravelSystem = travel;
		Host.Frame();
		return travel;
	}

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

		window.showWindow(null);
		DriveTo(travel, node.transform.position, 2);

		Assert.True(travel.mapPopup.gameObject.activeSelf);
		Assert.Equal("Oasis\nEnemy Power: 2 (Difficult)\nEnemy hardware: \nTank - 30%\nRewards: \n$ 300\nMedkit - 50%\n", travel.mapPopup.descriptionText.text);
		Assert.StartsWith("Time: ", travel.testText.text);
		Assert.True(GameData.playerFuel < 100);

		travel.mapPopup.button1.GetComponent<Button>().onClick.Invoke();
		Host.Run(2);

		Assert.Equal(2, GameData.difficultyLevel);
		Assert.Equal("Oasis", SceneManager.GetActiveScene().name);
		Assert.True(sceneBase != null && sceneBase.activeSelf);
		Assert.True(travel == null);
	}

	[Fact]
	public void PopupSkipsAnOfflineStageAndClosesWhenThePinDrivesOff()
	{
		ManagementWindowMap window;
		MapLeafNode node;
		MapTravelSystem travel = Travel(out window, out node);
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
		GameObject go = new GameObject("Management");
		go.SetActive(false);
		ManagementSystem management = go.AddComponent<ManagementSystem>();
		management.windows = new[] { travel.gameObject };
		management.stageLoadPopup = new GameObject("Load stage?");
		management.loadingButton = new GameObject("Loading");
		management.moneyText = Label("Money");
		go.SetActive(true);

		DriveTo(travel, area.transform.position, 2);
		Assert.True(stageArea.highlight.activeSelf);
		Assert.True(travel.stageAboardButton.activeSelf);
		Assert.Equal("Swamp", travel.stageAboardText.text);

		travel.loadMap();
		Assert.True(management.stageLoadPopup.activeSelf);
		Assert.False(travel.activated);
	}
}
