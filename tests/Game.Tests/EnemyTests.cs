/*
 * Builds the shared Field the game tests fight on, then tests enemies, explosives, pickups, squad
 * control and vehicles on it. Field.Build must run after Host.Reset and before any other Field
 * helper. It clears static game state, creates GameData, the main camera, layer data and Resources
 * prefabs, and sets the static ground that Soldier parents new soldiers to. The other helpers
 * assemble prefabs or scene parts by hand in the shape game components read. Each test places
 * soldiers, advances time with Host.Run or Host.Frame, and asserts on energy, state flags,
 * animator parameters and destroyed objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A small fight: a tile grid on a terrain slab, the prefabs the soldiers load, and soldiers planted on it.
static class Field
{
	/// <summary>
	/// Tilemap of the 20 by 20 ground, assigned by Build and read by Soldier for parenting and
	/// planting; it still points at the last Build's ground until Build runs again.
	/// </summary>
	public static TilemapData ground;

	/// <summary>
	/// Static singletons and flags are cleared before new ones are made, so a test starts with no
	/// vehicle, no player base, no clickables and the game not fully loaded. The camera at (0, 20,
	/// −20) looking at the origin is the view the screen-space tests depend on.
	/// </summary>
	public static void Build()
	{
		new GameObject("LayerData").AddComponent<LayerData>();
		GameData.instance = null;
		GameData.gameFullyLoaded = false;
		MapPlayerVehicle.currentVehicle = null;
		MapPlayerVehicle.worldMode = false;
		PlayerBase.instance = null;
		ScreenOp.clickables.Clear();
		new GameObject("GameData").AddComponent<GameData>().playerData = new PlayerData();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(0, 20, -20);
		cam.transform.LookAt(Vector3.zero);

		// The health bar prefab carries both a HealthBarSprite and the Image it fills.
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<Image>();
		Resources.Add("HUD/player signs/NwHealthBar", bar);
		GameObject watch = Host.Asset("WatchArea");
		watch.AddComponent<SphereWatch>();
		// a body of its own: bullets crossing the watch sphere are not sent to the soldier that carries it
		watch.AddComponent<Rigidbody>().isKinematic = true;
		Resources.Add("_misc/WatchArea", watch);
		// These effect paths are registered with bare assets carrying no components.
		foreach (string path in new[] { "interface/warningHelpNeeded", "_effects/Effect_Flesh Hit", "bulletSparkOnHit", "_effects/Effect_HealUp" })
			Resources.Add(path, Host.Asset(path));

		// The ground is built inactive and switched on only after its tilemap, HQ, utilities and
		// slab child exist. The slab's centre at −0.5 with height 1 puts its top at y 0.
		GameObject g = new GameObject("Ground");
		g.SetActive(false);
		ground = g.AddComponent<TilemapData>();
		ground.mapWidth = ground.mapHeight = 20;
		g.AddComponent<EnemyHQ>();
		g.AddComponent<TilemapUtilities>();
		GameObject slab = new GameObject("Slab");
		slab.layer = LayerData.layerTerrain;
		slab.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
		slab.transform.parent = g.transform;
		slab.transform.localPosition = new Vector3(0, -0.5f, 0);
		g.SetActive(true);
	}

	/// <summary>
	/// damage and damageAT get the same value, and the radius defaults to 5.
	/// </summary>
	public static GameObject Explosion(float damage, float radius = 5)
	{
		GameObject e = Host.Asset("Explosion");
		e.AddComponent<SphereCollider>().isTrigger = true;
		Explosion x = e.AddComponent<Explosion>();
		x.damage = x.damageAT = damage;
		x.blastRadius = radius;
		x.isExplosion = true;
		return e;
	}

	// A shock prefab: a tesla bullet that freezes what it hits.
	public static GameObject Tesla(GameObject go, float damage)
	{
		// The freeze prefab's FreezeEffect is handed to the bullet, and Duty then adds a BaseDuty
		// to the same object.
		TeslaBullet t = go.AddComponent<TeslaBullet>();
		t.damage = damage;
		GameObject freeze = Host.Asset("Freeze");
		freeze.AddComponent<FreezeEffect>();
		t.freezeEffect = freeze.GetComponent<FreezeEffect>();
		Duty(go);
		return go;
	}

	// What a prefab's BaseDuty holds: a bar and a point to aim at.
	public static BaseDuty Duty(GameObject go)
	{
		BaseDuty d = go.AddComponent<BaseDuty>();
		d.healthBar = go.AddComponent<BaseBar>();
		d.targetPoints = new List<GameObject> { go };
		return d;
	}

	/// <summary>
	/// SetParent with false keeps the new object's zero local position, so the child sits at the
	/// parent's origin.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject c = new GameObject(name);
		c.transform.SetParent(parent.transform, false);
		return c;
	}

	// The squad's control with its commandos in their slots, as the game scene holds it.
	public static CommandoControl Control(params DutyCommando[] squad)
	{
		// The static instance is cleared first so a control from earlier setup is not kept; the
		// mouse cursor object is created before the control.
		CommandoControl.instance = null;
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		cursor.AddComponent<MouseCursorSprite>();
		CommandoControl control = new GameObject("CommandoControl").AddComponent<CommandoControl>();
		for (int i = 0; i < squad.Length; i++)
			control.comandos[i] = squad[i];
		return control;
	}

	/// <summary>
	/// A trigger on the pickup layer, 2 by 1 by 2, with separate renderers for chute, extra icon,
	/// money and health.
	/// </summary>
	public static GameObject PickupPrefab()
	{
		GameObject p = Host.Asset("Pickup");
		p.layer = LayerData.layerPickup;
		BoxCollider box = p.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2, 1, 2);
		Pickup pickup = p.AddComponent<Pickup>();
		pickup.parachuteSpriteRenderer = Child(p, "chute").AddComponent<SpriteRenderer>();
		pickup.extraIcon = Child(p, "icon").AddComponent<SpriteRenderer>();
		pickup.sprMoney = Child(p, "money");
		pickup.sprMoney.AddComponent<SpriteRenderer>();
		pickup.sprHealth = Child(p, "health");
		pickup.sprHealth.AddComponent<SpriteRenderer>();
		return p;
	}

	// The hud scene's parts that the squad's game states switch.
	public static GameObject Huds()
	{
		// Built inactive and activated at the end, so every field is set before the hud components
		// wake. The three static instances are cleared just before activation, and the tests read
		// them afterwards.
		GameObject hud = new GameObject("Huds");
		hud.SetActive(false);
		GeneralHud general = hud.AddComponent<GeneralHud>();
		general.pausePopup = Child(hud, "pause").AddComponent<PausePopup>();
		// Fields are set by name through reflection. GetField returns null for a renamed or
		// non-public field, and SetValue then throws a NullReferenceException.
		foreach (string part in new[] { "pausePopup", "menuPopup", "sureToMap", "sureToQuit", "sureToExit" })
			typeof(PausePopup).GetField(part).SetValue(general.pausePopup, Child(hud, part));
		general.pausePopup.firstToSelect = hud.AddComponent<Button>();
		general.cutsceneBars = Child(hud, "bars");
		GameHud game = hud.AddComponent<GameHud>();
		game.charHud = Child(hud, "chars").AddComponent<RectTransform>();
		foreach (string part in new[] { "objectiveRef", "itemFoundPopupRef", "objectivesTab", "realityCheckSign" })
			typeof(GameHud).GetField(part).SetValue(game, Child(hud, part));
		game.realityCheckButton = hud.AddComponent<RealityCheckPauseButton>();
		game.realityCheckButton.image = hud.AddComponent<Image>();
		game.healthBarLayer = Child(hud, "layer").AddComponent<RectTransform>();
		GameObject icon = Host.Asset("icon");
		icon.AddComponent<RectTransform>();
		Resources.Add("HUD/mission/ScreenOpIcon", icon);
		ManagementHud management = hud.AddComponent<ManagementHud>();
		management.inventoryWindow = Child(hud, "inventory");
		management.mainManagementWindow = Child(hud, "management");
		management.garageWindow = Child(hud, "garage").AddComponent<SS_GarageWindow>();
		management.squadManagWindow = Child(hud, "squad").AddComponent<SS_SquadSetup>();
		management.generalShopWindow = Child(hud, "shop").AddComponent<DDMainShop>();
		// One object serves as both the buy-confirmation and the not-enough-money screen.
		management.generalShopWindow.areYouSureToBuyScreen = management.generalShopWindow.notEnoughMoneyScreen = Child(hud, "sure");
		GeneralHud.instance = null;
		GameHud.instance = null;
		ManagementHud.instance = null;
		hud.SetActive(true);
		return hud;
	}

	/// <summary>
	/// A terrain-layer box with no Rigidbody, used as cover or, once tagged, as road.
	/// </summary>
	public static GameObject Wall(Vector3 pos, Vector3 size)
	{
		GameObject w = new GameObject("Wall");
		w.layer = LayerData.layerTerrain;
		w.AddComponent<BoxCollider>().size = size;
		w.transform.position = pos;
		return w;
	}

	/// <summary>
	/// A kinematic 0.2 trigger cube moving at bulletSpeed 30.
	/// </summary>
	public static GameObject Bullet(float damage)
	{
		GameObject b = Host.Asset("Bullet");
		BoxCollider box = b.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(0.2f, 0.2f, 0.2f);
		b.AddComponent<Rigidbody>().isKinematic = true;
		BaseBullet bb = b.AddComponent<BaseBullet>();
		bb.damage = damage;
		bb.bulletSpeed = 30;
		return b;
	}

	// A soldier as its prefab holds it: box, boid, shooter with a weapon child, a sprite child with an animator.
	public static T Soldier<T>(Vector3 pos, bool enemy, float damage = 1, GameObject prefab = null) where T : BaseSoldier
	{
		// With a prefab, components go onto it as given: it is not moved, parented, activated or
		// planted, and pos is ignored.
		GameObject go = prefab ?? new GameObject(typeof(T).Name);
		if (prefab == null)
		{
			go.SetActive(false);
			go.transform.position = pos;
			go.transform.parent = ground.transform;
		}
		go.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<AudioSource>();
		GameObject sprite = Child(go, "sprite");
		sprite.AddComponent<Animator>();
		sprite.AddComponent<SpriteRenderer>();
		GameObject wep = Child(go, "weapon");
		wep.transform.localPosition = Vector3.up;
		BaseWeapon w = wep.AddComponent<BaseWeapon>();
		// Damage 0 leaves the weapon without a bullet prefab, which is how bystanders and targets
		// are planted.
		w.bullet = damage > 0 ? Bullet(damage) : null;
		w.damage = damage;
		TilemapBoid boid = go.AddComponent<TilemapBoid>();
		boid.speed = 5;
		boid.separationRadius = 0.5f;
		go.AddComponent<BaseShooter>();
		go.AddComponent<PerksSystem>();
		// All five voice lines share one array holding one clip.
		CommandoSoundBox voice = go.AddComponent<CommandoSoundBox>();
		voice.yes = voice.go = voice.attack = voice.charge = voice.medic = new[] { new AudioClip() };
		T s = go.AddComponent<T>();
		s.isEnemy = enemy;
		s.spriteType = BaseSoldier.SpriteType.UnitySprite;
		s.spriteGameObject = sprite;
		// Energy starts at 10, the figure the damage arithmetic in the asserts counts down from.
		s.maxEnergy = s.currentEnergy = 10;
		if (s is DutyCommando)
			(s as DutyCommando).selectionSprite = Child(go, "selection");
		if (s is DutyCommando)
			(s as DutyCommando).selectionSprite.AddComponent<Animator>();
		// Patrols start with an empty path that a test can append nodes to.
		if (s is Enemy_BasePatrol)
			(s as Enemy_BasePatrol).objPath = new List<GameObject>();
		if (prefab != null)
			return s;
		go.SetActive(true);
		// Planting follows activation, and patrol soldiers are left unplanted.
		if (!(s is Enemy_BasePatrol))
			ground.plantSoldierOnBoid(s);
		return s;
	}
}

public class EnemyTests
{
	/// <summary>
	/// Every test starts from a reset host and a new Field.
	/// </summary>
	public EnemyTests()
	{
		Host.Reset();
		Field.Build();
	}

	[Fact]
	public void TimedExplosionHurtsFoesInItsBlastBehindNoWallAndOnlyPushesItsOwnSide()
	{
		// Near at 2 is inside the radius of 5, far at 8 is outside it, hidden at z 3 is behind the
		// wall at z 1.5, and the commando at −2 is on the bomb's own side.
		Enemy_BasePatrol near = Field.Soldier<Enemy_BasePatrol>(new Vector3(2, 0, 0), true, 0);
		Enemy_BasePatrol far = Field.Soldier<Enemy_BasePatrol>(new Vector3(8, 0, 0), true, 0);
		Enemy_BasePatrol hidden = Field.Soldier<Enemy_BasePatrol>(new Vector3(0, 0, 3), true, 0);
		Field.Wall(new Vector3(0, 1, 1.5f), new Vector3(4, 4, 0.5f));
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-2, 0, 0), false, 0);
		TimedExplosion bomb = new GameObject("Bomb").AddComponent<TimedExplosion>();
		bomb.explosion = Field.Explosion(4);
		bomb.layerKind = LayerData.Layer.PlayerBullet;
		// A timer range of 0.5 to 0.5 fixes the blast at 0.5 s: nothing has happened at 0.4 s, and
		// it is done by 0.7 s.
		bomb.timeLeftToExplosionVar = new Vector2(0.5f, 0.5f);
		bomb.petal = Host.Asset("Petal");
		bomb.petal.AddComponent<ExplosionPetal>().particle = Host.Asset("Smoke");
		bomb.numParticles = 3;
		Host.Run(0.4f);
		Vector3 matePos = mate.transform.position;
		Assert.Equal(10, near.currentEnergy);

		Host.Run(0.3f);

		Assert.True(bomb == null);
		// Damage 4 takes near from 10 to 6. The same-side commando is only pushed away from the
		// origin, toward lower x.
		Assert.Equal(6, near.currentEnergy, 1);
		Assert.Equal(10, far.currentEnergy);
		Assert.Equal(10, hidden.currentEnergy);
		Assert.Equal(10, mate.currentEnergy);
		Assert.True(mate.transform.position.x < matePos.x - 0.01f);
		// Three petals, as numParticles asks, all gone within 2 more seconds.
		Assert.Equal(3, Object.FindObjectsOfType<ExplosionPetal>().Length);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
		Host.Run(2);
		Assert.Empty(Object.FindObjectsOfType<ExplosionPetal>());
	}

	/// <summary>
	/// Built inactive and switched on once the radius warning, both explosions and the damages are
	/// set. The box is raised one unit, where bullets at y 1 cross it.
	/// </summary>
	static ExplosiveBarrelCharLayer Barrel(Vector3 pos)
	{
		GameObject go = new GameObject("Barrel");
		go.SetActive(false);
		go.layer = LayerData.layerSquadNeutral;
		go.transform.position = pos;
		go.AddComponent<BoxCollider>().center = Vector3.up;
		go.AddComponent<Animator>();
		go.AddComponent<TilemapBoid>();
		ExplosiveBarrelCharLayer b = go.AddComponent<ExplosiveBarrelCharLayer>();
		b.radiusWarning = new GameObject("radius");
		b.radiusWarning.transform.parent = go.transform;
		b.Explosion1 = Field.Explosion(0);
		b.Explosion2 = Field.Explosion(0);
		b.DamageToPlayer = 3;
		b.DamageToEnemy = 4;
		b.isAlive = true;
		b.maxEnergy = b.currentEnergy = 1;
		go.SetActive(true);
		return b;
	}

	[Fact]
	public void ShotBarrelBlinksThenBlowsHurtingBothSidesAndLightingTheNextBarrel()
	{
		ExplosiveBarrelCharLayer barrel = Barrel(Vector3.zero);
		ExplosiveBarrelCharLayer next = Barrel(new Vector3(0, 0, -3));
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(3, 0, 0), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-3, 0, 0), false, 0);
		// A player bullet starting at z 4 and flying along −z meets the barrel at the origin; its
		// lifetime is raised to 10 seconds.
		GameObject shot = Object.Instantiate(Field.Bullet(0.5f), new Vector3(0, 1, 4), Quaternion.LookRotation(Vector3.back));
		shot.GetComponent<BaseBullet>().initBullet(LayerData.layerBulletsPlayer, barrel, barrel.gameObject, mate);
		shot.GetComponent<BaseBullet>().setLifetime(10);
		Host.Run(0.3f);

		// The radius warning shows first, before anyone is hurt. About a second later the barrel
		// is gone, the enemy at 3 has lost DamageToEnemy 4 (10 → 6), the commando at −3 has lost
		// DamageToPlayer 3 (10 → 7), and the barrel 3 away is warning in turn.
		Assert.True(barrel.radiusWarning.activeSelf);
		Assert.Equal(10, enemy.currentEnergy);
		Host.Run(1);

		Assert.True(barrel == null);
		Assert.Equal(6, enemy.currentEnergy, 1);
		Assert.Equal(7, mate.currentEnergy, 1);
		Assert.True(next.radiusWarning.activeSelf);
	}

	[Fact]
	public void ShotBarrelWithoutARadiusWarningStillBlows()
	{
		ExplosiveBarrelCharLayer barrel = Barrel(Vector3.zero);
		// A null radiusWarning still lets the barrel blow, dealing the same 4 damage to the enemy
		// within 1.3 s.
		barrel.radiusWarning = null;
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(3, 0, 0), true, 0);
		GameObject shot = Object.Instantiate(Field.Bullet(0.5f), new Vector3(0, 1, 4), Quaternion.LookRotation(Vector3.back));
		shot.GetComponent<BaseBullet>().initBullet(LayerData.layerBulletsPlayer, barrel, barrel.gameObject, null);
		shot.GetComponent<BaseBullet>().setLifetime(10);
		Host.Run(1.3f);

		Assert.True(barrel == null);
		Assert.Equal(6, enemy.currentEnergy, 1);
	}

	[Fact]
	public void ParaBombArcsUpThenFallsOnTheSquadAndBlowsOnEnemyBullets()
	{
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(4, 0, 0), false, 0);
		GameObject go = new GameObject("ParaBomb");
		go.SetActive(false);
		ParaBomb bomb = go.AddComponent<ParaBomb>();
		bomb.sprite = new GameObject("chute");
		bomb.bulletBall = new GameObject("ball");
		bomb.explosion = Field.Explosion(2);
		// After init toward the commando, the bomb is above y 5 at 1 s without harm. By 3 s it has
		// landed and blown, and explosion damage 2 leaves 8.
		bomb.speed = 20;
		go.SetActive(true);

		bomb.init(mate.transform.position);
		Host.Run(1);
		Assert.True(go.transform.position.y > 5);
		Assert.Equal(10, mate.currentEnergy);
		Host.Run(2);

		Assert.True(bomb == null);
		Assert.Equal(8, mate.currentEnergy, 1);
	}

	[Fact]
	public void MolotovSpreadsFireOverTerrainButNotRoadsAndBurnsTheFoesInIt()
	{
		// The road spans x −10 to −2 (centre −6, width 8); the asserts expect every fire tile at x
		// > −2, none on it.
		GameObject road = Field.Wall(new Vector3(-6, 0.5f, 0), new Vector3(8, 1, 20));
		road.tag = "RoadTerrain";
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(1.5f, 0, 0), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(0, 0, -1.5f), false, 0);
		GameObject fire = Host.Asset("Fire");
		fire.AddComponent<BoxCollider>().isTrigger = true;
		fire.AddComponent<FireTile>();
		GameObject go = Host.Asset("Molotov");
		MolotovSpread molotov = go.AddComponent<MolotovSpread>();
		molotov.fireObject = fire;
		molotov.isFire = true;
		molotov.damage = 1;
		// The molotov is started as a player bullet through Damageable.initBullet.
		Object.Instantiate(go, Vector3.zero, Quaternion.identity).GetComponent<Damageable>().initBullet(LayerData.layerBulletsPlayer);
		Host.Run(2.5f);

		FireTile[] fires = Object.FindObjectsOfType<FireTile>();
		Assert.True(fires.Length > 8);
		Assert.All(fires, f => Assert.True(f.transform.position.x > -2));
		// The number of distinct positions must equal the tile count, so no two fire tiles share a
		// spot.
		Assert.Equal(fires.Length, fires.Select(f => f.transform.position).Distinct().Count());
		// The enemy at 1.5 ends at 8, while the commando on the thrower's side is untouched; every
		// spread is gone 7 seconds later.
		Assert.Equal(8, enemy.currentEnergy, 1);
		Assert.Equal(10, mate.currentEnergy);
		Host.Run(7);
		Assert.Empty(Object.FindObjectsOfType<MolotovSpread>());
	}

	[Fact]
	public void ShockGrenadeChainsFromFoeToFoeFreezingThemAndSparesTheSquad()
	{
		Enemy_BasePatrol first = Field.Soldier<Enemy_BasePatrol>(new Vector3(3, 0, 0), true, 0);
		Enemy_BasePatrol second = Field.Soldier<Enemy_BasePatrol>(new Vector3(7, 0, 0), true, 0);
		Enemy_BasePatrol far = Field.Soldier<Enemy_BasePatrol>(new Vector3(-8, 0, 8), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-2, 0, 0), false, 0);
		GameObject go = new GameObject("ShockGrenade");
		go.SetActive(false);
		go.layer = LayerData.layerBulletsPlayer;
		// Tesla gives the grenade a TeslaBullet of damage 0.5, a freeze prefab and a BaseDuty
		// before ShockGrenadeActive is added.
		ShockGrenadeActive shock = Field.Tesla(go, 0.5f).AddComponent<ShockGrenadeActive>();
		// Three sparks 0.5 s apart chain to the enemy at 3 and to the one 4 beyond it at 7. They
		// skip the one at (−8, 0, 8), about 11.3 from the origin, and the grenade is destroyed by
		// 3.5 s.
		shock.sparks = 3;
		shock.sparkIntervals = 0.5f;
		go.SetActive(true);
		Host.Run(2.5f);

		Assert.True(first.currentEnergy < 10 && second.currentEnergy < 10);
		Assert.True(first.animator.GetBool("isFrozen") && second.animator.GetBool("isFrozen"));
		Assert.Equal(10, far.currentEnergy);
		Assert.Equal(10, mate.currentEnergy);
		Host.Run(1);
		Assert.True(go == null);
	}

	[Fact]
	public void SquadShockMineLandsThenSparksAtTheFoesNearIt()
	{
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(3, 0, 0), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-3, 0, 0), false, 0);
		GameObject go = new GameObject("ShockMine");
		go.SetActive(false);
		// On the squad layer with its collider off, the mine arcs for 0.5 s from (−3, 1, 0) to the
		// origin. The collider is enabled on landing, and the sparks hurt the enemy 3 away but not
		// the commando at −3.
		go.layer = LayerData.layerSquadPlayer;
		go.transform.position = new Vector3(-3, 1, 0);
		go.AddComponent<BoxCollider>().enabled = false;
		Field.Duty(go);
		ShockMine mine = go.AddComponent<ShockMine>();
		mine.arcSeconds = 0.5f;
		mine.teslaBullet = Field.Tesla(Host.Asset("Tesla"), 1).GetComponent<TeslaBullet>();
		go.SetActive(true);

		mine.initArcBullet(Vector3.zero);
		Host.Run(1.5f);

		Assert.True(go.GetComponent<BoxCollider>().enabled);
		Assert.True(enemy.currentEnergy < 10);
		Assert.Equal(10, mate.currentEnergy);
	}

	[Fact]
	public void KilledFoeDropsAPickupThatFallsAndTheCommandoOnItCollects()
	{
		// MainGame holds the pickup prefab the drop is made from.
		new GameObject("MainGame").AddComponent<MainGame>().pickupRef = Field.PickupPrefab();
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(1.2f, 0, 0), true, 0);
		enemy.dropsItem = true;
		// dropsItem with dropChance 1 makes the drop certain, and maxEnergy 1 lets the commando's
		// damage 2 kill the enemy.
		enemy.dropChance = 1;
		enemy.maxEnergy = 1;
		DutyCommando mate = Field.Soldier<DutyCommando>(Vector3.zero, false, 2);
		Field.Control(mate);
		Host.Run(0.5f);
		Pickup pickup = Object.FindObjectOfType<Pickup>();
		Assert.False(enemy.isAlive);
		Assert.True(pickup.transform.position.y > 1);
		// The type is forced to money after the drop and before the pickup lands on the commando.
		// Collecting adds 50 and clears isCollectable, and the pickup is destroyed a second later.
		pickup.pickupType = Pickup.PickupType.money;

		Host.Run(2);

		Assert.Equal(50, GameData.instance.playerData.money);
		Assert.False(pickup.isCollectable);
		Host.Run(1);
		Assert.True(pickup == null);
	}

	[Fact]
	public void HealthPickupHealsOnlyCommandosWithin8mAndOneNoCommandoTakesVanishes()
	{
		// The pickup is at the origin: taker at 0 and near at 5 are within 8, far at 9 is not. The
		// second pickup lies at the enemy's spot, 7 from the taker, with no commando on it.
		DutyCommando taker = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		DutyCommando near = Field.Soldier<DutyCommando>(new Vector3(5, 0, 0), false, 0);
		DutyCommando far = Field.Soldier<DutyCommando>(new Vector3(-9, 0, 0), false, 0);
		Enemy_BasePatrol enemy = Field.Soldier<Enemy_BasePatrol>(new Vector3(0, 0, 7), true, 0);
		Field.Control(taker, near, far);
		GameObject prefab = Field.PickupPrefab();
		Pickup health = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity).GetComponent<Pickup>();
		Pickup left = Object.Instantiate(prefab, enemy.transform.position, Quaternion.identity).GetComponent<Pickup>();
		Host.Frame();
		health.pickupType = Pickup.PickupType.health;
		// From 2, a heal of 4 brings the two close commandos to 6; far stays at 2.
		taker.currentEnergy = near.currentEnergy = far.currentEnergy = 2;

		Host.Run(2);

		Assert.InRange(taker.currentEnergy, 6, 6.1f);
		Assert.InRange(near.currentEnergy, 6, 6.1f);
		Assert.InRange(far.currentEnergy, 2, 2.1f);
		Assert.True(left.isCollectable);
		// The untaken pickup is still collectable at 2 s and destroyed by 15.5 s.
		Host.Run(13.5f);
		Assert.True(left == null);
	}

	[Fact]
	public void PatrolMarchesSpotsTheCommandoRaisesTheAlarmAndOpensFire()
	{
		Enemy_BasePatrol patrol = Field.Soldier<Enemy_BasePatrol>(new Vector3(-7, 0, 0), true, 1);
		// Two path nodes at x −7 and 2 march the patrol toward the commando at 7.
		foreach (float x in new[] { -7f, 2f })
		{
			patrol.objPath.Add(new GameObject("node"));
			patrol.objPath[patrol.objPath.Count - 1].transform.position = new Vector3(x, 0, 0);
		}
		Enemy_BasePatrol buddy = Field.Soldier<Enemy_BasePatrol>(new Vector3(-3, 0, 5), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(7, 0, 0), false, 0);
		// For the first 2 s neither foe is busy. By 10 s the patrol has passed x −3, the buddy has
		// joined in beyond x −2, and the patrol's damage-1 shots have hurt the commando.
		Host.Run(2);
		Assert.False(patrol.busy || buddy.busy);

		Host.Run(8);

		Assert.True(patrol.transform.position.x > -3);
		Assert.True(buddy.busy && buddy.transform.position.x > -2);
		Assert.True(mate.currentEnergy < 10);
	}

	[Fact]
	public void SniperOnScreenAimsItsRedLaserThenShoots()
	{
		Transform cam = Camera.main.transform;
		// With the camera turned away from the field, the sniper is off screen, so for 3 s it
		// neither shoots nor draws a line.
		cam.LookAt(new Vector3(0, 20, -40));
		RS_Enemy_Sniper sniper = Field.Soldier<RS_Enemy_Sniper>(new Vector3(-4, 0, 0), true, 3);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(4, 0, 0), false, 0);
		Host.Run(3);
		Assert.Equal(10, mate.currentEnergy);
		Assert.Empty(GLCamera.getFrameLines());

		cam.LookAt(Vector3.zero);
		Host.Run(1);
		// Back on screen, it draws a red line from its weapon's heatPoint to the commando without
		// doing harm yet; 2 s later its damage 3 leaves 7.
		GLCamera.Line laser = GLCamera.getFrameLines()[0];
		Assert.Equal(sniper.baseShooter.currentWeapon.heatPoint.transform.position, laser.start);
		Assert.Equal(mate.transform.position, laser.end);
		Assert.Equal(Color.red.r, laser.color.r);
		Assert.Equal(10, mate.currentEnergy);
		Host.Run(2);

		Assert.Equal(7, mate.currentEnergy, 1);
	}

	[Fact]
	public void BoatTrooperFiresFromTheBoatThenJumpsAshoreAndWalks()
	{
		PunkCopRat_Heavy heavy = Field.Soldier<PunkCopRat_Heavy>(new Vector3(-5, 0, 0), true, 1);
		// ArcMovement is added for the jump. Until then the trooper stays in TS_ONBOAT and hurts
		// the commando from there.
		heavy.gameObject.AddComponent<ArcMovement>();
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(4, 0, 0), false, 0);
		Host.Run(3);
		Assert.True(mate.currentEnergy < 10);
		Assert.Equal(heavy.TS_ONBOAT, heavy.troopState);

		// Jumping to x −2, it is above y 3 after 1 s, and by 2.5 s it is walking with its boid
		// working at x ≈ −2.
		heavy.jumpTo(new Vector3(-2, 0, 0));
		Host.Run(1);
		Assert.True(heavy.transform.position.y > 3);
		Host.Run(1.5f);

		Assert.Equal(heavy.TS_WALK, heavy.troopState);
		Assert.True(heavy.boid.working);
		Assert.Equal(-2, heavy.transform.position.x, 0);
	}

	[Fact]
	public void TutorialDancerDancesWhenItStops()
	{
		PunkCopRat_Heavy heavy = Field.Soldier<PunkCopRat_Heavy>(Vector3.zero, true, 0);
		Host.Frame();
		// Dancing is immediate: as haltMovement returns, setToExtra1 is set and maxEnergy is 3,
		// with no frame in between.
		heavy.setTutorialDancer();

		heavy.haltMovement();

		Assert.True(heavy.animator.GetBool("setToExtra1"));
		Assert.Equal(3, heavy.maxEnergy);
	}

	[Fact]
	public void ManholeBazookaComesOutWhenItSeesTheSquadThenFires()
	{
		ShaftSoldier_Bazooka bazooka = Field.Soldier<ShaftSoldier_Bazooka>(new Vector3(-5, 0, 0), true, 2);
		// spriteAnimator is set by hand to the sprite's animator before the first frame.
		bazooka.spriteAnimator = bazooka.spriteGameObject.GetComponent<Animator>();
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(3, 0, 0), false, 0);
		// Within 1 s it comes out (setOut) without firing; by 2.5 s it has fired (setShoot) and
		// hurt the commando.
		Host.Run(1);
		Assert.True(bazooka.spriteAnimator.GetBool("setOut"));
		Assert.Equal(10, mate.currentEnergy);

		Host.Run(1.5f);

		Assert.True(mate.currentEnergy < 10);
		Assert.True(bazooka.spriteAnimator.GetBool("setShoot"));
	}

	[Fact]
	public void FootSoldierKilledCountsAsAnEnemyDeathAndItsBodyIsTakenAway()
	{
		new GameObject("MainGame").AddComponent<MainGame>();
		// One enemy is counted before the foot soldier is made, and its death brings the alive
		// count to 0.
		MainGame.enemyAdded();
		FootSoldier foot = Field.Soldier<FootSoldier>(new Vector3(2, 0, 0), true, 0);
		foot.maxEnergy = 1;
		Field.Soldier<DutyCommando>(Vector3.zero, false, 2);
		Host.Run(1);
		Assert.False(foot.isAlive);
		Assert.Equal(0, MainGame.getAliveEnemies());

		Host.Run(MainCon.enemyDeadTime);

		Assert.True(foot == null);
	}

	[Fact]
	public void MeleeHitDealsTheWeaponsDamageAndAShockBladeAlsoFreezes()
	{
		// Both weapons strike directly through hits(target, attacker) with no bullet flight, one
		// frame after they are created.
		Enemy_BasePatrol swimmer = Field.Soldier<Enemy_BasePatrol>(new Vector3(1, 0, 0), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		GameObject blow = Host.Asset("Blow");
		blow.AddComponent<Damageable>();
		MeleeWeapon knife = Field.Child(swimmer.gameObject, "knife").AddComponent<MeleeWeapon>();
		knife.bullet = blow;
		knife.damage = 3;
		ShockMeleeWeapon prod = Field.Child(swimmer.gameObject, "prod").AddComponent<ShockMeleeWeapon>();
		prod.bullet = blow;
		prod.damage = 2;
		prod.freezeEffect = Field.Tesla(Host.Asset("Shock"), 0).GetComponent<TeslaBullet>().freezeEffect;
		Host.Frame();

		knife.hits(mate, swimmer);
		// Knife damage 3 takes energy 10 → 7 with no freeze; prod damage 2 then takes it 7 → 5 and
		// sets isFrozen.
		Assert.Equal(7, mate.currentEnergy, 1);
		Assert.False(mate.animator.GetBool("isFrozen"));
		prod.hits(mate, swimmer);
		Host.Frame();

		Assert.Equal(5, mate.currentEnergy, 1);
		Assert.True(mate.animator.GetBool("isFrozen"));
		// GetType compares exact types, so only objects that are exactly Damageable count, and
		// none may remain.
		Assert.DoesNotContain(Object.FindObjectsOfType<Damageable>(), d => d.GetType() == typeof(Damageable));
	}

	/// <summary>
	/// Each character is upper-cased and parsed as a KeyCode member name, then held for one frame
	/// and released for one. A letter naming no member makes Enum.Parse throw ArgumentException.
	/// </summary>
	static void Type(string keys)
	{
		foreach (char c in keys)
		{
			KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), c.ToString().ToUpper());
			Input.SetKey(key, true);
			Host.Frame();
			Input.SetKey(key, false);
			Host.Frame();
		}
	}

	/// <summary>
	/// ZLInput and the control exist before gameFullyLoaded is set, and one frame runs before the
	/// control is returned.
	/// </summary>
	static CommandoControl InPlay(params DutyCommando[] squad)
	{
		new GameObject("ZLInput").AddComponent<ZLInput>();
		CommandoControl control = Field.Control(squad);
		GameData.gameFullyLoaded = true;
		Host.Frame();
		return control;
	}

	[Fact]
	public void CheatCodesRestoreTheSquadAndMakeItTough()
	{
		DutyCommando hurt = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		DutyCommando fallen = Field.Soldier<DutyCommando>(new Vector3(3, 0, 0), false, 0);
		InPlay(hurt, fallen);
		hurt.currentEnergy = 4;
		// damageHardCoded(20) kills the 10-energy commando, and the first sequence leaves it dead.
		fallen.damageHardCoded(20);
		Type("zlqd");
		Assert.False(fallen.isAlive);

		// The second sequence brings the hurt commando from 4 to its full 10 and revives the
		// fallen one at 5, half its maxEnergy of 10.
		Type("zlqqd");
		Assert.InRange(hurt.currentEnergy, 10, 10.01f);
		Assert.True(fallen.isAlive);
		Assert.InRange(fallen.currentEnergy, 5, 5.01f);
		// The third sequence, followed by holding D for a frame, pushes both commandos above
		// 999998.
		Type("zlq");
		Input.SetKey(KeyCode.D, true);
		Host.Frame();

		Assert.True(hurt.currentEnergy > 999998 && fallen.currentEnergy > 999998);
	}

	[Fact]
	public void PauseInventoryRealityCheckAndCutscenesStopOrSlowThePlay()
	{
		Field.Huds();
		GeneralHud general = GeneralHud.instance;
		GameHud game = GameHud.instance;
		ManagementHud management = ManagementHud.instance;
		Camera.main.gameObject.AddComponent<GameCamera>();
		CommandoControl control = InPlay(Field.Soldier<DutyCommando>(Vector3.zero, false, 0));

		// The pause button stops time (scale 0) and opens the menu; setPause(false) restores 1.
		Input.SetButton("PauseButton", true);
		Host.Frame();
		Input.SetButton("PauseButton", false);
		Assert.Equal(0, Time.timeScale);
		Assert.True(general.pausePopup.menuPopup.activeSelf);
		general.pausePopup.setPause(false);
		Assert.Equal(1, Time.timeScale);

		// The reality check toggles between a 0.1 time scale with its sign shown and a scale of 1.
		game.realityCheckButton.pressedRealityCheckPauseButton();
		Assert.Equal(0.1f, Time.timeScale);
		Assert.True(game.realityCheckSign.activeSelf);
		game.realityCheckButton.pressedRealityCheckPauseButton();
		Assert.Equal(1, Time.timeScale);

		// A press and release on the Inventory axis enters manage mode with time at 0 and the
		// inventory window open; endJustManageMode leaves it.
		Input.SetAxis("Inventory", 1);
		Host.Frame();
		Input.SetAxis("Inventory", 0);
		Host.Frame();
		Assert.True(Time.timeScale == 0 && CommandoControl.onManageMode());
		Assert.True(management.inventoryWindow.activeSelf);
		control.endJustManageMode();

		StageScript scene = new GameObject("Scene").AddComponent<StageScript>();
		scene.gameObject.SetActive(false);
		// A cutscene request activates the inactive scene and the bars. Once isDone is set, both
		// are switched off within 1.2 s and cutscene mode ends.
		CommandoControl.requestCutsceneMode(scene);
		Host.Frame();
		Assert.True(scene.gameObject.activeSelf && general.cutsceneBars.activeSelf);
		scene.isDone = true;
		Host.Run(1.2f);

		Assert.False(scene.gameObject.activeSelf || general.cutsceneBars.activeSelf);
		Assert.False(CommandoControl.onCutsceneMode());
	}

	[Fact]
	public void SquadDeploysFromTheVehicleToItsPostsThenGoesBackInside()
	{
		GameObject rookie = Host.Asset("Rookie");
		// Turns the Rookie asset into a commando prefab in place; given a prefab, Soldier leaves
		// it where it is and unplanted.
		Field.Soldier<DutyCommando>(Vector3.zero, false, 0, rookie);
		GameObject rifle = Host.Asset("Rifle");
		rifle.AddComponent<BaseWeapon>();
		// Two squad entries and two rifles fill slots 0 and 1 and leave slot 2 empty.
		GameData.instance.currentSquad = new List<GameObject> { rookie, rookie };
		GameData.instance.currentWeapons = new[] { rifle, rifle };
		new GameObject("CombatHud").AddComponent<CombatHud>().charPanels = new CharPanelScript[0];
		Field.Huds();
		CommandoControl control = Field.Control();
		GameObject baseGo = new GameObject("PlayerBase");
		baseGo.SetActive(false);
		PlayerBase playerBase = baseGo.AddComponent<PlayerBase>();
		CommandoInOutRoutines routines = baseGo.AddComponent<CommandoInOutRoutines>();
		playerBase.tilemap = Field.ground;
		playerBase.commandoSpawnPoint = Field.Child(Field.ground.gameObject, "spawn");
		playerBase.commandoSpawnPoint.transform.localPosition = new Vector3(-8, 0, -8);
		playerBase.commandoDropPoint = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			playerBase.commandoDropPoint[i] = new GameObject("drop");
			// Drop points run along z 4 at x −3, 0, 3 and 6; the two commandos must end within 1
			// of the first two.
			playerBase.commandoDropPoint[i].transform.position = new Vector3(3 * i - 3, 0, 4);
		}
		baseGo.SetActive(true);
		MapPlayerVehicle vehicle = new GameObject("Truck").AddComponent<MapPlayerVehicle>();
		vehicle.playerBase = playerBase;
		MapPlayerVehicle.initializeMainVehicle(vehicle);
		new GameObject("WorldMode").AddComponent<SS_WorldMode>().roadCombat = new GameObject().AddComponent<SS_RoadCombat>();

		// Entering road combat brings the squad from the spawn point at (−8, 0, −8) to its posts
		// within 4 s, ending idle, selected and taking input.
		SS_WorldMode.enterRoadCombat();
		Host.Run(4);

		Assert.True(routines.commandosAreIddleAndReady());
		Assert.Null(CommandoControl.getComando(2));
		for (int i = 0; i < 2; i++)
		{
			Assert.True(Vector3.Distance(CommandoControl.getComando(i).transform.position, new Vector3(3 * i - 3, 0, 4)) < 1);
			Assert.True(CommandoControl.getComando(i).isSelected);
		}
		Assert.True(control.PlayerInputConditions());
		// Sent back, within 5 s the commandos are inside, their slots are null, road combat is
		// over and world mode is back.
		PlayerBase.sendSoldiersToEnterVehicle();
		Host.Run(5);

		Assert.True(routines.commandosAreInside());
		Assert.True(CommandoControl.getComando(0) == null && CommandoControl.getComando(1) == null);
		Assert.False(vehicle.onRoadCombat());
		Assert.True(MapPlayerVehicle.onWorldMode());
	}

	/// <summary>
	/// Built inactive. The bomb child carries a disabled box collider and a PC_TimedBomb with a 2 s
	/// timer and a damage-3 explosion.
	/// </summary>
	static PC_BikeBomb Bike(Vector3 pos)
	{
		GameObject go = new GameObject("Bike");
		go.SetActive(false);
		go.transform.position = pos;
		go.AddComponent<Vehicle>().motor = go.AddComponent<Motor>();
		PC_BikeBomb bike = go.AddComponent<PC_BikeBomb>();
		bike.flyingDriver = Field.Child(go, "driver");
		bike.killRegister = go.AddComponent<KillRegister>();
		bike.bomb = Field.Child(go, "bomb");
		bike.bomb.AddComponent<BoxCollider>().enabled = false;
		PC_TimedBomb bomb = bike.bomb.AddComponent<PC_TimedBomb>();
		bomb.explosion = Field.Explosion(3);
		bomb.sonar = Field.Child(bike.bomb, "sonar");
		bomb.timer = Field.Child(bike.bomb, "timer");
		bomb.timerText = bomb.timer.AddComponent<TextMesh>();
		bomb.animator = bike.bomb.AddComponent<Animator>();
		bomb.timeLeftToBlow = 2;
		go.SetActive(true);
		return bike;
	}

	[Fact]
	public void BombBikeNearThePlayerVehicleThrowsATimedBombOnItsDeckThatBlows()
	{
		DutyCommando mate = Field.Soldier<DutyCommando>(Vector3.zero, false, 0);
		GameObject truck = new GameObject("Truck");
		GameObject baseGo = Field.Child(truck, "PlayerBase");
		baseGo.SetActive(false);
		PlayerBase playerBase = baseGo.AddComponent<PlayerBase>();
		playerBase.tilemap = Field.ground;
		playerBase.vehicleObject = truck;
		// One aboard section with a reference point; combat mode is enabled on the vehicle before
		// the bike appears.
		playerBase.aboardSections = new[] { Field.Child(truck, "side").AddComponent<AboardSection>() };
		playerBase.aboardSections[0].point2ref = new GameObject("point");
		baseGo.SetActive(true);
		MapPlayerVehicle vehicle = truck.AddComponent<MapPlayerVehicle>();
		MapPlayerVehicle.initializeMainVehicle(vehicle);
		vehicle.enableCombatMode();

		// The bike starts 12 ahead on z and throws its bomb within 2 s of entering road combat.
		// The bomb is then reparented to the truck, above y 1, and listed as planted.
		PC_BikeBomb bike = Bike(new Vector3(0, 0, 12));
		PC_TimedBomb bomb = bike.bomb.GetComponent<PC_TimedBomb>();
		bike.enterRoadCombatMode();
		Host.Run(2);

		Assert.Same(truck.transform, bomb.transform.parent);
		Assert.True(bomb.transform.position.y > 1);
		Assert.Contains(bomb.gameObject, PlayerBase.getPlantedBombList());
		// By 3.5 s the bomb is released with the sonar on and the timer reading 1. By 5.5 s it has
		// blown, taking 3 from the commando at the origin.
		Host.Run(1.5f);
		Assert.True(bomb.released && bomb.sonar.activeSelf);
		Assert.Equal("1", bomb.timerText.text);
		Assert.Equal(10, mate.currentEnergy);

		Host.Run(2);

		Assert.True(bomb == null);
		Assert.Equal(7, mate.currentEnergy, 1);
	}

	[Fact]
	public void PursuingPatrolBoardsTheSlowPlayerVehicleInWorldMode()
	{
		GameObject truck = new GameObject("Truck");
		truck.SetActive(false);
		// The truck sits at z 6 with a 4 by 4 deck one unit up. The aboard path runs from an entry
		// 3 behind the truck to a point on the deck.
		truck.transform.position = new Vector3(0, 0, 6);
		GameObject deckGo = Field.Child(truck, "Deck");
		deckGo.transform.localPosition = Vector3.up;
		TilemapData deck = deckGo.AddComponent<TilemapData>();
		deck.mapWidth = deck.mapHeight = 4;
		GameObject slab = Field.Child(deckGo, "slab");
		slab.layer = LayerData.layerTerrain;
		slab.AddComponent<BoxCollider>().size = new Vector3(4, 0.2f, 4);
		PlayerBase playerBase = truck.AddComponent<PlayerBase>();
		playerBase.tilemap = deck;
		AboardSection side = Field.Child(deckGo, "side").AddComponent<AboardSection>();
		side.path = new[] { Field.Child(truck, "entry"), Field.Child(deckGo, "end") };
		side.path[0].transform.localPosition = new Vector3(0, 0, -3);
		side.path[1].transform.localPosition = new Vector3(0.5f, 0.1f, 0.5f);
		playerBase.aboardSections = new[] { side };
		MapPlayerVehicle vehicle = truck.AddComponent<MapPlayerVehicle>();
		truck.SetActive(true);
		MapPlayerVehicle.initializeMainVehicle(vehicle);
		// World mode is set only after the vehicle is registered as the main one.
		MapPlayerVehicle.worldMode = true;
		Enemy_BasePatrol patrol = Field.Soldier<Enemy_BasePatrol>(new Vector3(-4, 0, -6), true, 0);
		Host.Run(0.2f);

		// Sent to attack a point near the truck, the patrol boards it within 5 s: it uses the deck
		// tilemap, is parented to the deck and stands within 1 of the path's end.
		patrol.getAttackPos(new Vector3(0, 0, 2));
		Host.Run(5);

		Assert.Same(deck, patrol.tilemapData);
		Assert.Same(deckGo.transform, patrol.transform.parent);
		Assert.True(Vector3.Distance(side.path[1].transform.position, patrol.transform.position) < 1);
	}

	[Fact]
	public void HQSendsAPursuingPatrolToManTheFreeTurretNearItWhichThenFires()
	{
		GameObject go = new GameObject("Turret");
		go.SetActive(false);
		go.transform.parent = Field.ground.transform;
		go.transform.position = new Vector3(-4, 0, 0);
		// The turret sits at x −4 facing +x, alive with 100 energy. Its gun has range 15 and
		// damage-1 bullets, so it reaches the commando at 8, 12 away.
		go.transform.rotation = Quaternion.LookRotation(Vector3.right);
		BaseTurret turret = go.AddComponent<BaseTurret>();
		turret.isAlive = true;
		turret.maxEnergy = turret.currentEnergy = 100;
		turret.smokeObj = Host.Asset("smoke");
		turret.healthBar = go.AddComponent<BaseBar>();
		turret.weapon = Field.Child(go, "mount");
		turret.weapon.transform.localPosition = Vector3.up;
		turret.weapon.AddComponent<BaseWeapon>().isTurret = true;
		turret.mountPoint = turret.weapon;
		BaseWeapon gun = Field.Child(turret.weapon, "gun").AddComponent<BaseWeapon>();
		gun.bullet = Field.Bullet(1);
		gun.range = 15;
		turret.GoWeapons = new List<GameObject> { gun.gameObject };
		turret.guns1 = new[] { gun.gameObject };
		go.SetActive(true);
		// The patrol at (−8, 0, 3), about 5 from the turret, is the one the HQ sends to man it.
		Enemy_BasePatrol patrol = Field.Soldier<Enemy_BasePatrol>(new Vector3(-8, 0, 3), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(8, 0, 0), false, 0);
		Host.Run(0.2f);

		patrol.getAttackPos(mate.transform.position);
		Host.Run(6);

		Assert.Same(patrol, turret.mountedSoldier);
		Assert.True(patrol.isOnTurret());
		Assert.True(mate.currentEnergy < 10);

		// A player bullet from 2 units on the +x side hurts the mounted patrol and leaves it
		// engaged.
		GameObject shot = Object.Instantiate(Field.Bullet(0.5f), patrol.transform.position + new Vector3(2, 1, 0), Quaternion.LookRotation(Vector3.left));
		shot.GetComponent<BaseBullet>().initBullet(LayerData.layerBulletsPlayer, patrol, patrol.gameObject, mate);
		shot.GetComponent<BaseBullet>().setLifetime(10);
		Host.Run(0.2f);
		Assert.True(patrol.currentEnergy < 10);
		Assert.True(patrol.isEngagedOnCombat());
	}

	[Fact]
	public void PatrolShotFromBeyondItsSightTurnsOnTheShooter()
	{
		Enemy_BasePatrol patrol = Field.Soldier<Enemy_BasePatrol>(new Vector3(-8, 0, 0), true, 0);
		// The commando's range of 20 covers the 16 between them. Shot from beyond its own sight,
		// the patrol becomes busy and advances past x −4.
		DutyCommando sniper = Field.Soldier<DutyCommando>(new Vector3(8, 0, 0), false, 0.5f);
		sniper.GetComponentInChildren<BaseWeapon>().range = 20;
		Host.Run(0.2f);
		Assert.False(patrol.busy);

		Host.Run(6);

		Assert.True(patrol.currentEnergy < 10);
		Assert.True(patrol.busy);
		Assert.True(patrol.transform.position.x > -4);
	}

	[Fact]
	public void BombBikeKilledBeforeItThrowsBlowsItsBombAmongItsOwn()
	{
		Enemy_BasePatrol rider = Field.Soldier<Enemy_BasePatrol>(new Vector3(4, 0, 0), true, 0);
		DutyCommando mate = Field.Soldier<DutyCommando>(new Vector3(-4, 0, 0), false, 0);
		// The bike at (4, 0, 3) is 3 from the rider and about 8.5 from the commando, outside the
		// default radius of 5.
		PC_BikeBomb bike = Bike(new Vector3(4, 0, 3));
		bike.gameObject.AddComponent<BoxCollider>();
		Host.Run(0.5f);

		// Killed by damageHardCoded(10) before any throw, the bike's bomb is destroyed and the
		// driver flies off. The blast takes 3 from the rider only.
		bike.damageHardCoded(10);
		Host.Run(0.5f);

		Assert.True(bike.bomb == null);
		Assert.True(bike.flyingDriver.activeSelf);
		Assert.Equal(7, rider.currentEnergy, 1);
		Assert.Equal(10, mate.currentEnergy);
	}
}
