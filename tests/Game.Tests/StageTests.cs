using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
	public StageTests()
	{
		Host.Reset();
		GameData.usingLoadedData = false;
		GameData.stageIndex = 0;
		MainGame.aliveEnemies = 0;
	}

	// the stage's services: camera, layers, squad control, and the hud and game data kept from the boot
	internal static void Services()
	{
		GameObject hp = Host.Asset("NwHealthBar");
		hp.AddComponent<HealthBarSprite>().healthBar = hp.AddComponent<UnityEngine.UI.Image>();
		Resources.Add("HUD/player signs/NwHealthBar", hp);
		new GameObject("LayerData").AddComponent<LayerData>();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		cursor.AddComponent<MouseCursorSprite>();
		new GameObject("CommandoControl").AddComponent<CommandoControl>();
		new GameObject("BoidSystem").AddComponent<BoidSystem>();
	}

	static GameObject At(string name, Transform parent, float x, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	// the player's truck: a 4x4 deck (one tile takes no turret), a boarding section and a base boid at each end,
	// a deploy zone in front and behind
	internal static MapPlayerVehicle Truck()
	{
		MapPlayerVehicle truck = Inactive<MapPlayerVehicle>("Truck");
		PlayerBase pb = At("_PlayerBase", truck.transform, 0, 0).AddComponent<PlayerBase>();
		pb.vehicleObject = truck.gameObject;
		GameObject deck = At("Deck", pb.transform, 0, 0);
		deck.SetActive(false);
		pb.tilemap = deck.AddComponent<TilemapData>();
		pb.tilemap.mapWidth = pb.tilemap.mapHeight = 4;
		GameObject floor = At("Floor", deck.transform, 0, 0);
		floor.layer = LayerMask.NameToLayer("Terrain");
		floor.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
		GameObject hatch = At("Hatch", deck.transform, 1.5f, 1.5f);
		hatch.layer = floor.layer;
		hatch.tag = "noTurret";
		hatch.AddComponent<BoxCollider>().size = new Vector3(1, 1.2f, 1);
		deck.SetActive(true);
		pb.aboardSections = new AboardSection[2];
		pb.baseBoids = new Boid[2];
		for (int i = 0; i < 2; i++)
		{
			float z = i == 0 ? 6 : -6;
			AboardSection a = pb.aboardSections[i] = At("Aboard" + i, deck.transform, 0, z * 0.5f).AddComponent<AboardSection>();
			a.path = new[] { At("Entry" + i, a.transform, 0, z * 0.5f), At("Deck" + i, deck.transform, 0, z * 0.2f) };
			a.point2ref = At("Point2" + i, truck.transform, 4, z);
			pb.baseBoids[i] = At("Boid" + i, truck.transform, 0, z * 0.5f).AddComponent<Boid>();
			pb.baseBoids[i].radius = 3;
			pb.baseBoids[i].dontMove = true;
		}
		pb.frontDeployZone = At("Front", truck.transform, 0, 60).AddComponent<BoxCollider>();
		pb.backDeployZone = At("Back", truck.transform, 0, -60).AddComponent<BoxCollider>();
		pb.frontDeployZone.size = pb.backDeployZone.size = new Vector3(40, 1, 10);
		At("BaseCamera", pb.transform, 0, -10).AddComponent<Camera>();
		pb.gameObject.AddComponent<GameCamera>();
		truck.gameObject.SetActive(true);
		return truck;
	}

	static T Inactive<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static StageManag Stage(params GameObject[] scripts)
	{
		StageManag sm = Inactive<StageManag>("StageManag");
		sm.stageScripts = new List<GameObject>(scripts);
		sm.gameObject.SetActive(true);
		return sm;
	}

	static void Hud()
	{
		new GameObject("GameData").AddComponent<GameData>();
		GeneralHud hud = Inactive<GeneralHud>("GeneralHud");
		hud.pausePopup = hud.gameObject.AddComponent<PausePopup>();
		hud.gameObject.AddComponent<CombatHud>().itemSlots = new HudItemSlot[0];
		hud.gameObject.SetActive(true);
	}

	[Fact]
	public void StageRunsCameraFocusCutsceneThenReturnsToManager()
	{
		Hud();
		SceneManager.SetBuildScenes("Management Scene", "Stage");
		SS_CameraFocus focus = null;
		SceneManager.sceneLoaded += (s, m) =>
		{
			if (s.name != "Stage") return;
			Services();
			Camera main = Camera.main;
			main.gameObject.AddComponent<GameCamera>();
			focus = Inactive<SS_CameraFocus>("Focus");
			focus.cameraRef = new GameObject("CutCam").AddComponent<Camera>();
			focus.cameraRef.transform.position = new Vector3(10, 20, -5);
			Stage(focus.gameObject, Inactive<ReturnToManager>("Return").gameObject);
		};
		SceneManager.LoadScene("Management Scene");
		Host.Frame();
		MainManager.loadScene("Stage");
		Host.Run(2);

		Assert.Equal("Stage", SceneManager.GetActiveScene().name);
		Assert.False(focus.isDone);
		Assert.True(Vector3.Distance(new Vector3(10, 20, -5), Camera.main.transform.position) < 1);
		Host.Run(2);

		Assert.Equal("Management Scene", SceneManager.GetActiveScene().name);
		Assert.True(MainManager.isLoadingFromStage());
	}

	[Fact]
	public void SequencerResumesSavedIndexSkipsOnShopCloseAndReportsStageComplete()
	{
		Hud();
		Services();
		GameData.usingLoadedData = true;
		GameData.stageIndex = 1;
		StageScript[] ss = new StageScript[4];
		for (int i = 0; i < ss.Length; i++) ss[i] = Inactive<StageScript>("SS" + i);
		DDMainShop shop = Inactive<DDMainShop>("Shop");
		shop.areYouSureToBuyScreen = shop.notEnoughMoneyScreen = new GameObject("Sure");
		shop.gameObject.SetActive(true);
		StageManag sm = Stage(ss[0].gameObject, ss[1].gameObject, ss[2].gameObject, ss[3].gameObject);
		Host.Run(0.5f);

		Assert.False(ss[0].gameObject.activeSelf);
		Assert.True(ss[1].gameObject.activeSelf);
		shop.closeShop();
		Host.Frame();
		Assert.False(ss[1].gameObject.activeSelf);
		Assert.True(ss[2].gameObject.activeSelf);
		Object.Destroy(ss[2].gameObject);
		Host.Run(0.1f);
		Assert.Equal(3, StageManag.getCurrentStageIndex());
		Assert.False(GameData.instance.stageSucess);

		ss[3].isDone = true;
		Host.Run(0.1f);
		Assert.True(GameData.instance.stageSucess);
		Assert.False(sm.enabled);
	}

	[Fact]
	public void MainVehicleMakesItsBaseTheOneEveryScriptQueries()
	{
		Services();
		MapPlayerVehicle truck = Truck();
		MapPlayerVehicle.initializeMainVehicle(truck);
		Host.Frame();

		PlayerBase pb = PlayerBase.instance;
		Assert.Same(truck.playerBase, pb);
		Assert.Equal(15, pb.getMainTiles().Count);
		Tiledata tile = PlayerBase.getNearestFreeTile(new Vector3(1.4f, 0, 0.3f), 4);
		Assert.Equal(new Vector2(3, 2), new Vector2(tile.x, tile.y));
		Assert.Null(PlayerBase.getNearestFreeTile(new Vector3(30, 0, 0), 4));
		Assert.Same(pb.aboardSections[1].path[0], PlayerBase.getNearestBaseGOPoint(new Vector3(3, 0, -20)));
		Assert.Same(pb.aboardSections[0], StageManag.getNearestAboardSection(new Vector3(0, 0, 9)));
		Assert.Same(pb.backDeployZone, PlayerBase.getSpawnCollider(false));
		Assert.Equal(-1f, PlayerBase.getNearestBoidDis(new Vector3(0, 0, 5)), 3);

		PlayerBase.moveCameraTo(new Vector3(20, 0, 0));
		Host.Run(3);
		Assert.Equal(20f, PlayerBase.getGameCamera().cam.transform.position.x, 1);
	}
}
