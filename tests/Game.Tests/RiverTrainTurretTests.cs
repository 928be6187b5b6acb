using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RiverTrainTurretTests
{
	public RiverTrainTurretTests()
	{
		Host.Reset();
		MainGame.instance = null;
		GameData.instance = null;
		RiverStageManager.instance = null;
		PlayerBase.instance = null;
		StageManag.instance = null;
		GameData.difficultyLevel = 1;
	}

	// The stage scene's camera with MainGame, and the GameData kept from the boot.
	static MainGame Game()
	{
		GameObject cam = new GameObject("Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 10;
		cam.AddComponent<LayerData>();
		new GameObject("GameData").AddComponent<GameData>().playerData = new PlayerData();
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<Image>();
		Resources.Add("HUD/player signs/NwHealthBar", bar);
		return cam.AddComponent<MainGame>();
	}

	static GameObject At(string name, float x, float z)
	{
		GameObject g = new GameObject(name);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static RiverSection Section(float z, float speed, params float[] nodes)
	{
		RiverSection s = At("Section", 0, z).AddComponent<RiverSection>();
		s.pathNodes = nodes.Select(n => {
			GameObject g = At("Node", 0, n);
			g.AddComponent<MeshRenderer>();
			RiverPathNode p = g.AddComponent<RiverPathNode>();
			p.speed = speed;
			return p;
		}).ToArray();
		return s;
	}

	// An enemy prefab's damageable body as the scene holds it: inactive until its fields are set.
	static T Enemy<T>(string name, float x, float z, float energy) where T : BaseSoldier
	{
		GameObject g = At(name, x, z);
		g.SetActive(false);
		g.AddComponent<BoxCollider>();
		T e = g.AddComponent<T>();
		e.isEnemy = true;
		e.maxEnergy = energy;
		g.SetActive(true);
		return e;
	}

	// A player bullet flying into the target's collider.
	static void Shoot(Component target, float damage)
	{
		GameObject b = At("Bullet", target.transform.position.x, target.transform.position.z);
		b.layer = LayerData.layerBulletsPlayer;
		b.AddComponent<BoxCollider>().isTrigger = true;
		b.AddComponent<Rigidbody>().isKinematic = true;
		Damageable d = b.AddComponent<Damageable>();
		d.critical = 0;
		d.damage = damage;
	}

	// The river stage: the player base, the boat and the manager that sails it from the first section.
	static RiverStageManager River(RiverSection first, params GameObject[] camRefs)
	{
		At("_PlayerBase", 0, 0);
		GameObject g = new GameObject("RiverStage");
		g.SetActive(false);
		RiverStageManager r = g.AddComponent<RiverStageManager>();
		r.boat = At("_MainBoat", 0, 0);
		r.firstRiverSection = first;
		r.cameraRefs = camRefs;
		g.SetActive(true);
		return r;
	}

	[Fact]
	public void RiverManagerSailsTheBoatAlongTheSectionsAndStopsAtTheLastNode()
	{
		MainGame game = Game();
		RiverSection second = Section(30, 5, 40);
		RiverSection first = Section(0, 5, 10, 20);
		RiverStageManager river = River(first);

		Host.Run(6);
		float z6 = river.boat.transform.position.z;
		Host.Run(8);
		float z14 = river.boat.transform.position.z;
		Host.Run(2);

		Assert.InRange(z6, 18, 32);
		Assert.InRange(z14, 38, 46);
		Assert.Equal(z14, river.boat.transform.position.z, 3);
		Assert.False(second.pathNodes[0].GetComponent<MeshRenderer>().enabled);
		Vector3 focus = river.boat.transform.position + new Vector3(4, 5, 0.6f) - game.cam.transform.forward * game.camDistance;
		Assert.True(Vector3.Distance(focus, game.cam.transform.position) < 0.5f);
	}

	[Fact]
	public void HaltSectionStopsTheBoatFiveSecondsAndProximityCamChangesReframe()
	{
		MainGame game = Game();
		RiverSection section = Section(30, 4, 60, 200);
		section.gameObject.AddComponent<RiverSectionHalt>();
		GameObject view = At("View", 50, 50);
		RiverStageManager river = River(section, view);
		GameObject change = At("CamChange", 0, 0);
		change.SetActive(false);
		RS_CamChange cc = change.AddComponent<RS_CamChange>();
		cc.camSize = 8;
		StageProximityTrigger trigger = At("Trigger", 0, 0).AddComponent<StageProximityTrigger>();
		trigger.triggerObject = change;

		Host.Run(1);
		float stopped = river.boat.transform.position.z;
		Host.Run(3);
		Assert.Equal(stopped, river.boat.transform.position.z, 3);
		Assert.True(change.activeSelf);
		Assert.Equal(8, game.cam.orthographicSize, 1);
		Assert.True(Vector3.Distance(view.transform.position - game.cam.transform.forward * 40, game.cam.transform.position) < 0.5f);

		Host.Run(3);
		Assert.True(river.boat.transform.position.z > stopped + 2);

		GameObject back = At("CamBack", 30, 80);
		back.SetActive(false);
		back.AddComponent<RS_CamChange>().camIndex = -1;
		back.SetActive(true);
		Host.Run(4);
		Assert.Equal(16, game.cam.orthographicSize, 1);
		Assert.Equal(30, game.cam.transform.position.x, 0);
	}

	[Fact]
	public void StoneWallHoldsTheBoatUntilEveryStoneIsShotDown()
	{
		Game();
		RiverStageManager river = River(Section(0, 4, 100, 200));
		RiverSectionStoneWall wall = At("Wall", 0, 40).AddComponent<RiverSectionStoneWall>();
		wall.stones = new[] { Enemy<RiverStone>("Stone", -2, 40, 3), Enemy<RiverStone>("Stone", 2, 40, 3) };

		Host.Run(8);
		float halted = river.boat.transform.position.z;
		wall.stones[0].flagAsTarget();
		Host.Run(1);
		Assert.InRange(halted, 10, 16);
		Assert.Equal(halted, river.boat.transform.position.z, 3);
		Assert.True(wall.stones[1].isPriorityTarget);

		Shoot(wall.stones[0], 2);
		Host.Run(1);
		Assert.True(wall.stones[0].isAlive);
		Shoot(wall.stones[0], 2);
		Shoot(wall.stones[1], 5);
		Host.Run(1);
		Assert.False(wall.stones[0].isAlive || wall.stones[1].isAlive);
		Assert.False(wall == null);

		Host.Run(6);
		Assert.True(wall == null);
		Assert.True(river.boat.transform.position.z > halted + 2);
	}
}
