/*
 * Assembles stage situations from bare GameObjects, advances Host by whole frames or by simulated
 * seconds, and then checks what the game's scripts did to positions, counts, flags and static
 * state. The shared builders add components to objects that are still inactive and activate them
 * last. Unity defers Awake and OnEnable on inactive objects, so those callbacks only run once
 * every reference is wired. Because the game keeps much of its state in statics, the constructor
 * puts each static these tests touch back to a neutral value first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests
{
	public StageTests()
	{
		// xUnit creates a new instance for each test, so this runs before every test. Without it,
		// loaded-data flags, the stage index, the alive-enemy count and the main vehicle would
		// leak from earlier tests.
		Host.Reset();
		GameData.usingLoadedData = false;
		GameData.stageIndex = 0;
		MainGame.aliveEnemies = 0;
		MapPlayerVehicle.currentVehicle = null;
		MapPlayerVehicle.worldMode = false;
		WorldTravelSystem.resetGameOverLock();
		DifficultyReg.platoonScaleRatio = 1;
	}

	// the stage's services: camera, layers, squad control, and the hud and game data kept from the boot
	internal static void Services()
	{
		GameObject hp = Host.Asset("NwHealthBar");
		// The health bar prefab carries its own Image, assigned as the sprite's healthBar on the
		// same object.
		hp.AddComponent<HealthBarSprite>().healthBar = hp.AddComponent<UnityEngine.UI.Image>();
		Resources.Add("HUD/player signs/NwHealthBar", hp);
		Resources.Add("_effects/Effect_Flesh Hit", Host.Asset("Hit"));
		new GameObject("LayerData").AddComponent<LayerData>();
		// GameData is added while its object is inactive, so playerData is already set when its
		// Awake and OnEnable run on activation.
		GameData gd = Inactive<GameData>("GameData");
		gd.playerData = new PlayerData();
		gd.gameObject.SetActive(true);
		// Camera.main finds this camera through the MainCamera tag; later tests move it or read it
		// through that lookup.
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		cursor.AddComponent<MouseCursorSprite>();
		new GameObject("CommandoControl").AddComponent<CommandoControl>();
		new GameObject("BoidSystem").AddComponent<BoidSystem>();
		new GameObject("TilemapUtilities").AddComponent<TilemapUtilities>();
		Resources.Add("interface/warningHelpNeeded", Host.Asset("Warning"));
		Resources.Add("_misc/WatchArea", Host.Asset("Watch").AddComponent<SphereWatch>().gameObject);
	}

	/// <summary>
	/// Places a named child at local (x, 0, z). A null parent leaves it at the scene root, where
	/// the local position is also the world position.
	/// </summary>
	static GameObject At(string name, Transform parent, float x, float z)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, 0, z);
		return go;
	}

	static void Ground()
	{
		GameObject g = new GameObject("Ground");
		// Centred at y -0.5 with height 1, so the 400 by 400 slab's top face is at y 0 on the
		// Terrain layer.
		g.transform.position = new Vector3(0, -0.5f, 0);
		g.layer = LayerMask.NameToLayer("Terrain");
		g.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
	}

	// an enemy car (a prefab when go is an asset): nav driver, ground motor on two axles, and its behaviour
	internal static T Car<T>(GameObject go, float x = 0, float z = 0) where T : Component
	{
		go.transform.position = new Vector3(x, 0.3f, z);
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
		go.AddComponent<UnityEngine.AI.NavMeshAgent>().radius = 2.5f;
		VehicleMotor_Ground motor = go.AddComponent<VehicleMotor_Ground>();
		motor.axleInfos = new List<AxleInfo>();
		// Two axles with wheels at local x -1 and 1. Axle i=0 sits at z 1.5 and steers, and axle
		// i=1 sits at z -1.5 and is driven.
		for (int i = 0; i < 2; i++)
			motor.axleInfos.Add(new AxleInfo
			{
				leftWheel = At("WheelL", go.transform, -1, 1.5f - 3 * i).AddComponent<WheelCollider>(),
				rightWheel = At("WheelR", go.transform, 1, 1.5f - 3 * i).AddComponent<WheelCollider>(),
				steering = i == 0,
				motor = i == 1
			});
		go.AddComponent<VehicleDriverNav>().motor = motor;
		// The behaviour T is added after the motor and driver exist. Only when T is a BaseDuty is
		// it flagged as an enemy; other components are returned unchanged.
		T t = go.AddComponent<T>();
		BaseDuty duty = t as BaseDuty;
		if (duty != null) duty.isEnemy = true;
		return t;
	}

	// an enemy soldier prefab, or a commando of the squad
	internal static GameObject Soldier(bool enemy = true)
	{
		GameObject go = Host.Asset("Punk");
		go.AddComponent<BoxCollider>();
		go.AddComponent<TilemapBoid>();
		At("Gun", go.transform, 0, 0).AddComponent<BaseWeapon>();
		go.AddComponent<BaseShooter>();
		// The squad path returns early with a DutyCommando and no patrol. The enemy path gets an
		// Enemy_BasePatrol with an empty path list, for scripts to fill later.
		if (!enemy)
			return go.AddComponent<DutyCommando>().gameObject;
		Enemy_BasePatrol p = go.AddComponent<Enemy_BasePatrol>();
		p.isEnemy = true;
		p.objPath = new List<GameObject>();
		return go;
	}

	// the squad: one commando standing at x, z in the given slots of CommandoControl
	static DutyCommando Commando(float x, float z, params int[] slots)
	{
		// Each call instantiates a new commando from a new prefab and puts the same instance into
		// every listed CommandoControl slot. Slots that are not listed are left untouched.
		DutyCommando dc = Object.Instantiate(Soldier(false)).GetComponent<DutyCommando>();
		dc.transform.position = new Vector3(x, 0, z);
		foreach (int i in slots) CommandoControl.instance.comandos[i] = dc;
		return dc;
	}

	// a para-bomb prefab that blows up into an explosion prefab, and a muzzle flash prefab
	static GameObject Bomb()
	{
		GameObject go = Host.Asset("ParaBomb");
		ParaBomb pb = go.AddComponent<ParaBomb>();
		pb.speed = 40;
		pb.sprite = At("Chute", go.transform, 0, 0);
		pb.bulletBall = At("Ball", go.transform, 0, 0);
		pb.explosion = Host.Asset("Blast");
		pb.explosion.AddComponent<Damageable>();
		return go;
	}

	static int Count(string name)
	{
		int n = 0;
		// FindObjectsOfType returns only active objects. Instantiate appends "(Clone)" to names,
		// so counting a name such as "ParaBomb(Clone)" counts live spawned copies and excludes the
		// prefab itself.
		foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == name) n++;
		return n;
	}

	// a troop transport prefab carrying the soldiers in its cargo
	internal static GameObject Transport(params GameObject[] cargo)
	{
		GameObject go = Host.Asset("DropCar");
		// Car<DropCarTurbo> gives the transport the full wheeled rig, and the result is used as
		// its TroopTransport.
		TroopTransport tt = Car<DropCarTurbo>(go);
		tt.hullBouncer = At("Hull", go.transform, 0, 0).AddComponent<HullBouncer>();
		tt.rigPoints = new GameObject[4];
		// Integer division picks the row: i=0 gives (-0.5, -0.5), i=1 gives (0.5, -0.5), i=2 gives
		// (-0.5, 0.5) and i=3 gives (0.5, 0.5). That makes four seats around the centre.
		for (int i = 0; i < 4; i++) tt.rigPoints[i] = At("Seat", go.transform, i % 2 - 0.5f, i / 2 - 0.5f);
		go.AddComponent<DropCarCargoFill>().cargo = cargo;
		go.AddComponent<DropCarReg>().strenghtValue = 3;
		return go;
	}

	// the player's truck: a 4x4 deck (one tile takes no turret), a boarding section and a base boid at each end,
	// a deploy zone in front and behind
	internal static MapPlayerVehicle Truck(params System.Type[] parts)
	{
		// The truck stays inactive until every part is wired and the extra component types are
		// added. Only then does SetActive(true) run their Awake calls, in one pass.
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
			// i=0 builds the front end (z 6) and i=1 the back end (z -6). The aboard section and
			// base boid sit at z ±3, the entry point a further ±3 out, the deck point at ±1.2, and
			// point2ref at (4, ±6) on the truck.
			float z = i == 0 ? 6 : -6;
			AboardSection a = pb.aboardSections[i] = At("Aboard" + i, deck.transform, 0, z * 0.5f).AddComponent<AboardSection>();
			a.path = new[] { At("Entry" + i, a.transform, 0, z * 0.5f), At("Deck" + i, deck.transform, 0, z * 0.2f) };
			a.point2ref = At("Point2" + i, truck.transform, 4, z);
			pb.baseBoids[i] = At("Boid" + i, truck.transform, 0, z * 0.5f).AddComponent<Boid>();
			pb.baseBoids[i].radius = 3;
			pb.baseBoids[i].dontMove = true;
		}
		// The deploy zones are 40 by 10 boxes, 60 units ahead of and behind the truck. Tests 734
		// and 327 read them back as the front and back spawn areas.
		pb.frontDeployZone = At("Front", truck.transform, 0, 60).AddComponent<BoxCollider>();
		pb.backDeployZone = At("Back", truck.transform, 0, -60).AddComponent<BoxCollider>();
		pb.frontDeployZone.size = pb.backDeployZone.size = new Vector3(40, 1, 10);
		At("BaseCamera", pb.transform, 0, -10).AddComponent<Camera>();
		pb.gameObject.AddComponent<GameCamera>();
		foreach (System.Type t in parts) truck.gameObject.AddComponent(t);
		truck.gameObject.SetActive(true);
		return truck;
	}

	/// <summary>
	/// The object is parented and then given T while inactive, so the caller controls when T's
	/// Awake runs by calling SetActive.
	/// </summary>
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
		// The script list is set before activation, so StageManag already sees the scripts when it
		// wakes.
		sm.stageScripts = new List<GameObject>(scripts);
		sm.gameObject.SetActive(true);
		return sm;
	}

	static void Hud()
	{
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
		// The scene contents are built in the sceneLoaded handler, so they exist only once the
		// Stage scene has actually loaded through MainManager.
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
		// After 2 seconds the cutscene is still running and the main camera has reached CutCam's
		// position (10, 20, -5). After 2 more seconds ReturnToManager has loaded the management
		// scene.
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
		Services();
		Hud();
		// With loaded data and stageIndex 1, the manager starts at the second script and leaves
		// ss[0] inactive.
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
		// Each of three events moves the sequence on by one script. Closing the shop advances it,
		// destroying the running script advances it, and isDone on the last one marks stageSucess
		// and disables the manager.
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
		// The point (1.4, 0, 0.3) within radius 4 resolves to tile (3, 2). A point 30 units away
		// finds no tile within radius 4 and yields null.
		Tiledata tile = PlayerBase.getNearestFreeTile(new Vector3(1.4f, 0, 0.3f), 4);
		Assert.Equal(new Vector2(3, 2), new Vector2(tile.x, tile.y));
		Assert.Null(PlayerBase.getNearestFreeTile(new Vector3(30, 0, 0), 4));
		// From (3, 0, -20) the back section's entry point is nearest. From (0, 0, 9) the front
		// section is nearest.
		Assert.Same(pb.aboardSections[1].path[0], PlayerBase.getNearestBaseGOPoint(new Vector3(3, 0, -20)));
		Assert.Same(pb.aboardSections[0], StageManag.getNearestAboardSection(new Vector3(0, 0, 9)));
		Assert.Same(pb.backDeployZone, PlayerBase.getSpawnCollider(false));
		// The point (0, 0, 5) is 2 units from the front boid at z 3, and that boid's radius is 3,
		// so 2 - 3 gives -1: a negative value means the point is inside the boid.
		Assert.Equal(-1f, PlayerBase.getNearestBoidDis(new Vector3(0, 0, 5)), 3);

		PlayerBase.moveCameraTo(new Vector3(20, 0, 0));
		Host.Run(3);
		Assert.Equal(20f, PlayerBase.getGameCamera().cam.transform.position.x, 1);
	}

	[Fact]
	public void PlayerDrivesTheTruckOnTheMapWithTheAxesAndABoatAsABoid()
	{
		Services();
		MapPlayerVehicle truck = Truck(typeof(Rigidbody), typeof(EVP.VehicleController), typeof(PlayerVehicleController));
		MapPlayerVehicle.initializeMainVehicle(truck);
		MapPlayerVehicle.worldMode = true;
		// Full vertical and horizontal axes in world mode should move the truck more than 20
		// units, turn it more than 10 degrees and bring it above speed 20 within 2 seconds.
		// Releasing vertical should stop it.
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", 1);
		Host.Run(2);

		Assert.True(truck.transform.position.magnitude > 20);
		Assert.True(truck.transform.eulerAngles.y > 10);
		Assert.True(truck.getSpeed() > 20);
		Input.SetAxis("Vertical", 0);
		Host.Run(1);
		Assert.Equal(0f, truck.getSpeed(), 2);

		GameObject boat = new GameObject("Boat");
		boat.AddComponent<ManueverBoid>().speed = 5;
		boat.AddComponent<PlayerVehicleController>();
		// Calling initializeMainVehicle again hands control to a boat that moves as a ManueverBoid
		// rather than on wheels.
		MapPlayerVehicle.initializeMainVehicle(boat.AddComponent<MapPlayerVehicle>());
		Input.SetAxis("Vertical", 1);
		Host.Run(1);
		Assert.True(boat.transform.position.magnitude > 3);
		Assert.True(boat.transform.position.x > 0.5f);
	}

	[Fact]
	public void RammingHurtsEnemiesBySpeedAndSlowsTheTruckUntilEnemyFireKillsIt()
	{
		Services();
		MapPlayerVehicle truck = Truck(typeof(Rigidbody), typeof(EVP.VehicleController), typeof(PlayerVehicleController), typeof(PlayerVehicleDuty));
		MapPlayerVehicle.initializeMainVehicle(truck);
		PlayerVehicleWorldDamager bumper = Inactive<PlayerVehicleWorldDamager>("Bumper", truck.transform);
		// A trigger on the player bullet layer, 4 units ahead, with damage 50, acting as the
		// truck's bumper.
		bumper.transform.localPosition = new Vector3(0, 0, 4);
		bumper.gameObject.layer = LayerData.layerBulletsPlayer;
		bumper.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		bumper.damage = bumper.damageAT = 50;
		bumper.trajectory = BaseBullet.Trajectory.stationary;
		bumper.playerVehicle = truck;
		bumper.gameObject.SetActive(true);
		BaseSoldier enemy = Inactive<BaseSoldier>("Punk");
		enemy.isEnemy = true;
		enemy.maxEnergy = 12;
		enemy.transform.position = new Vector3(0, 0, 20);
		enemy.gameObject.AddComponent<BoxCollider>();
		enemy.gameObject.SetActive(true);
		Host.Frame();
		truck.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 20);
		Host.Run(1.2f);

		Assert.True(enemy.isAlive);
		// The enemy starts with 12 energy and is left with 2, so the ram dealt 10 rather than the
		// bumper's flat 50. The truck's speed falls from 20 to below 16.
		Assert.Equal(2f, enemy.currentEnergy, 1);
		Assert.True(truck.getSpeed() < 16);
		Assert.NotNull(bumper);

		// A stationary enemy shot of 100 damage on the truck kills its duty and disables its
		// VehicleController.
		Shoot(truck.transform.position, 100, false);
		Host.Run(0.1f);
		Assert.False(truck.GetComponent<PlayerVehicleDuty>().isAlive);
		Assert.False(truck.GetComponent<EVP.VehicleController>().enabled);
	}

	[Fact]
	public void MouseHeldOnTheGroundDrivesTheCarTowardThePoint()
	{
		Services();
		// The camera looks straight down from y 60, so WorldToScreenPoint maps the ground point
		// (30, 0, 30) to a mouse position and the controller can ray back to it.
		Camera.main.transform.position = new Vector3(0, 60, 0);
		Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
		GameObject car = new GameObject("Car");
		car.AddComponent<Rigidbody>();
		EVP.VehicleController vc = car.AddComponent<EVP.VehicleController>();
		EdyCarMouseController mouse = car.AddComponent<EdyCarMouseController>();
		Vector3 target = new Vector3(30, 0, 30);
		Input.mousePosition = Camera.main.WorldToScreenPoint(target);
		Input.SetMouseButton(0, true);
		Host.Run(1.5f);

		Assert.True(Vector3.Distance(car.transform.position, target) < 30);
		// The target lies at 45 degrees, so the heading is required to land between 15 and 90
		// degrees. Releasing the button applies the full handbrake and the car comes to rest.
		Assert.True(car.transform.eulerAngles.y > 15 && car.transform.eulerAngles.y < 90);
		Input.SetMouseButton(0, false);
		Host.Run(1);
		Assert.Equal(1f, vc.handbrakeInput);
		Assert.Equal(0f, vc.speed, 2);

		// With continuousForwardAndReverse off, holding LeftControl with the button down makes the
		// throttle negative. Releasing LeftControl makes it positive again.
		mouse.continuousForwardAndReverse = false;
		Input.SetMouseButton(0, true);
		Input.SetKey(KeyCode.LeftControl, true);
		Host.Frame();
		Assert.True(vc.throttleInput < 0);
		Input.SetKey(KeyCode.LeftControl, false);
		Host.Frame();
		Assert.True(vc.throttleInput > 0);
	}

	[Fact]
	public void AssaultCarDrivesItselfToItsPositionOnWheelsAndNavMesh()
	{
		Services();
		Ground();
		GameObject go = new GameObject("AttackCar");
		go.SetActive(false);
		AssaultUnit unit = Car<AssaultUnit>(go);
		go.SetActive(true);
		Host.Frame();
		Vector3 target = new Vector3(-20, 0, 40);
		unit.goToNewPosition(target);
		Host.Run(2);
		// The heading toward (-20, 0, 40) from the origin is atan2(-20, 40), about -26.6 degrees,
		// which wraps to 333.4. Precision 0 compares rounded whole degrees.
		Assert.Equal(333.4f, go.transform.eulerAngles.y, 0);
		float nearest = 99;
		for (int i = 0; i < 180; i++)
		{
			Host.Frame();
			nearest = Mathf.Min(nearest, Vector3.Distance(go.transform.position, target));
		}
		// The car may pass through the target or circle it, so the test tracks the closest
		// distance over 180 frames rather than the final distance.
		Assert.True(nearest < 3, nearest.ToString());
	}

	/// <summary>
	/// Zero speed keeps the shot where it spawns, and the layer picks which side it hurts.
	/// </summary>
	static BaseBullet Shoot(Vector3 at, float damage, bool byPlayer = true)
	{
		BaseBullet shot = Inactive<BaseBullet>("Shot");
		shot.gameObject.layer = byPlayer ? LayerData.layerBulletsPlayer : LayerData.layerBulletsEnemy;
		shot.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		shot.damage = damage;
		shot.bulletSpeed = 0;
		shot.transform.position = at;
		shot.gameObject.SetActive(true);
		return shot;
	}

	static float SeekFor(VehicleBehaviour vb, Vector3 target, float seconds)
	{
		float z = vb.transform.position.z;
		// The loop runs seconds*60 frames, calling Seek before each one, and returns only the
		// change in z.
		for (int i = 0; i < seconds * 60; i++)
		{
			vb.Seek(target);
			Host.Frame();
		}
		return vb.transform.position.z - z;
	}

	[Fact]
	public void RoadCombatCarSlidesWhereItIsSteeredAndLosesSpeedWhenHit()
	{
		Services();
		GameObject go = new GameObject("Jeep");
		go.SetActive(false);
		VehicleBehaviour vb = Car<VehicleBehaviour>(go);
		go.SetActive(true);
		Vector3 ahead = new Vector3(0, 0.3f, 200);

		// Before lockToRoadCombat, Seek moves nothing. Afterwards the car covers about 10 units a
		// second. In the second after a 1-damage hit it covers only 3 to 7 units and drops to 4
		// energy, then returns to 10 in the following second.
		Assert.Equal(0f, SeekFor(vb, ahead, 1), 2);
		vb.lockToRoadCombat();
		Assert.Equal(10f, SeekFor(vb, ahead, 1), 0);
		Shoot(go.transform.position, 1);
		float hitSecond = SeekFor(vb, ahead, 1);
		Assert.True(hitSecond > 3 && hitSecond < 7, hitSecond.ToString());
		Assert.Equal(4f, vb.currentEnergy);
		Assert.Equal(10f, SeekFor(vb, ahead, 1), 0);
	}

	[Fact]
	public void TransportCatchesTheTruckUnloadsItsTroopsAboardThenFlees()
	{
		Services();
		MapPlayerVehicle truck = Truck();
		MapPlayerVehicle.initializeMainVehicle(truck);
		TroopTransport tt = Object.Instantiate(Transport(Soldier(), Soldier())).GetComponent<TroopTransport>();
		// The transport starts 20 units behind and 10 to the side of the truck. Within 5 seconds
		// it must empty its soldiers onto the truck's tilemap, parent them to it and complete its
		// mission. It then falls back past z -25 and is destroyed, which is why Unity's == null
		// holds.
		tt.transform.position = new Vector3(10, 0.3f, -20);
		tt.lockToRoadCombat();
		List<DutyCommando> troops = new List<DutyCommando>(tt.soldiers);
		Host.Run(5);

		Assert.Empty(tt.soldiers);
		foreach (DutyCommando dc in troops)
		{
			Assert.Same(truck.playerBase.tilemap, dc.tilemapData);
			Assert.Same(truck.playerBase.tilemap.transform, dc.transform.parent);
		}
		Assert.True(tt.missionIsComplete);
		Host.Run(3);
		Assert.True(tt.transform.position.z < -25);
		Host.Run(4);
		Assert.True(tt == null);
	}

	[Fact]
	public void TransportParkedAtALocationDropsItsTroopsOnPatrol()
	{
		Services();
		Location loc = Inactive<Location>("Outpost");
		loc.gameObject.AddComponent<MeshRenderer>();
		loc.gameObject.AddComponent<MeshFilter>();
		loc.parkingAreas = new[] { new PlayerParkingData() };
		GameObject site = At("Site", loc.transform, 0, 0);
		site.AddComponent<EnemyHQ>();
		TilemapData ground = site.AddComponent<TilemapData>();
		ground.mapWidth = ground.mapHeight = 20;
		GameObject floor = At("Floor", site.transform, 0, 0);
		floor.transform.localPosition = new Vector3(0, -0.5f, 0);
		floor.layer = LayerMask.NameToLayer("Terrain");
		floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
		ground.patrolPoints = new List<GameObject> { At("P0", site.transform, 5, 5), At("P1", site.transform, -5, 5) };
		site.AddComponent<SS_LocationBase>();
		loc.gameObject.SetActive(true);
		// Two root nodes 30 units apart, joined by a four-point spline. getRDriveData receives
		// them with the location, so the transport drives to the outpost. Its troops receive the
		// outpost's tilemap and both patrol points.
		RoadNode from = new GameObject("From").AddComponent<RoadNode>(), to = At("To", null, 0, 30).AddComponent<RoadNode>();
		RoadNodeConnection road = from.roadLines[0] = new GameObject("Road").AddComponent<RoadNodeConnection>();
		from.roadsOut[0] = to;
		road.bspline = road.gameObject.AddComponent<BezierSpline>();
		road.bspline.points = new[] { new Vector3(0, 0, -3), new Vector3(0, 0, -1), new Vector3(0, 0, 1), new Vector3(0, 0, 30) };
		road.bspline.scales = new float[4];
		TroopTransport tt = Object.Instantiate(Transport(Soldier(), Soldier())).GetComponent<TroopTransport>();
		List<DutyCommando> troops = new List<DutyCommando>(tt.soldiers);
		tt.getRDriveData(new ReinforcementDriveData(from, to, true, road, null, Vector3.zero, loc));
		Host.Run(3);

		Assert.Empty(tt.soldiers);
		foreach (DutyCommando dc in troops)
		{
			Assert.Same(ground, dc.tilemapData);
			Assert.Equal(2, ((Enemy_BasePatrol)dc).objPath.Count);
		}
	}

	[Fact]
	public void DropCarSeatsTroopsBeyondItsDropPointsOnTheFirstAndTimesItsRunByItsSpeed()
	{
		Services();
		GameObject prefab = Transport();
		prefab.GetComponent<TroopTransport>().soldier = Soldier();
		TroopTransport tt = Object.Instantiate(prefab).GetComponent<TroopTransport>();
		tt.gameObject.AddComponent<Boid>().speed = 5;
		tt.transform.position = new Vector3(0, 0, 30);
		// Six soldiers on four seats: the test expects the sixth one, index 5, to sit on seat 0.
		// The ETA of 6 matches the 30 units from the origin divided by the boid speed of 5.
		tt.layDrops(6);

		Assert.Equal(6, tt.soldiers.Count);
		Assert.Equal(tt.rigPoints[0].transform.position, tt.soldiers[5].transform.position);
		Assert.Equal(6f, tt.GetComponent<DropCarReg>().getETA(), 2);
	}

	[Fact]
	public void MortarBoatLobsParaBombsOntoTheCommandosWhenTheTruckDrivesBy()
	{
		Services();
		Ground();
		MapPlayerVehicle truck = Truck();
		MapPlayerVehicle.initializeMainVehicle(truck);
		MapPlayerVehicle.worldMode = true;
		// One commando at (3, 0, 2) fills all four slots, so whichever slot the boat aims at, the
		// blast must land at x 3 and z 2.
		DutyCommando dc = Commando(3, 2, 0, 1, 2, 3);
		GameObject go = new GameObject("MortarBoat");
		go.SetActive(false);
		EnemyCar_MortarBoat boat = Car<EnemyCar_MortarBoat>(go, 0, 90);
		boat.vehicleWeapon = At("Mortar", go.transform, 0, 0).AddComponent<VehicleWeapon>();
		boat.vehicleWeapon.paraBomb = Bomb();
		boat.vehicleWeapon.gunMuzzle = Host.Asset("Muzzle");
		go.SetActive(true);
		// At z 90 the boat fires nothing in 3 seconds. Once it is moved to z 60 it fires one bomb
		// with one muzzle flash.
		Host.Run(3);

		Assert.Equal(0, Count("ParaBomb(Clone)"));
		go.transform.position = new Vector3(0, 0.3f, 60);
		Host.Run(2.1f);
		Assert.Equal(1, Count("ParaBomb(Clone)"));
		Assert.Equal(1, Count("Muzzle(Clone)"));
		Host.Run(3);
		Transform blast = GameObject.Find("Blast(Clone)").transform;
		Assert.Equal(3f, blast.position.x, 1);
		Assert.Equal(2f, blast.position.z, 1);
		Assert.Equal(LayerData.layerBulletsEnemy, blast.gameObject.layer);
	}

	[Fact]
	public void BoatsFiringAtAnEmptyCommandoSlotHoldFireAndLeaveNoDudBombs()
	{
		Services();
		Ground();
		MapPlayerVehicle truck = Truck();
		MapPlayerVehicle.initializeMainVehicle(truck);
		MapPlayerVehicle.worldMode = true;
		// Only slot 0 holds a commando. After 20 seconds no bomb may remain in flight and every
		// muzzle flash must be matched by a blast.
		Commando(3, 2, 0);
		GameObject go = new GameObject("MortarBoat");
		go.SetActive(false);
		EnemyCar_MortarBoat boat = Car<EnemyCar_MortarBoat>(go, 0, 40);
		boat.vehicleWeapon = At("Mortar", go.transform, 0, 0).AddComponent<VehicleWeapon>();
		boat.vehicleWeapon.paraBomb = Bomb();
		boat.vehicleWeapon.gunMuzzle = Host.Asset("Muzzle");
		go.SetActive(true);
		EnemyCar_AttackBoat attack = Inactive<EnemyCar_AttackBoat>("AttackBoat");
		attack.transform.position = new Vector3(10, 0, 10);
		attack.gameObject.AddComponent<CarBoidController>();
		attack.isEnemy = true;
		attack.paraBomb = boat.vehicleWeapon.paraBomb;
		attack.gunMuzzle = boat.vehicleWeapon.gunMuzzle;
		attack.WeaponTurret = At("Turret", attack.transform, 0, 0);
		attack.gameObject.SetActive(true);
		Host.Run(20);

		Assert.Equal(0, Count("ParaBomb(Clone)"));
		Assert.True(Count("Blast(Clone)") > 0);
		Assert.Equal(Count("Muzzle(Clone)"), Count("Blast(Clone)"));
	}

	[Fact]
	public void StageArmsTheStandardAndSupportSoldiersAndTheMortarBoatItSpawns()
	{
		Services();
		Hud();
		EnemyHardware hw = new GameObject("Hardware").AddComponent<EnemyHardware>();
		hw.soldierBasicWeapon = Host.Asset("Rifle");
		hw.soldierBasicWeapon.AddComponent<BaseWeapon>();
		hw.soldierSupportWeapon = Host.Asset("Launcher");
		hw.soldierSupportWeapon.AddComponent<BaseWeapon>();
		hw.vehicleSupportWeapon = Host.Asset("HeavyMortar");
		hw.vehicleSupportWeapon.AddComponent<VehicleWeapon>();
		StageManag sm = Inactive<StageManag>("StageManag");
		sm.stageScriptsRunning = false;
		// One soldier prefab serves as both the standard and the support template. The weapons
		// that getSoldier(0) and getSoldier(1) carry therefore show which EnemyHardware slot each
		// index draws from.
		sm.soldierStandard = sm.soldierSupport = Soldier();
		sm.TankSupportRef = Host.Asset("MortarBoat");
		Car<EnemyCar_MortarBoat>(sm.TankSupportRef).vehicleWeapon = At("Mortar", sm.TankSupportRef.transform, 0, 0).AddComponent<VehicleWeapon>();
		sm.gameObject.SetActive(true);

		Assert.Equal("Rifle(Clone)", StageManag.getSoldier(0).GetComponent<BaseShooter>().weapon.name);
		Assert.Equal("Launcher(Clone)", StageManag.getSoldier(1).GetComponent<BaseShooter>().weapon.name);
		EnemyCar_MortarBoat boat = StageManag.getUnitRef(EnemyUnit.Type.TankSupport).GetComponent<EnemyCar_MortarBoat>();
		Host.Frame();
		// After one frame the spawned boat's own Mortar child is gone and its vehicleWeapon is the
		// HeavyMortar clone from EnemyHardware.
		Assert.DoesNotContain(boat.GetComponentsInChildren<Transform>(), t => t.name == "Mortar");
		Assert.Equal("HeavyMortar(Clone)", boat.vehicleWeapon.name);
	}

	[Fact]
	public void RoadCombatBringsTheChasingPatrolBackInSquadsAroundTheTruck()
	{
		Services();
		MapPlayerVehicle truck = Truck();
		MapPlayerVehicle.initializeMainVehicle(truck);
		RoadPatrol patrol = Inactive<RoadPatrol>("Patrol");
		patrol.members = new List<Vehicle>();
		for (int i = 0; i < 3; i++)
		{
			GameObject go = At("Car" + i, patrol.transform, 0, 0);
			// Three cars at x 0, 10 and 20, 150 units behind the truck. The first leads and the
			// other two are members.
			Vehicle v = Car<VehicleBehaviour>(go, 10 * i, -150).GetComponent<Vehicle>();
			if (i == 0) patrol.leadMember = v; else patrol.members.Add(v);
		}
		patrol.gameObject.SetActive(true);
		Host.Frame();
		SS_WorldMode world = Inactive<SS_WorldMode>("WorldMode");
		world.roadCombat = Inactive<SS_RoadCombat>("RoadCombat");
		Platoon platoon = world.roadCombat.platoon = Inactive<Platoon>("Platoon");
		Squad squad = Host.Asset("Squad").AddComponent<Squad>();
		squad.units = new List<EnemyUnit>();
		// Three unit slots at coord z -5, 0 and 5, sorted by the road-combat platoon when
		// enterRoadCombat runs.
		for (int i = 0; i < 3; i++) squad.units.Add(new EnemyUnit { coord = new Vector2(0, 5 * i - 5) });
		platoon.squadsToSort = new List<GameObject> { squad.gameObject };
		world.gameObject.SetActive(true);
		world.init();
		truck.addAttacker(patrol);
		SS_WorldMode.enterRoadCombat();
		Host.Run(8);

		squad = Object.FindObjectOfType<Squad>();
		foreach (EnemyUnit u in squad.units)
		{
			Assert.Same(truck.playerBase.transform, u.objRef.transform.parent);
			Assert.True(Vector3.Distance(truck.transform.position, u.objRef.transform.position) < 45);
		}
		Object.Destroy(squad.units[0].objRef);
		Host.Frame();
		Transform boid = truck.playerBase.baseBoids[0].transform, car = squad.units[1].objRef.transform;
		// A car moved 1 unit beside the front base boid must be pushed more than 5 units away
		// within one frame.
		car.position = boid.position + Vector3.right;
		Host.Frame();
		Assert.True(Vector3.Distance(boid.position, car.position) > 5, car.position.ToString());

		car.GetComponent<BaseDuty>().damageHardCoded(99);
		squad.units[2].vehicle.damageHardCoded(99);
		Host.Run(0.1f);
		// Killing the last two cars must leave the game in world mode.
		Assert.True(MapPlayerVehicle.worldMode);
	}

	static float Until(System.Func<bool> met)
	{
		float t = 0;
		// Steps frames until the condition holds or 30 simulated seconds pass, and returns the
		// elapsed time.
		for (; !met() && t < 30; t += Time.deltaTime) Host.Frame();
		return t;
	}

	[Fact]
	public void PlatoonCommandReleasesSquadsOnItsTimetableThenEndsItsStep()
	{
		Services();
		Hud();
		MapPlayerVehicle.initializeMainVehicle(Truck());
		PlatoonCommand pc = Inactive<PlatoonCommand>("Platoons");
		GameObject sq = Host.Asset("Squad");
		sq.AddComponent<Squad>().units = new List<EnemyUnit>();
		pc.platoons = new[] { new PlatoonControl { squads = new[] {
			new SquadControl { showTime = 2, squad = sq },
			new SquadControl { showTime = 3, squad = sq, frontalAttack = false } } } };
		StageScript next = Inactive<StageScript>("Next");
		Stage(pc.gameObject, next.gameObject);
		// With platoonScaleRatio 2, the first squad appears after 1 second and the second 1.5
		// seconds after that, matching showTime 2 and 3 each divided by 2. The frontal squad
		// spawns at z 60 and the non-frontal one at z -60.
		DifficultyReg.platoonScaleRatio = 2;
		// One alive enemy keeps the platoon step open until enemyKilled brings the count down, and
		// only then does the next script activate.
		MainGame.enemyAdded();

		Assert.Equal(1f, Until(() => Object.FindObjectOfType<Squad>() != null), 1);
		Assert.Equal(60f, Object.FindObjectOfType<Squad>().transform.position.z);
		Host.Frame();
		Assert.Equal(1.5f, Until(() => Object.FindObjectOfType<Squad>() != null), 1);
		Assert.Equal(-60f, Object.FindObjectOfType<Squad>().transform.position.z);
		Host.Run(1);
		Assert.False(next.gameObject.activeSelf);
		MainGame.enemyKilled();
		Host.Run(0.1f);
		Assert.True(next.gameObject.activeSelf);
	}

	static AssaultQuadrantScript Quadrant(float x, int rects)
	{
		AssaultQuadrantScript q = Inactive<AssaultQuadrantScript>("Quad");
		q.transform.position = new Vector3(x, 0, 0);
		// Each rect is placed 4 units further along z: 4, 8 and so on.
		for (int i = 0; i < rects; i++) At("Rect", q.transform, 0, 4 * i + 4);
		q.gameObject.SetActive(true);
		return q;
	}

	[Fact]
	public void WaveControlDropsAttackCarsIntoFreeQuadrantPositionsUntilTheAreaIsClear()
	{
		Services();
		new GameObject("StageManager").AddComponent<BaseStageManager>();
		GameObject car = Host.Asset("AttackCar");
		car.AddComponent<BoxCollider>();
		car.AddComponent<FootSoldier>().isEnemy = true;
		car.AddComponent<AssaultUnit>();
		Resources.Add("_enemies/desert/attackcar_punkLight", car);
		WaveControlSP wave = Inactive<WaveControlSP>("Wave");
		wave.quadrants = new List<AssaultQuadrantScript> { Quadrant(30, 2), Quadrant(-30, 1) };
		// Two quadrants at x 30 and -30 with two rects and one rect. Every spawned car must sit at
		// |x| 30 and between 1.3 and 1.5 units from the rect at z 4 or z 8.
		wave.quadPercentage = new[] { 50, 100 };
		wave.waveStrength = 20;
		wave.numPlatoons = 2;
		wave.intervalUnit = 0.5f;
		wave.intervalPlatoon = 1;
		wave.gameObject.SetActive(true);
		Host.Run(5);

		FootSoldier[] units = Object.FindObjectsOfType<FootSoldier>();
		Assert.Equal(3, units.Length);
		Assert.Equal(3, MainGame.getAliveEnemies());
		foreach (FootSoldier u in units)
		{
			Assert.Equal(30f, Mathf.Abs(u.transform.position.x));
			float z = u.transform.position.z;
			Assert.InRange(Mathf.Min(Mathf.Abs(z - 4), Mathf.Abs(z - 8)), 1.3f, 1.5f);
		}
		Assert.NotEqual(units[0].transform.position, units[1].transform.position);
		// Killing the first three lets the next platoon drop. Four FootSoldiers exist afterwards,
		// one of them alive. Killing that one clears the area and destroys the wave.
		foreach (FootSoldier u in units) u.damageHardCoded(99);
		Host.Run(2);
		units = Object.FindObjectsOfType<FootSoldier>();
		Assert.Equal(4, units.Length);
		Assert.Equal(1, MainGame.getAliveEnemies());
		Assert.True(wave != null);
		foreach (FootSoldier u in units) u.damageHardCoded(99);
		Host.Run(1);
		Assert.True(wave == null);
	}

	[Fact]
	public void TrainWaveOnlyCountsDownAndAQuadrantOverrideSendsADropCarWithTroops()
	{
		Services();
		new GameObject("StageManager").AddComponent<BaseStageManager>();
		WaveControlSPTrain train = Inactive<WaveControlSPTrain>("Train");
		train.quadrants = new List<AssaultQuadrantScript> { Quadrant(-30, 2) };
		train.quadPercentage = new[] { 100 };
		train.numPlatoons = 2;
		train.waveStrength = 20;
		train.gameObject.SetActive(true);
		int objects = Object.FindObjectsOfType<Transform>().Length;
		// The train wave spawns nothing. It still exists at 7.5 seconds and is gone at 8.5,
		// leaving exactly one Transform fewer than before.
		Host.Run(7.5f);
		Assert.True(train != null);
		Host.Run(1);
		Assert.True(train == null);
		Assert.Equal(objects - 1, Object.FindObjectsOfType<Transform>().Length);

		GameObject drop = Transport();
		drop.AddComponent<AssaultUnit>();
		drop.GetComponent<TroopTransport>().soldier = Soldier();
		Resources.Add("_enemies/desert/dropcar_towner", drop);
		WaveControlSP wave = Inactive<WaveControlSP>("Wave");
		wave.quadrants = new List<AssaultQuadrantScript> { Quadrant(30, 1) };
		wave.quadPercentage = new[] { 100 };
		// The override "drop" makes the quadrant load dropcar_towner. The transport arrives with 1
		// to 4 soldiers, each counted as alive and parented to it.
		wave.quadrantUnitOverride = new List<string> { "drop" };
		wave.waveStrength = 10;
		wave.gameObject.SetActive(true);
		Host.Run(1);
		TroopTransport tt = Object.FindObjectOfType<DropCarTurbo>();
		Assert.InRange(tt.soldiers.Count, 1, 4);
		Assert.Equal(tt.soldiers.Count, MainGame.getAliveEnemies());
		Assert.Same(tt.transform, tt.soldiers[0].transform.parent);
	}
}
