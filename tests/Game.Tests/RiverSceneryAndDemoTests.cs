/*
 * Drives scenery and leftover demo scripts frame by frame through Host and checks their motion
 * from positions, rotations and component state. Each test builds its objects with At, which
 * places a named root object in world space. Several objects are built inactive and switched on
 * only after their fields are set, so their start-up code sees the set values. The constructor
 * resets Host and the static road speed, which stays shared between tests and is read by the road
 * scenery.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// Scenery motion of the road and river stages (J19) and the leftover scene scripts.
public class RiverSceneryAndDemoTests
{
	public RiverSceneryAndDemoTests()
	{
		Host.Reset();
		// Static fields outlive each test instance, so the road speed that the first test sets to
		// 0 is put back here.
		DesertStageManager.roadSpeed = 1;
	}

	static GameObject At(string name, float x, float y, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	[Fact]
	public void RoadPropsScrollByTheRoadSpeedAndWrapAround()
	{
		At("_PlayerBase", 0, 0, 0);
		DesertStageManager stage = new GameObject("Stage").AddComponent<DesertStageManager>();
		RoadRun road = At("Road", 0, 0, 0).AddComponent<RoadRun>();
		road.speed = 10;
		GameObject spawnerObj = At("Props", 0, 0, 0);
		spawnerObj.SetActive(false);
		spawnerObj.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
		RandomObjSpawner spawner = spawnerObj.AddComponent<RandomObjSpawner>();
		spawner.objs = new[] { Host.Asset("Cactus") };
		spawner.numitems = 6;
		spawner.speed = 10;
		spawnerObj.SetActive(true);
		GameObject track = At("Track", 0, 0, 0);
		track.SetActive(false);
		// Three cars at local x 0, 5 and 10 under the still inactive track make a 10-unit row for
		// the StageTrack to loop.
		GameObject[] cars = new[] { 0f, 5f, 10f }.Select(x => { GameObject c = At("Car", x, 0, 0); c.transform.parent = track.transform; return c; }).ToArray();
		StageTrack loop = track.AddComponent<StageTrack>();
		loop.objects = cars;
		loop.extraSpeedMultiplier = 5;
		track.SetActive(true);
		// Starting from 0 shows that the stage manager ramps the shared road speed back up: after
		// 0.5 s it reads 0.5.
		DesertStageManager.roadSpeed = 0;

		Host.Run(0.5f);
		Assert.Equal(0.5f, DesertStageManager.roadSpeed, 1);
		// At speed 10 over 0.5 s the road moves only 1 to 1.6 units, far short of 10 × 0.5 = 5, so
		// its scroll follows the ramping road speed and not its own speed alone.
		Assert.InRange(road.transform.position.x, -1.6f, -1f);
		// Car 1 goes from 5 to about 7.5. Car 2 started at the row's end at 10 and now shows up
		// near 2.5. Both moved about +2.5, and car 2 wrapped back over the 10-unit row.
		Assert.InRange(cars[2].transform.localPosition.x, 2.2f, 2.8f);
		Assert.InRange(cars[1].transform.localPosition.x, 7.2f, 7.8f);

		float lowest = 0;
		for (int i = 0; i < 240; i++)
		{
			Host.Frame();
			lowest = Mathf.Min(lowest, road.transform.position.x);
		}
		// Over 240 more frames the road gets to about -10 and no further, so it wraps back once it
		// has scrolled about 10 units.
		Assert.InRange(lowest, -10.2f, -9f);
		// The spawner keeps exactly numitems props, all between x -25 and 35. At least one lies
		// past x 10, outside the 20-wide box.
		Assert.Equal(6, spawnerObj.transform.childCount);
		Assert.All(spawnerObj.transform.Cast<Transform>(), p => Assert.InRange(p.position.x, -25, 35));
		Assert.Contains(spawnerObj.transform.Cast<Transform>(), p => p.position.x > 10);
	}

	[Fact]
	public void WheelsRollTankersTrembleBoatsBobAndDebrisDrift()
	{
		Roll wheel = At("Wheel", 0, 0, 0).AddComponent<Roll>();
		wheel.speed = 0.01f;
		Roll fan = At("Fan", 0, 0, 0).AddComponent<Roll>();
		fan.dir = 1;
		fan.speed = 0.01f;
		TankerTremble tanker = At("Tanker", 0, 0, 0).AddComponent<TankerTremble>();
		BoatBouce boat = At("Boat", 0, 0, 0).AddComponent<BoatBouce>();
		GameObject rock = At("Rock", 0, 0, 0);
		rock.SetActive(false);
		RandomSizeAndDir drift = rock.AddComponent<RandomSizeAndDir>();
		drift.sizeVar = new Vector2(2, 3);
		drift.speedVar = new Vector2(1, 2);
		rock.SetActive(true);

		// Heights are logged each frame because the tremble and the bob are checked over their
		// history: one given frame, a dip to -0.11 and a rise back.
		float[] tankerY = new float[180], boatY = new float[180];
		for (int i = 0; i < 180; i++)
		{
			Host.Frame();
			tankerY[i] = tanker.transform.position.y;
			boatY[i] = boat.transform.position.y;
		}

		// Both readings say the wheel turned 60 degrees in 180 frames: the angle from identity
		// over 3 is 20, and its x Euler angle reads 300, that is -60. The fan, with dir 1, turns
		// the same amount about y.
		Assert.Equal(20, Quaternion.Angle(Quaternion.identity, wheel.transform.rotation) / 3, 0);
		Assert.Equal(300, wheel.transform.eulerAngles.x, 0);
		Assert.Equal(300, fan.transform.eulerAngles.y, 0);
		Assert.Equal(0f, tankerY[100], 3);
		Assert.Contains(tankerY, y => Mathf.Abs(y + 0.11f) < 0.001f);
		// The boat dips below its start height at some frame and is back at or above 0 somewhere
		// in the last 90 frames.
		Assert.True(boatY.Min() < 0 && boatY.Skip(90).Max() >= 0);
		Assert.InRange(rock.transform.localScale.x, 2, 3);
		// The bounds, 3√3 and 6√3 widened by 1 percent, are how far the rock gets moving at speed
		// 1 or 2 from speedVar along all three axes for three units of time.
		Assert.InRange(rock.transform.position.magnitude, 3 * Mathf.Sqrt(3) * 0.99f, 6 * Mathf.Sqrt(3) * 1.01f);
	}

	[Fact]
	public void RoadCombatBackgroundsScrollTheirTextureOrTerrainSplatAsTheCombatDrives()
	{
		GameObject water = At("Water", 0, 0, 0);
		MeshRenderer mesh = water.AddComponent<MeshRenderer>();
		// The same RoadCombatBgUvMove script handles a mesh renderer on the water and a terrain on
		// the sand.
		RoadCombatSpecialBgBase waterBg = water.AddComponent<RoadCombatBgUvMove>();
		GameObject sand = At("Sand", 0, 0, 0);
		Terrain terrain = sand.AddComponent<Terrain>();
		// One splat prototype gives the terrain a tile offset to move.
		terrain.terrainData = new TerrainData { splatPrototypes = new[] { new SplatPrototype() } };
		RoadCombatSpecialBgBase sandBg = sand.AddComponent<RoadCombatBgUvMove>();

		// 61 frames, each feeding the same drive vector (2, 0, 3). The offsets grow in the
		// direction opposite to it.
		for (int i = 0; i <= 60; i++)
		{
			Host.Frame();
			waterBg.updateRoadCombat(new Vector3(2, 0, 3));
			sandBg.updateRoadCombat(new Vector3(2, 0, 3));
		}

		// The material offsets end at -2 and -3, the second one read from the _node_284 texture
		// property. The splat tile offset ends at -30 and -45, which is 15 times as far for the
		// same drive.
		Assert.Equal(-2, mesh.sharedMaterials[0].mainTextureOffset.x, 2);
		Assert.Equal(-3, mesh.material.GetTextureOffset("_node_284").y, 2);
		Assert.Equal(-30, terrain.terrainData.splatPrototypes[0].tileOffset.x, 1);
		Assert.Equal(-45, terrain.terrainData.splatPrototypes[0].tileOffset.y, 1);
	}

	[Fact]
	public void TestScriptLoadsTheZeroMapOnSpace()
	{
		// Two build scenes are registered so the load set off by Space has a scene named zero map
		// to switch to.
		SceneManager.SetBuildScenes("boot", "zero map");
		new GameObject("Test").AddComponent<Test>();
		// One frame runs before Space goes down, so the script has started before it sees the key.
		Host.Frame();
		Input.SetKey(KeyCode.Space, true);
		Host.Run(0.1f);

		Assert.Equal("zero map", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void UICoordTestDropsAnItemWhereThePointerWentDown()
	{
		GameObject panel = new GameObject("Panel");
		panel.AddComponent<RectTransform>();
		UICoordTest ui = panel.AddComponent<UICoordTest>();
		ui.itemPrefab = Host.Asset("Item");
		ui.ParentPanel = panel.transform;
		Input.mousePosition = new Vector3(300, 200, 0);

		// The pointer goes down at (300, 200) and comes up at (900, 600). The dropped item must
		// sit at the down position, not at the release position.
		ui.OnPointerDown(new PointerEventData { position = new Vector2(300, 200) });
		Input.mousePosition = new Vector3(900, 600, 0);
		ui.OnPointerUp(new PointerEventData { position = new Vector2(900, 600) });

		Transform item = panel.transform.GetChild(0);
		Assert.Equal("Item(Clone)", item.name);
		Assert.Equal(new Vector3(300, 200, 0), item.position);
	}

	[Fact]
	public void RandomRotateTestFiresABulletEveryTenthOfASecondWithinFiftyDegrees()
	{
		RandomRotateTest gun = new GameObject("Gun").AddComponent<RandomRotateTest>();
		gun.bullet = Host.Asset("Bullet");

		Host.Run(1);

		// Shots are found by the engine's default name for an instance of the Bullet asset.
		GameObject[] shots = Object.FindObjectsOfType<Transform>().Where(t => t.name == "Bullet(Clone)").Select(t => t.gameObject).ToArray();
		// About ten shots fall in one second, and 9 to 11 allows for a shot on either side of the
		// interval edges. Each shot may be rotated at most 50 degrees plus a small tolerance.
		Assert.InRange(shots.Length, 9, 11);
		Assert.All(shots, b => Assert.True(Quaternion.Angle(Quaternion.identity, b.transform.rotation) <= 50.1f));
	}

	[Fact]
	public void DemoMoversFollowTheirCameraTheirAxesAndTheirPace()
	{
		GameObject target = At("Shot", 10, 5, -3);
		target.transform.rotation = Quaternion.Euler(30, 45, 0);
		cammovedemo follower = At("Cam", 0, 0, 0).AddComponent<cammovedemo>();
		// The follower's endPos is the target's camera, so it must end on the target's position
		// and rotation.
		follower.endPos = target.AddComponent<Camera>();
		follower.lerpSpeed = 3;
		movendo walker = new GameObject("Walker").AddComponent<movendo>();
		CheapParallax cloud = At("Cloud", 0, 0, 0).AddComponent<CheapParallax>();
		cloud.direction = new Vector3(-4, 0, 0);
		cloud.limit = new Vector3(-5, 0, 0);
		GameObject main = new GameObject("Main");
		main.AddComponent<Camera>().orthographicSize = 12;
		GameObject child = new GameObject("Overlay");
		child.transform.parent = main.transform;
		child.AddComponent<Camera>();
		child.AddComponent<CopyParentCameraPs>();
		SineMovement river = At("River", 0, 0, 0).AddComponent<SineMovement>();

		// The lowest x is tracked over 120 frames to show that the cloud, moving by -4, reaches
		// its limit of -5 and never passes it. The 3 s after that let the lerps settle.
		float lowest = 0;
		for (int i = 0; i < 120; i++)
		{
			Host.Frame();
			lowest = Mathf.Min(lowest, cloud.transform.position.x);
		}
		Host.Run(3);

		Assert.True(Vector3.Distance(target.transform.position, follower.transform.position) < 0.01f);
		Assert.True(Quaternion.Angle(target.transform.rotation, follower.transform.rotation) < 0.1f);
		Assert.True(Vector3.Distance(new Vector3(29.9f, 1, 1), walker.transform.position) < 0.01f);
		Assert.InRange(lowest, -5.1f, -4.9f);
		Assert.InRange(cloud.transform.position.x, -5, 0);
		Assert.Equal(12, child.GetComponent<Camera>().orthographicSize);
		// getRiverY is static and must report the same height the river object has moved to.
		Assert.Equal(5 + (Mathf.Cos(25) - 1) / 5, river.transform.position.y, 1);
		Assert.Equal(river.transform.position.y, SineMovement.getRiverY());
	}

	[Fact]
	public void PlatformerControllersWalkByTheAxesAndJumpOnlyFromTheGround()
	{
		GameObject ground = At("Ground", 0, -5, 0);
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 10, 100);
		GameObject hero = At("Hero", 0, 0.5f, 0);
		hero.AddComponent<BoxCollider>();
		// Kinematic bodies are not moved by physics forces, so position changes come from the
		// controllers alone.
		hero.AddComponent<Rigidbody>().isKinematic = true;
		controlador2d pad = hero.AddComponent<controlador2d>();
		// The flyer starts at y 9, well above the ground's top face at y 0, so it has no ground to
		// jump from.
		GameObject flyer = At("Flyer", 0, 9, 0);
		flyer.AddComponent<BoxCollider>();
		flyer.AddComponent<Rigidbody>().isKinematic = true;
		flyer.AddComponent<controlador2d>();
		GameObject walker = At("Walker", 20, 0.9f, 0);
		walker.AddComponent<CapsuleCollider>();
		walker.AddComponent<RigidbodyFPSController>();

		Input.SetAxis("Horizontal", 1);
		Host.Run(0.5f);
		// Horizontal axis 1 for 0.5 s moves the hero 3 units, a pace of 6 per second. The walker
		// starting at 20 ends 3.5 to 5.5 further on.
		Assert.Equal(3, hero.transform.position.x, 1);
		Assert.InRange(walker.transform.position.x, 23.5f, 25.5f);
		Input.SetKey(KeyCode.Space, true);
		Input.SetButton("Jump", true);
		Host.Run(0.05f);

		// Only the grounded hero gets the jump velocity of 7. The airborne flyer keeps 0, and the
		// walker rises faster than 5.
		Assert.Equal(7, hero.GetComponent<Rigidbody>().velocity.y);
		Assert.Equal(0, flyer.GetComponent<Rigidbody>().velocity.y);
		Assert.True(walker.GetComponent<Rigidbody>().velocity.y > 5);
		// At half time scale the same 0.5 s moves the hero 1.5 instead of 3, so the walk is scaled
		// by time.
		Time.timeScale = 0.5f;
		float x = hero.transform.position.x;
		Host.Run(0.5f);
		Assert.Equal(x + 1.5f, hero.transform.position.x, 1);
	}

	[Fact]
	public void RammCarLerpsBesideItsTargetThenPushesItSideways()
	{
		GameObject truck = At("Truck", 0, 0, 0);
		GameObject car = At("Car", 10, 0, 10);
		car.AddComponent<BoidBase>();
		RammCarBehaviour ramm = car.AddComponent<RammCarBehaviour>();
		ramm.RAMM_FORCE = 2;

		Host.Run(1);
		// Before initRamm the car stays put, even with a BoidBase on it.
		Assert.Equal(new Vector3(10, 0, 10), car.transform.position);
		ramm.initRamm(truck, new Vector3(0, 0, -3));
		Host.Run(6);
		// After 6 s the approach is over. The next second measures the push alone: with RAMM_FORCE
		// 2 the truck moves 2 along z, and the car stays within 0.05 of its (0, 0, -3) spot beside
		// it.
		float pushedTo = truck.transform.position.z;
		Host.Run(1);

		Assert.True(ramm.isRamming);
		Assert.False(car.GetComponent<BoidBase>().isBoiding);
		Assert.Equal(2, truck.transform.position.z - pushedTo, 1);
		Assert.True(Vector3.Distance(truck.transform.position + new Vector3(0, 0, -3), car.transform.position) < 0.05f);
	}

	[Fact]
	public void DropHelicopterDescendsHoversAndLeavesWithItsSounds()
	{
		GameObject heli = At("Heli", 0, 0, 0);
		// Built inactive so the clips are set before activation. Once active, the heli starts at y
		// 20.
		heli.SetActive(false);
		heli.AddComponent<AudioSource>();
		DropHely drop = heli.AddComponent<DropHely>();
		drop.hely_in = new AudioClip { name = "in" };
		drop.hely_stay = new AudioClip { name = "stay" };
		drop.hely_exit = new AudioClip { name = "exit" };
		heli.SetActive(true);
		AudioSource audio = heli.GetComponent<AudioSource>();

		Assert.Equal(20, heli.transform.position.y);
		Host.Run(1.5f);
		Assert.InRange(heli.transform.position.y, 0.5f, 10);
		Assert.Equal("stay", audio.clip.name);
		Host.Run(1.5f);
		Assert.True(drop.reachedDestiny);
		Assert.Equal("exit", audio.clip.name);
		Host.Run(5);

		// Comparison with null uses the engine's overloaded equality, which is true once the
		// object has been destroyed.
		Assert.True(heli == null);
	}
}
