/*
 * Builds river, turret, train and ground-stage setups from hand-made objects and runs them through
 * Host to check sailing, halting, turret mounting and repair, troop drops and section travel. The
 * constructor nulls the static singletons the stage scripts register into and resets the
 * difficulty and load flags, since statics survive between tests. Most tests call Game() first. It
 * makes the main camera, GameData and the Resources entries the stage code loads, then adds
 * MainGame. The other helpers build prefab-like objects, mostly inactive until their fields are
 * set. Shoot delivers damage by dropping a stationary bullet onto a collider.
 */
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
		GameHud.instance = null;
		// Difficulty 1 is the baseline; the swimmer test raises it to 3.
		GameData.difficultyLevel = 1;
		GameData.gameFullyLoaded = false;
		CommandoControl.instance = null;
		EnemyHardware.instance = null;
		CombatHud.instance = null;
		StageSection.instance = null;
	}

	// The stage scene's camera with MainGame, and the GameData kept from the boot.
	static MainGame Game()
	{
		GameObject cam = new GameObject("Camera");
		// Tagged MainCamera so main-camera lookups find it.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 10;
		cam.AddComponent<LayerData>();
		cam.AddComponent<TilemapUtilities>();
		// The boot-time GameData needs a PlayerData, which the enemy car test reads for its
		// casualty count.
		new GameObject("GameData").AddComponent<GameData>().playerData = new PlayerData();
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<Image>();
		// Each prefab goes under the Resources path the game code loads it from. The health bar
		// asset gets its sprite script and image first.
		Resources.Add("HUD/player signs/NwHealthBar", bar);
		Resources.Add("_misc/WatchArea", Host.Asset("WatchArea").AddComponent<SphereWatch>().gameObject);
		Resources.Add("interface/warningHelpNeeded", Host.Asset("Warning"));
		Resources.Add("_effects/Effect_Flesh Hit", Host.Asset("Hit"));
		Resources.Add("bulletSparkOnHit", Host.Asset("Spark"));
		// MainGame is added last. AddComponent on an active object runs Awake at once, and by then
		// the camera's other components, GameData and the resources already exist.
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
		// Nodes are root objects placed at world z = n, not children of the section, so moving a
		// section later leaves its nodes where they are. The MeshRenderer lets tests see whether a
		// node was hidden.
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

	// A bullet flying into the target's collider: a player's, or an enemy's coming down the z axis.
	static void Shoot(Component target, float damage, bool enemy = false)
	{
		GameObject b = new GameObject("Bullet");
		// The bullet is placed on the target with speed 0, so the overlap happens at once with no
		// flight. critical is 0 so tests can expect the plain damage.
		b.transform.position = target.transform.position;
		b.transform.rotation = Quaternion.Euler(0, enemy ? 180 : 0, 0);
		// The layer decides which side the bullet hurts: the enemy car test shows that an
		// enemy-layer bullet does nothing to an enemy.
		b.layer = enemy ? LayerData.layerBulletsEnemy : LayerData.layerBulletsPlayer;
		b.AddComponent<BoxCollider>().isTrigger = true;
		// A kinematic rigidbody lets trigger contacts be reported without physics moving the
		// bullet.
		b.AddComponent<Rigidbody>().isKinematic = true;
		BaseBullet d = b.AddComponent<BaseBullet>();
		d.bulletSpeed = 0;
		d.critical = 0;
		d.damage = damage;
	}

	static GameObject Child(GameObject parent, string name, float x, float y, float z)
	{
		GameObject g = new GameObject(name);
		// worldPositionStays is false, so the local position set next is relative to the parent.
		g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	// A deck the soldiers walk on: a tilemap sampled from its terrain-layer floor.
	static TilemapData Deck(string name, float x, float z, int size)
	{
		GameObject g = At(name, x, z);
		g.SetActive(false);
		TilemapData t = g.AddComponent<TilemapData>();
		t.mapWidth = t.mapHeight = size;
		// The 1-high floor is centred half a unit down, so its top face lies at the deck's own
		// height.
		GameObject floor = Child(g, "Floor", 0, -0.5f, 0);
		floor.layer = LayerData.layerTerrain;
		floor.AddComponent<BoxCollider>().size = new Vector3(size, 1, size);
		g.SetActive(true);
		return t;
	}

	static T Weapon<T>(GameObject owner, string name, float range, float damage) where T : BaseWeapon
	{
		GameObject bullet = Host.Asset("Bullet");
		BoxCollider box = bullet.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = Vector3.one * 0.2f;
		bullet.AddComponent<Rigidbody>().isKinematic = true;
		BaseBullet b = bullet.AddComponent<BaseBullet>();
		// Speed 40 and precisionOffset 0 make shots fly fast and straight. slowTurretSpeed 720 is
		// the base that the MarkII test scales.
		b.bulletSpeed = 40;
		b.critical = 0;
		T w = Child(owner, name, 0, 1, 0).AddComponent<T>();
		w.bullet = bullet;
		w.range = range;
		w.damage = damage;
		w.precisionOffset = 0;
		w.slowTurretSpeed = 720;
		return w;
	}

	// A commando prefab: collider, boid, shooter with a rifle, sprite with its animator; planted on the deck.
	static DutyCommando Commando(string name, TilemapData deck, float x, float z, bool enemy)
	{
		GameObject g = At(name, x, z);
		g.SetActive(false);
		// The object stays inactive while Soldier adds its parts, and it is planted on the deck
		// only once it is active.
		DutyCommando c = Soldier<DutyCommando>(g, enemy);
		g.SetActive(true);
		deck.plantSoldierOnBoid(c);
		return c;
	}

	static T Soldier<T>(GameObject g, bool enemy) where T : DutyCommando
	{
		g.AddComponent<BoxCollider>();
		g.AddComponent<Rigidbody>().isKinematic = true;
		g.AddComponent<TilemapBoid>().separationRadius = 0.5f;
		GameObject sprite = Child(g, "Sprite", 0, 0, 0);
		sprite.AddComponent<Animator>();
		Weapon<BaseWeapon>(g, "Rifle", 8, 1);
		g.AddComponent<BaseShooter>();
		// T is added after the rifle and shooter, so both exist on the object when T's start-up
		// runs.
		T c = g.AddComponent<T>();
		c.spriteGameObject = sprite;
		c.isEnemy = enemy;
		c.maxEnergy = 10;
		return c;
	}

	// A turret prefab: the turret gun, one gun module on its slot, the health bar and the smoke it puffs while dead.
	static T Turret<T>(GameObject parent, float x, float z, float energy) where T : BaseTurret
	{
		GameObject g = Child(parent, "Turret", x, 0, z);
		g.SetActive(false);
		g.AddComponent<BoxCollider>();
		T t = g.AddComponent<T>();
		// The turret gun has range 20 and damage 1. Its one module has range 20 and damage 40 and
		// sits on the single guns1 slot. The two guns2 slots take temporary modules.
		t.weapon = Weapon<TurretWeapon>(g, "Gun", 20, 1).gameObject;
		t.GoWeapons = new System.Collections.Generic.List<GameObject> { Weapon<BaseWeapon>(g, "Module", 20, 40).gameObject };
		t.guns1 = new[] { Child(g, "Slot", 0.5f, 1, 0) };
		t.guns2 = new[] { Child(g, "Left", -0.5f, 1, 0), Child(g, "Right", 0.7f, 1, 0) };
		t.mountPoint = Child(g, "Mount", 0, 0, -0.5f);
		GameObject bar = Child(g, "Bar", 0, 2, 0);
		t.healthBar = bar.AddComponent<HealthBarSprite>();
		((HealthBarSprite)t.healthBar).healthBar = bar.AddComponent<Image>();
		t.smokeObj = Host.Asset("Smoke");
		t.isAlive = true;
		t.maxEnergy = t.currentEnergy = energy;
		g.SetActive(true);
		return t;
	}

	static RectTransform Rect(GameObject parent, string name)
	{
		return Child(parent, name, 0, 0, 0).AddComponent<RectTransform>();
	}

	static T UI<T>(GameObject parent, string name) where T : Component
	{
		return Rect(parent, name).gameObject.AddComponent<T>();
	}

	// The in-stage hud with its chat layer, and the chat balloon prefab MainGame puts on it.
	static GameHud Hud()
	{
		GameObject g = new GameObject("GameHud");
		g.SetActive(false);
		GameHud hud = g.AddComponent<GameHud>();
		hud.charHud = Rect(g, "CharHud");
		hud.chatLayer = Rect(g, "Chat");
		hud.objectiveRef = Child(g, "Objective", 0, 0, 0);
		hud.itemFoundPopupRef = Child(g, "Popup", 0, 0, 0);
		// Activated once its layers and references are assigned.
		g.SetActive(true);
		GameObject b = Host.Asset("chat_balloon");
		b.AddComponent<RectTransform>();
		b.AddComponent<Image>();
		ChatBaloon c = b.AddComponent<ChatBaloon>();
		c.bg = UI<Image>(b, "Bg");
		c.faceSprite = UI<Image>(b, "Face");
		c.chatText = UI<Text>(b, "Text");
		c.secondChatText = UI<Text>(b, "Text2");
		c.charName = UI<Text>(b, "Name");
		Resources.Add("HUD/chat/chat_balloon", b);
		return hud;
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
		RiverSection second = Section(30, 5, 25);
		Section(0, 5, 30).transform.position = new Vector3(30, 0, 30); // the river doubles back
		Section(0, 5, 40).transform.position = new Vector3(30, 0, 5);
		// The manager starts from this section: speed 5, nodes at z 10 and 20.
		RiverSection first = Section(0, 5, 10, 20);
		RiverStageManager river = River(first);

		// At speed 5 the boat covers at most 30 in 6 s, so a z6 of 18 to 32 shows it has passed
		// the first nodes. By 14 s it sits near the last node at z 40 and stays there for the
		// final 2 s.
		Host.Run(6);
		float z6 = river.boat.transform.position.z;
		Host.Run(8);
		float z14 = river.boat.transform.position.z;
		Host.Run(2);

		Assert.InRange(z6, 18, 32);
		Assert.InRange(z14, 38, 46);
		Assert.Equal(z14, river.boat.transform.position.z, 3);
		// The second section's first node is expected to be hidden once the boat has sailed past.
		Assert.False(second.pathNodes[0].GetComponent<MeshRenderer>().enabled);
		// The camera follows the boat: its position is the boat plus the (4, 5, 0.6) offset,
		// backed off along its forward by camDistance.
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
		// view becomes camera reference 0, which the camera change below frames.
		RiverStageManager river = River(section, view);
		GameObject change = At("CamChange", 0, 0);
		change.SetActive(false);
		RS_CamChange cc = change.AddComponent<RS_CamChange>();
		cc.camSize = 8;
		// The proximity trigger at the boat's start switches on the inactive camera change.
		StageProximityTrigger trigger = At("Trigger", 0, 0).AddComponent<StageProximityTrigger>();
		trigger.triggerObject = change;

		Host.Run(1);
		// The boat holds still from 1 s to 4 s and by 7 s is more than 2 past that point, so the
		// halt lasts over 3 s and ends within 6 s.
		float stopped = river.boat.transform.position.z;
		Host.Run(3);
		Assert.Equal(stopped, river.boat.transform.position.z, 3);
		Assert.True(change.activeSelf);
		Assert.Equal(8, game.cam.orthographicSize, 1);
		// The camera is framed on the view reference, 40 back along its forward, at size 8.
		Assert.True(Vector3.Distance(view.transform.position - game.cam.transform.forward * 40, game.cam.transform.position) < 0.5f);

		Host.Run(3);
		Assert.True(river.boat.transform.position.z > stopped + 2);

		GameObject back = At("CamBack", 30, 80);
		back.SetActive(false);
		// camIndex -1 frames on the change object itself: the camera comes to x 30 at size 16.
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
		// At speed 4 the boat would reach 32 in 8 s. It is held between 10 and 16 instead, short
		// of the wall at z 40.
		float halted = river.boat.transform.position.z;
		wall.stones[0].flagAsTarget();
		Host.Run(1);
		Assert.InRange(halted, 10, 16);
		Assert.Equal(halted, river.boat.transform.position.z, 3);
		// Flagging one stone makes its partner a priority target as well.
		Assert.True(wall.stones[1].isPriorityTarget);

		// 2 damage leaves a 3-energy stone alive. A second 2 kills it, and 5 kills the other stone
		// in one hit.
		Shoot(wall.stones[0], 2);
		Host.Run(1);
		Assert.True(wall.stones[0].isAlive);
		Shoot(wall.stones[0], 2);
		Shoot(wall.stones[1], 5);
		Host.Run(1);
		Assert.False(wall.stones[0].isAlive || wall.stones[1].isAlive);
		// The wall outlives its stones for a moment and is destroyed within the next 6 s, after
		// which the boat moves on.
		Assert.False(wall == null);

		Host.Run(6);
		Assert.True(wall == null);
		Assert.True(river.boat.transform.position.z > halted + 2);
	}

	[Fact]
	public void MountedTurretFiresItsModulesOverheatsDropsTheGunnerAndRecoversForHim()
	{
		Game();
		TilemapData deck = Deck("Deck", 0, 0, 12);
		TurretHMG turret = Turret<TurretHMG>(deck.gameObject, 0, -2, 5);
		DutyCommando gunner = Commando("Gunner", deck, 0, -3, false);
		EnemyCar car = Enemy<EnemyCar>("Car", 0, 6, 500);
		// One frame runs before mounting so the new objects have started.
		Host.Frame();

		gunner.mountOnGivenTurret(turret);
		Host.Run(0.5f);
		Assert.Same(gunner, turret.mountedSoldier);
		Assert.False(turret.isAvailable);
		// Half a second of fire must take at least 60 off the 500-energy car at z 6, and the
		// module must sit on guns1[0].
		Assert.InRange(car.currentEnergy, 0, 440);
		Assert.Equal(turret.guns1[0].transform.position, turret.GoWeapons[0].transform.position);

		Host.Run(1);
		// By 1.5 s the turret, which heats with use, is down. The gunner is unmounted and
		// unassigned, the fix timer starts at MainCon.defaultTimeToFixTurret, and a second later
		// smoke clones appear.
		Assert.False(turret.isAlive);
		Assert.Null(turret.mountedSoldier);
		Assert.Null(gunner.targetTurret);
		Assert.Equal(MainCon.defaultTimeToFixTurret, turret.getFixTimeLeft());
		Host.Run(1);
		Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Smoke(Clone)");

		Host.Run(2);
		// Two seconds later the turret is alive again with the same gunner back on it.
		Assert.True(turret.isAlive);
		Assert.Same(gunner, turret.mountedSoldier);
	}

	[Fact]
	public void ShieldedTurretTakesTheHitsMeantForItsGunnerUntilBrokenThenACommandoFixesIt()
	{
		Game();
		TilemapData deck = Deck("Deck", 0, 0, 12);
		TurretHMG turret = Turret<TurretHMG>(deck.gameObject, 0, -2, 20);
		// Heat build-up is off here, so only damage can break the turret.
		turret.heatsByUse = false;
		turret.isDamageable = true;
		turret.shield = Child(turret.gameObject, "Shield", 0, 1, 0);
		turret.shieldAnimator = turret.shield.AddComponent<Animator>();
		turret.setShielded();
		DutyCommando gunner = Commando("Gunner", deck, 0, -3, false);
		Host.Frame();
		gunner.mountOnGivenTurret(turret);
		Host.Frame();

		// An enemy bullet of 30 aimed at the gunner leaves him at his full 10 and takes the turret
		// from 20 to 15.
		Shoot(gunner, 30, true);
		Host.Run(0.1f);
		Assert.Equal(15, turret.currentEnergy, 0);
		Assert.Equal(10, gunner.currentEnergy);
		Shoot(gunner, 30, true);
		Host.Run(0.1f);
		// The second hit breaks the turret: it is dead and not available, the gunner is dropped,
		// and the fix time is at the default.
		Assert.False(turret.isAlive || turret.isAvailable);
		Assert.Null(turret.mountedSoldier);
		Assert.Equal(MainCon.defaultTimeToFixTurret, turret.getFixTimeLeft(), 0);

		// SendMessage calls goToFixTurret by name on the gunner's components.
		gunner.SendMessage("goToFixTurret", turret);
		Host.Run(1);
		Assert.True(turret.isFixing());
		Host.Run(5);
		Assert.True(turret.isAlive);
		Assert.Same(gunner, turret.mountedSoldier);
		// After 6 s the fix is done: the turret is at full energy with the gunner remounted.
		Assert.Equal(turret.maxEnergy, turret.currentEnergy);
		// The gunner has only 10 energy, so 20 damage takes him off the turret and frees it.
		gunner.damageHardCoded(20);
		Host.Frame();
		Assert.Null(turret.mountedSoldier);
		Assert.True(turret.isAvailable);
	}

	[Fact]
	public void ForcefieldTurretRaisesItsFieldForTheGunnerDropsHimWhenItBreaksAndRecharges()
	{
		Game();
		TilemapData deck = Deck("Deck", 0, 0, 12);
		TurretForcefield turret = Turret<TurretForcefield>(deck.gameObject, 0, -2, 5);
		GameObject field = Child(turret.gameObject, "Field", 0, 1, 2);
		// The field starts inactive and is raised only when a gunner mounts.
		field.SetActive(false);
		field.AddComponent<BoxCollider>().isTrigger = true;
		ForceField shield = field.AddComponent<ForceField>();
		shield.maxEnergy = 10;
		GameObject bar = Child(field, "Bar", 0, 1, 0);
		shield.healthBar = bar.AddComponent<HealthBarSprite>();
		((HealthBarSprite)shield.healthBar).healthBar = bar.AddComponent<Image>();
		turret.forceFieldObject = field;
		DutyCommando gunner = Commando("Gunner", deck, 0, -3, false);
		Host.Frame();
		Assert.False(field.activeSelf);

		gunner.mountOnGivenTurret(turret);
		Host.Frame();
		Assert.True(field.activeSelf);
		// 6 damage takes the 10-energy field to 4 and the gunner stays. The next 6 breaks it: the
		// field is hidden, the gunner unmounted and the turret freed.
		Shoot(shield, 6, true);
		Host.Run(0.1f);
		Assert.Equal(4, shield.currentEnergy);
		Assert.Same(gunner, turret.mountedSoldier);
		Shoot(shield, 6, true);
		Host.Run(0.1f);
		Assert.False(field.activeSelf);
		Assert.Null(turret.mountedSoldier);
		Assert.True(turret.isAvailable);

		Host.Run(2);
		// Two seconds after the break, the shield's energy reads 4.
		Assert.Equal(4, shield.currentEnergy, 0);
	}

	[Fact]
	public void TurretModulesGoOnTheirSlotsAndUpgradesScaleTheGun()
	{
		Game();
		TilemapData deck = Deck("Deck", 0, 0, 12);
		TurretHMG turret = Turret<TurretHMG>(deck.gameObject, 0, -2, 10);
		Host.Frame();
		BaseWeapon gun = turret.weapon.GetComponent<BaseWeapon>();
		GameObject rocket = Host.Asset("Rockets");
		BaseWeapon launcher = rocket.AddComponent<BaseWeapon>();
		launcher.range = 40;
		launcher.bullet = gun.bullet;

		// Only one temporary module fits, so the second placement is refused. While it is on, the
		// gun's range is 30, between the gun's 20 and the launcher's 40, and the module sits on
		// guns2[1] under the weapon.
		Assert.True(turret.placeTempModule(rocket));
		Assert.False(turret.placeTempModule(rocket));
		Assert.Equal(30, gun.range);
		Assert.Equal(turret.guns2[1].transform.position, turret.getModuleObj(1).transform.position);
		Assert.Same(turret.weapon.transform, turret.getModuleObj(1).transform.parent);
		// Removing it restores range 20 and leaves the one permanent module.
		turret.removeTempModule();
		Host.Frame();
		Assert.Equal(20, gun.range);
		Assert.Single(turret.GoWeapons);
		// A module added and removed again leaves totalGuns at 1. Removing the last permanent
		// module keeps both ranges at 20.
		turret.addWeaponModule(rocket);
		turret.removeModule(rocket);
		Host.Frame();
		Assert.Equal(1, turret.totalGuns);
		turret.removeModule(turret.GoWeapons[0]);
		Assert.Equal(20, gun.range);
		Assert.Equal(20, turret.generalRange);

		GameObject markII = Host.Asset("MarkII");
		turret.markIIBullet = markII;
		// Rust, then MarkII. Max energy goes from 10 to 6. The expected damage is the base 1 ×
		// 1.25 × 0.8, and the turn speed is 720 × 0.8 × 1.45. The MarkII bullet replaces the gun's
		// bullet.
		turret.setRusted();
		turret.setMarkII();
		Assert.Equal(6, turret.maxEnergy);
		Assert.Equal(1.25f * 0.8f, gun.damage, 3);
		Assert.Equal(720 * 0.8f * 1.45f, gun.slowTurretSpeed, 1);
		Assert.Same(markII, gun.bullet);
	}

	[Fact]
	public void BossTrainLaysItsRailsSpeaksAndSendsItsCarsOneByOneUntilAllAreDestroyed()
	{
		Game();
		GameHud hud = Hud();
		GameObject stage = At("BossTrain", 0, 0);
		stage.SetActive(false);
		BossScript_Locomotive boss = stage.AddComponent<BossScript_Locomotive>();
		boss.train = Child(stage, "Train", 0, 0, 0);
		TrainBoss_car[] cars = new TrainBoss_car[3];
		for (int i = 0; i < 3; i++)
		{
			// Three 5-energy cars, 6 apart along -x under the train, each with its own dropper and
			// quadrant.
			cars[i] = Enemy<TrainBoss_car>("Car" + i, 0, 0, 5);
			cars[i].transform.SetParent(boss.train.transform, false);
			cars[i].transform.localPosition = new Vector3(-6 * i, 0, 0);
			cars[i].gameObject.AddComponent<BossTrain_EnemyDrop>().quadrant = cars[i].gameObject.AddComponent<AssaultQuadrantScriptTrain>();
		}
		boss.car1 = cars[0].gameObject;
		boss.car2 = cars[1].gameObject;
		boss.car3 = cars[2].gameObject;
		boss.railParent = Child(stage, "Rails", 0, 0, 0);
		boss.railSample = At("Rail", 0, 0);

		// init runs before the train is placed at (28, -3, 17).
		boss.init();
		boss.train.transform.position = new Vector3(28, -3, 17);
		Host.Run(3);
		// After 3 s the stage sits at a fixed spot, 180 rails lie 2.3 apart along -x, the boss has
		// spoken on the chat layer, and the first car's dropper is still off.
		Assert.Equal(new Vector3(163, -2.46f, 19.36f), stage.transform.position);
		Assert.Equal(180, boss.railParent.transform.childCount);
		Assert.Equal(-2.3f * 179, boss.railParent.transform.GetChild(179).position.x, 2);
		Text said = hud.chatLayer.GetComponentsInChildren<Text>().First(t => t.text.Length > 0);
		Assert.StartsWith("I am gravely", said.text);
		Assert.False(cars[0].GetComponent<BossTrain_EnemyDrop>().enabled);

		Host.Run(5);
		// Five seconds later the balloon is gone, the first car is dropping, the second waits, and
		// the train has passed x 40.
		Assert.Equal(0, hud.chatLayer.childCount);
		Assert.True(cars[0].GetComponent<BossTrain_EnemyDrop>().enabled);
		Assert.False(cars[1].GetComponent<BossTrain_EnemyDrop>().enabled);
		Assert.True(boss.train.transform.position.x > 40);

		// Each car dies to exactly its 5 energy and is gone within 6 s. Its death turns on the
		// next car's dropper, and the boss is destroyed one frame after the last car.
		for (int i = 0; i < 3; i++)
		{
			Shoot(cars[i], 5);
			Host.Run(6);
			Assert.True(cars[i] == null);
			if (i < 2)
				Assert.True(cars[i + 1].GetComponent<BossTrain_EnemyDrop>().enabled);
		}
		Host.Frame();
		Assert.True(boss == null);
	}

	[Fact]
	public void TrainCarDropperSendsSoldiersToItsTurretAndGroundPositionsAndRefillsThem()
	{
		Game();
		TilemapData deck = Deck("Deck", 0, 0, 14);
		TurretHMG turret = Turret<TurretHMG>(deck.gameObject, 3, -3, 50);
		GameObject car = At("Car", 0, 5);
		car.SetActive(false);
		BossTrain_EnemyDrop drop = car.AddComponent<BossTrain_EnemyDrop>();
		drop.tilemapData = deck;
		drop.enemyToDrop = Host.Asset("Trooper");
		// The trooper parts are built on the prefab asset itself, so each dropped clone carries
		// them.
		Enemy_BasePatrol trooper = Soldier<Enemy_BasePatrol>(drop.enemyToDrop, true);
		trooper.objPath = new System.Collections.Generic.List<GameObject>();
		trooper.troopMainState = 33;
		drop.quadrant = car.AddComponent<AssaultQuadrantScriptTrain>();
		GameObject door = Child(car, "Door", 0, 0, 0);
		// One assault rect per end, both starting at the door: the turret, marked turret, and a
		// ground spot at (-3, 0).
		foreach (GameObject end in new[] { turret.gameObject, At("Spot", -3, 0) })
		{
			AssaultRectTrain rect = new AssaultRectTrain();
			rect.positions.Add(new AssaultPosTrain { startGO = door, endGO = end, kind = end == turret.gameObject ? "turret" : "ground" });
			drop.quadrant.rects.Add(rect);
		}
		car.SetActive(true);

		// After 6 s both positions are busy. One trooper targets the turret, and the other's path
		// leads to the ground spot. Both walk the deck and both have left the door.
		Host.Run(6);
		Enemy_BasePatrol[] troopers = Object.FindObjectsOfType<Enemy_BasePatrol>();
		Assert.Equal(2, troopers.Length);
		Assert.Equal(2, drop.quadrant.getNumBusy());
		Enemy_BasePatrol gunner = troopers.Single(t => t.targetTurret != null);
		Enemy_BasePatrol walker = troopers.Single(t => t.targetTurret == null);
		Assert.Same(turret, gunner.targetTurret);
		Assert.True(Vector3.Distance(new Vector3(-3, 0, 0), walker.path[0].vector3) < 1);
		Assert.All(troopers, t => Assert.Same(deck, t.tilemapData));
		Assert.All(troopers, t => Assert.True(Vector3.Distance(door.transform.position, t.transform.position) > 1));

		// 20 damage kills the 10-energy walker. Two seconds later a third trooper exists, so the
		// freed position is filled again.
		Shoot(walker, 20);
		Host.Run(2);
		Assert.False(walker.isAlive);
		Assert.Equal(3, Object.FindObjectsOfType<Enemy_BasePatrol>().Length);
	}

	[Fact]
	public void QuadrantDropsAttackCarsAndTownersIntoFreePositionsThroughTheStageManager()
	{
		Game();
		At("_PlayerBase", 0, 0);
		new GameObject("Stage").AddComponent<DesertStageManager>();
		GameObject attackCar = Host.Asset("AttackCar");
		attackCar.AddComponent<AssaultUnit>();
		// Prefabs are registered under the desert enemy paths the drop loads them from.
		Resources.Add("_enemies/desert/attackcar_punkLight", attackCar);
		GameObject towner = Host.Asset("Towner");
		towner.AddComponent<AssaultUnit>();
		towner.AddComponent<CarMountedTowner>().tower = Child(towner, "Tower", 0, 2, 0);
		Resources.Add("_enemies/desert/dropcar_towner", towner);
		GameObject quad = At("Quadrant", 0, 20);
		quad.SetActive(false);
		Child(quad, "Left", -5, 0, 0);
		Child(quad, "Right", 5, 0, 0);
		// The Left and Right children, 5 either side, are the positions units drop into.
		AssaultQuadrantScript quadrant = quad.AddComponent<AssaultQuadrantScript>();
		quadrant.spawnPoint = Child(quad, "Spawn", 0, 0, 30);
		quad.SetActive(true);

		// Each drop kind returns 10 while a position is free, and a third drop with both taken
		// returns 0. The towner spawns at spawnPoint, and both units count as alive enemies.
		Assert.Equal(10, quadrant.madeDrop("attack"));
		Assert.Equal(10, quadrant.madeDrop("towner"));
		Assert.Equal(quadrant.spawnPoint.transform.position, GameObject.Find("Towner(Clone)").transform.position);
		Assert.Equal(0, quadrant.madeDrop("attack"));
		Assert.Equal(2, MainGame.aliveEnemies);
		Host.Run(6);

		// After 6 s the car is within 1.6 of a position, and the tower has been unparented and
		// stands 2 above one.
		Vector3[] spots = { new Vector3(-5, 0, 20), new Vector3(5, 0, 20) };
		GameObject car = GameObject.Find("AttackCar(Clone)");
		GameObject tower = GameObject.Find("Tower");
		Assert.Contains(spots, p => Vector3.Distance(p, car.transform.position) < 1.6f);
		Assert.Null(tower.transform.parent);
		Assert.Contains(spots, p => Vector3.Distance(p, tower.transform.position - Vector3.up * 2) < 0.01f);
		Assert.Equal(2, quadrant.getNumBusy());
	}

	[Fact]
	public void StageManagerAnswersTheNearestBaseDropAndEscapePoints()
	{
		At("_PlayerBase", 0, 0);
		DesertStageManager stage = new GameObject("Stage").AddComponent<DesertStageManager>();
		stage.targetBase = new[] { -8f, 3f, 9f }.Select(x => At("Boid", x, 0).AddComponent<BoidBase>()).ToList();
		stage.dropPoints = new[] { At("Drop", 0, 10), At("Drop", 0, -4) };
		stage.parachuteDepoyPositions = new[] { At("Para", 20, 20) };

		// From (5, 0, 3) the boid at x 3 is nearest (3.6 against 5). From (7, 0, -3) the one at 9
		// is nearest (3.6 against 5). From x -20 the base at -8 is nearest.
		Assert.Same(stage.targetBase[1], stage.getNearestBossBoid(new Vector3(5, 0, 3)));
		Assert.Equal(new Vector3(9, 0, 0), stage.getNearestBossPoint(new Vector3(7, 0, -3)));
		Assert.Same(stage.targetBase[0].gameObject, stage.getNearestBaseGOPoint(new Vector3(-20, 0, 0)));
		// From (3, 0, 0) the drop at z -4 is nearer (5) than the one at z 10 (about 10.4).
		Assert.Same(stage.dropPoints[1], stage.getNearestDropPoint(new Vector3(3, 0, 0)));
		Assert.Equal(new Vector3(0, 0, 50), stage.getNearestEscapeRoute(new Vector3(0, 0, 12)));
		Vector3 para = stage.getParachuteDeployPosition();
		// The parachute point is the single deploy position shifted by at most 1.5 in x and z.
		Assert.True(Mathf.Abs(para.x - 20) <= 1.5f && Mathf.Abs(para.z - 20) <= 1.5f);
	}

	[Fact]
	public void RandomSwimmersDiveFromTheWaterToTheNearestSideAndClimbAboard()
	{
		Game();
		GameData.difficultyLevel = 3;
		TilemapData deck = Deck("_PlayerBase", 0, 0, 10);
		PlayerBase boat = deck.gameObject.AddComponent<PlayerBase>();
		boat.tilemap = deck;
		boat.vehicleObject = deck.gameObject;
		AboardSection side = Child(deck.gameObject, "Side", 0, 0, -4).AddComponent<AboardSection>();
		// The boarding path starts in the water 2 beyond the side and ends on the rail 1 inside
		// it.
		side.path = new[] { Child(side.gameObject, "Water", 0, 0, -2), Child(side.gameObject, "Rail", 0, 0, 1) };
		boat.aboardSections = new[] { side };
		boat.initAsMain(null);
		GameObject knife = Host.Asset("Knife");
		MeleeWeapon stab = knife.AddComponent<MeleeWeapon>();
		stab.bullet = Host.Asset("Stab");
		stab.bullet.AddComponent<Damageable>();
		// Swimmers take their melee weapon from EnemyHardware.
		new GameObject("Hardware").AddComponent<EnemyHardware>().soldierMeleeWeapon = knife;
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		// A mouse cursor object and the squad controller exist before the commando joins the
		// squad.
		cursor.AddComponent<MouseCursorSprite>();
		CommandoControl squad = new GameObject("Squad").AddComponent<CommandoControl>();
		DutyCommando hero = Commando("Hero", deck, 0, 1, false);
		squad.comandos[0] = hero;
		SwimmerManager swimmers = Child(deck.gameObject, "Swimmers", 0, 0, -4).AddComponent<SwimmerManager>();
		swimmers.swimmerSpawnPoint = At("Spawn", 0, -14);
		swimmers.swimmerPrefab = Host.Asset("Swimmer");
		Soldier<Enemy_RiverSwimmer>(swimmers.swimmerPrefab, true).gameObject.AddComponent<ArcMovement>();
		deck.gameObject.AddComponent<SwimmerGroup>().sm = new[] { swimmers };
		At("Trigger", 0, -20).AddComponent<RS_RandomSwimmersTrigger>().numSwimmers = 2;

		Host.Run(3.5f);
		Enemy_RiverSwimmer[] divers = Object.FindObjectsOfType<Enemy_RiverSwimmer>();
		// After 3.5 s four swimmers exist. Two are aboard: melee state 3, collider on, on the
		// deck's tilemap. Two are still in the water: y -2, state 9, collider off. All carry a
		// melee weapon.
		Assert.Equal(4, divers.Length);
		Assert.All(divers.Take(2), d => Assert.True(d.meleeState == 3 && d.GetComponent<BoxCollider>().enabled && d.tilemapData == deck));
		Assert.All(divers.Skip(2), d => Assert.True(d.meleeState == 9 && !d.GetComponent<BoxCollider>().enabled && d.transform.position.y == -2));
		Assert.All(divers, d => Assert.NotNull(d.meleeWeapon));
		Host.Run(7);
		Assert.True(hero.currentEnergy < 10); // boarded swimmers walk to their idle spot, then pursue and stab
	}

	[Fact]
	public void RiverTestChatShowsItsBalloonOnceWhenTheBoatComesNear()
	{
		Game();
		GameHud hud = Hud();
		GameObject boat = At("_MainBoat", 0, 0);
		At("TestChat", 0, 70).AddComponent<RiverSectionTestchat>();

		// The chat sits at z 70. With the boat at 0 and then at 20 no balloon appears; at 60
		// exactly one does.
		Host.Run(0.5f);
		Assert.Equal(0, hud.chatLayer.childCount);
		boat.transform.position = new Vector3(0, 0, 20);
		Host.Run(0.5f);
		boat.transform.position = new Vector3(0, 0, 60);
		Host.Run(0.5f);

		ChatBaloon chat = hud.chatLayer.GetComponentInChildren<ChatBaloon>();
		Assert.Equal(1, hud.chatLayer.childCount);
		Assert.Equal("test guy", chat.charName.text);
		Assert.Contains(chat.GetComponentsInChildren<Text>(), t => t.text.StartsWith("moda fucka test"));
	}

	[Fact]
	public void EnemyCarTakesOnlyPlayerBulletsUntilItDies()
	{
		Game();
		EnemyCar car = Enemy<EnemyCar>("Car", 0, 0, 6);
		Host.Frame();

		// A player bullet of 4 takes the car from 6 to 2, and an enemy-layer bullet does nothing.
		// Another 4 kills it and adds one casualty to the player data.
		Shoot(car, 4);
		Host.Run(0.1f);
		Assert.Equal(2, car.currentEnergy);
		Shoot(car, 4, true);
		Host.Run(0.1f);
		Assert.Equal(2, car.currentEnergy);
		Shoot(car, 4);
		Host.Run(0.1f);
		Assert.False(car.isAlive);
		Assert.Equal(1, GameData.instance.playerData.enemyCasualties);
	}

	[Fact]
	public void BombCarrierLockStaysInvulnerableUntilTheCarrierOpensItForKilling()
	{
		Game();
		DeBossTrainCar_Bombcarrier carrier = At("Carrier", 0, 0).AddComponent<DeBossTrainCar_Bombcarrier>();
		DeBossTrainCar_BombLock bombLock = Enemy<DeBossTrainCar_BombLock>("Lock", 0, 0, 4);
		bombLock.gameObject.AddComponent<Animator>();
		carrier.lockToDestroy = bombLock;
		Host.Frame();

		// Before the lock is opened, even 50 damage leaves it at 9999.
		Shoot(bombLock, 50);
		Host.Run(0.1f);
		Assert.Equal(9999, bombLock.currentEnergy);
		Assert.True(carrier.lockWasNotTargeted());
		bombLock.flagAsTarget();
		Assert.False(carrier.lockWasNotTargeted());
		// Opening the lock sets the animator's fadingWhite flag and restores its 4 energy, which a
		// 4-damage shot then takes.
		carrier.enableLockForKilling();
		Assert.True(bombLock.GetComponent<Animator>().GetBool("fadingWhite"));
		Assert.Equal(4, bombLock.currentEnergy);
		Shoot(bombLock, 4);
		Host.Run(0.1f);
		Assert.False(bombLock.isAlive);
	}

	static StageSection GroundSection(string name, float x, float spawnX)
	{
		GameObject g = At(name, x, 0);
		TilemapData deck = Deck(name + "Deck", x, 0, 10);
		// The deck is made as a root object, then moved under the section keeping its world place.
		deck.transform.SetParent(g.transform, true);
		// The section stays inactive on return; the caller switches on the one the squad starts
		// in.
		g.SetActive(false);
		StageSection s = g.AddComponent<StageSection>();
		// The spawn point is placed in world space at (spawnX, 0, 3) and stays there when
		// parented.
		s.spawnPoint = At("Spawn", spawnX, 3);
		s.spawnPoint.transform.SetParent(g.transform, true);
		s.cameraCenterPoint = Child(g, "View", 0, 0, 0);
		return s;
	}

	[Fact]
	public void TravelPointTakesTheSquadIntoTheNextSectionAndLocksTheCameraOnIt()
	{
		MainGame game = Game();
		StageSection first = GroundSection("First", 0, 0);
		StageSection next = GroundSection("Next", 40, 45); // spawn 5 in: the section moves to put it on the exit
		// The exit trigger sits at (3, 0, 3) in the first section, where the hero is put, so
		// travel starts at once.
		GameObject exit = Child(first.gameObject, "Exit", 3, 0, 3);
		exit.AddComponent<BoxCollider>().isTrigger = true;
		exit.AddComponent<SectionTravelPoint>();
		first.gameObject.SetActive(true);
		GameObject stage = new GameObject("GroundStage");
		stage.SetActive(false);
		stage.AddComponent<GroundStageManager>().sections = new[] { first, next };
		stage.SetActive(true);
		PlayerBase playerBase = At("_PlayerBase", 0, 0).AddComponent<PlayerBase>();
		playerBase.tilemap = first.tilemap;
		playerBase.initAsMain(null);
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		cursor.AddComponent<MouseCursorSprite>();
		CommandoControl squad = new GameObject("Squad").AddComponent<CommandoControl>();
		DutyCommando hero = Commando("Hero", first.tilemap, 3, 3, false);
		squad.comandos[0] = hero;
		CombatHud hud = new GameObject("CombatHud").AddComponent<CombatHud>();
		// Slot 3 gets a panel, then soldier 3 is registered.
		hud.charPanels[3] = Child(hud.gameObject, "Panel", 0, 0, 0).AddComponent<CharPanelScript>();
		hud.registerNewSoldier(3);

		// After 3 s the first section is off and the next is on and current. The hero's tilemap,
		// his parent and the base's main tilemap all move to the next deck, the exit is reset, and
		// the camera frames the next centre point.
		Host.Run(3);

		Assert.False(first.gameObject.activeSelf);
		Assert.True(next.gameObject.activeSelf);
		Assert.Same(next, StageSection.instance);
		Assert.Same(next.tilemap, hero.tilemapData);
		Assert.Same(next.tilemap.transform, hero.transform.parent);
		Assert.Same(next.tilemap, playerBase.getMainTilemap());
		Assert.False(exit.GetComponent<SectionTravelPoint>().triggered);
		Vector3 view = next.cameraCenterPoint.transform.position - game.cam.transform.forward * game.camDistance;
		Assert.True(Vector3.Distance(view, game.cam.transform.position) < 0.5f);
	}
}
