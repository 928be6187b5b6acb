/*
 * Xunit tests for squad combat on a small built-in stage: selecting and moving commandos,
 * automatic and ordered fire, hunting, reviving and healing, turrets, stage objects, special
 * skills, hud consumables, grenades and bullet damage. The Fight class builds the stage object by
 * object. Every referenced component is filled in while its object is inactive, and the object is
 * activated only after that. Each test builds a fresh Fight after the CommandoTests constructor
 * has reset the host. The test then drives the stage through simulated mouse and button input, or
 * through direct calls, and advances time with Host.Frame and Host.Run before asserting on
 * energies, states and positions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A small stage as the scene holds it: a 16x16 tile grid on flat terrain, the camera looking down on it, the squad
// control with its cursor and hud, a commando with a rifle and an enemy soldier.
class Fight
{
	/// <summary>
	/// The 16x16 grid the soldiers are planted on, which pathing queries use, and which the
	/// barricade test edits.
	/// </summary>
	public TilemapData map;
	public CommandoControl control;
	/// <summary>
	/// Set above the stage and looking straight down, so Click can project any world point to a
	/// screen position.
	/// </summary>
	public Camera cam;
	/// <summary>
	/// enemy stays null when the stage is built with withEnemy false; tests that move it must build
	/// it with an enemy.
	/// </summary>
	public DutyCommando commando, enemy;

	/// <summary>
	/// withEnemy adds a patrol soldier 8 m east of the commando on the same row. wall adds a block
	/// across the row between them.
	/// </summary>
	public Fight(bool withEnemy = true, bool wall = false)
	{
		// Set before any component is created, so everything added below sees the game as loaded.
		GameData.gameFullyLoaded = true;
		new GameObject("LayerData").AddComponent<LayerData>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("ZLInput").AddComponent<ZLInput>();
		new GameObject("TilemapUtilities").AddComponent<TilemapUtilities>();
		new GameObject("SoundPlayer").AddComponent<SoundPlayer>();
		// GameData is added while its object is inactive, so its playerData already exists when
		// activation runs its start-up code.
		GameObject gd = Inactive("GameData");
		gd.AddComponent<GameData>().playerData = new PlayerData();
		gd.SetActive(true);
		GameObject camGo = new GameObject("Camera");
		camGo.tag = "MainCamera";
		// At 40 m up with a 90° pitch, the camera looks straight down and the whole 16 m floor
		// lies in view.
		camGo.transform.position = new Vector3(0, 40, 0);
		camGo.transform.rotation = Quaternion.Euler(90, 0, 0);
		cam = camGo.AddComponent<Camera>();

		// Each Prefab call registers an object under the path it is loaded by, so lookups of that
		// path during the fight find it instead of failing.
		Prefab("HUD/player signs/NwHealthBar", g => g.AddComponent<HealthBarSprite>().healthBar = Child(g, "bar").AddComponent<Image>());
		Prefab("_misc/WatchArea", g => g.AddComponent<SphereWatch>());
		// These paths only need to exist, so each is registered with no components.
		foreach (string p in new[] { "interface/warningHelpNeeded", "_effects/Effect_HealUp", "_effects/Effect_Flesh Hit", "bulletSparkOnHit", "_effects/Effect_UseHability", "_effects/Effect_cooldown" })
			Prefab(p, g => { });
		// The arrow's sprite child is stored as GOSprite, and then it receives the SpriteRenderer.
		Prefab("commandArrow", g => (g.AddComponent<CommandArrow>().GOSprite = Child(g, "sprite")).AddComponent<SpriteRenderer>());

		// The single "dest" child becomes the only entry of pathDestinyObj before the system is
		// activated.
		GameObject paths = Inactive("PathDisplay");
		paths.AddComponent<PathDisplaySystem>().pathDestinyObj = new List<GameObject> { Child(paths, "dest") };
		paths.SetActive(true);
		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		MouseCursorSprite mcs = cursor.AddComponent<MouseCursorSprite>();
		mcs.arrow = Child(cursor, "arrow").AddComponent<Image>();
		mcs.text = Child(cursor, "text").AddComponent<Text>();
		new GameObject("Canvas").AddComponent<RectTransform>().gameObject.AddComponent<MainCanvas>();
		GameObject gh = Inactive("GameHud");
		GameHud h = gh.AddComponent<GameHud>();
		// One RectTransform serves as all four hud layers, which is enough for objects to be
		// parented to them.
		h.charHud = h.healthBarLayer = h.popupLayer = h.chatLayer = Child(gh, "layer").AddComponent<RectTransform>();
		h.objectiveRef = h.grenadeInstructions = Child(gh, "objective");
		h.itemFoundPopupRef = Child(gh, "popup");
		h.itemFoundPopupRef.AddComponent<RectTransform>();
		MapSmallIcon icon = h.itemFoundPopupRef.AddComponent<MapSmallIcon>();
		icon.icon = Child(gh, "icon").AddComponent<Image>();
		// A single Text object stands in for the money, icon and grenade instruction texts alike.
		h.moneyText = icon.text = h.grenadeInstructionsText = Child(gh, "text").AddComponent<Text>();
		gh.SetActive(true);
		// The lock-pick bar's fill Image sits on the bar object itself rather than on a child.
		Prefab("HUD/player signs/ProgressBar_Lockpick", g => { g.AddComponent<RectTransform>(); g.AddComponent<HealthBarSprite>().healthBar = g.AddComponent<Image>(); });
		GameObject hud = Inactive("CombatHud");
		CombatHud ch = hud.AddComponent<CombatHud>();
		// Four character panels, one for each squad slot in comandos. Panel i is the one the hud
		// marks when the commando in slot i is selected.
		for (int i = 0; i < 4; i++)
		{
			GameObject panel = Child(hud, "panel" + i);
			ch.charPanels[i] = panel.AddComponent<CharPanelScript>();
			ch.charPanels[i].charPanel = panel.AddComponent<Image>();
			ch.charPanels[i].whiteBg = Child(panel, "white");
			// One Image serves as both health bar and special icon of the panel.
			ch.charPanels[i].healthBar = ch.charPanels[i].specialIcon = Child(panel, "bars").AddComponent<Image>();
			ch.charPanels[i].bgUI = Child(panel, "Bg").AddComponent<Image>();
			ch.charPanels[i].bgUI.gameObject.AddComponent<SoldierRef>();
		}
		// Two consumable slots. Consumable fills slot 0, and the tests read its icon and quantity
		// text.
		for (int i = 0; i < 2; i++)
		{
			HudItemSlot slot = ch.itemSlots[i] = Child(hud, "slot" + i).AddComponent<HudItemSlot>();
			slot.icon = slot.gameObject.AddComponent<Image>();
			slot.quantityText = Child(slot.gameObject, "quantity").AddComponent<Text>();
		}
		hud.SetActive(true);

		// The floor box is 16 x 1 x 16 and centred 0.5 m below the origin, so its top face is at y
		// = 0, the height the soldiers stand on.
		GameObject ground = Inactive("Ground");
		map = ground.AddComponent<TilemapData>();
		map.mapWidth = map.mapHeight = 16;
		GameObject floor = Child(ground, "floor");
		// Soldiers and clicks look for ground on the Terrain layer, so the floor must carry it.
		floor.layer = LayerMask.NameToLayer("Terrain");
		BoxCollider fb = floor.AddComponent<BoxCollider>();
		fb.size = new Vector3(16, 1, 16);
		fb.center = new Vector3(0, -0.5f, 0);
		// The wall spans x -1..1, z -8..0 and y 0..3. It cuts the straight line z = -5 between the
		// commando at x -5 and the enemy at x 3, so any path between them must go round its end at
		// z = 0.
		if (wall)
		{
			GameObject w = Child(ground, "wall");
			// Sharing the floor's layer lets the grid treat the wall as terrain.
			w.layer = floor.layer;
			BoxCollider wb = w.AddComponent<BoxCollider>();
			wb.size = new Vector3(2, 3, 8);
			wb.center = new Vector3(0, 1.5f, -4);
		}
		// The grid is activated only after its colliders exist, so any terrain scan it makes on
		// start-up includes the wall.
		ground.SetActive(true);

		control = new GameObject("CommandoControl").AddComponent<CommandoControl>();
		commando = Soldier("Commando", new Vector3(-5, 0, -5), false);
		// Slot 0 is the slot that the SelectMember1 button and charPanels[0] act on.
		control.comandos[0] = commando;
		if (withEnemy)
			enemy = Soldier("Enemy", new Vector3(3, 0, -5), true);
		// One frame lets every component start before player control is switched on.
		Host.Frame();
		CommandoControl.setPlayerControl(true, false);
	}

	/// <summary>
	/// Builds a soldier with a 1 x 2 x 1 trigger box from y 0 to 2, so clicks and bullets aimed
	/// about 1 m up hit it. With prefab true, the object comes from Host.Asset and is returned
	/// unactivated and unplanted, for use as a template.
	/// </summary>
	public DutyCommando Soldier(string name, Vector3 pos, bool isEnemy, bool prefab = false)
	{
		GameObject go = prefab ? Host.Asset(name) : Inactive(name);
		go.transform.position = pos;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(1, 2, 1);
		box.center = Vector3.up;
		box.isTrigger = true;
		// The kinematic body gives the trigger box contact events without letting physics move the
		// soldier.
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<AudioSource>();
		go.AddComponent<PerksSystem>();
		TilemapBoid boid = go.AddComponent<TilemapBoid>();
		// A speed of 4 is the base value the freeze test expects to be scaled and then restored.
		boid.speed = 4;
		boid.separationRadius = 0.5f;
		GameObject sprite = Child(go, "sprite");
		sprite.AddComponent<Animator>();
		sprite.AddComponent<SpriteRenderer>();
		// Only squad members get sounds, a rifle, a shooter and a perk. Enemies carry no weapon in
		// these tests.
		if (!isEnemy)
		{
			CommandoSoundBox sb = go.AddComponent<CommandoSoundBox>();
			AudioClip[] clip = { new AudioClip() };
			// Every voice line shares a single clip, so any sound request finds a non-empty array.
			sb.yes = sb.go = sb.attack = sb.charge = sb.medic = clip;
			Gun(go, "rifle", false);
			go.AddComponent<BaseShooter>();
			Child(go, "perk").AddComponent<KillBonus>();
		}
		DutyCommando d = go.AddComponent<DutyCommando>();
		d.spriteType = BaseSoldier.SpriteType.UnitySprite;
		d.spriteGameObject = sprite;
		d.isEnemy = isEnemy;
		// Each soldier starts with 10 energy. The damage numbers asserted in the tests count down
		// from that value.
		d.maxEnergy = 10;
		d.soldierType = isEnemy ? DutyCommando.SoldierType.Patrol : DutyCommando.SoldierType.Commando;
		if (!isEnemy)
		{
			// Only commandos get selection and weapon-range markers, which selection switches on
			// and off.
			d.selectionSprite = Child(go, "selection");
			d.selectionSprite.AddComponent<Animator>();
			d.selectedWepRange = Child(go, "range");
		}
		if (prefab)
			return d;
		// The soldier is activated before planting, so the grid receives a live soldier.
		go.SetActive(true);
		map.plantSoldierOnBoid(d);
		return d;
	}

	// A gun turret on the grid facing +x, with one gun module, as the stage prefab holds it.
	public BaseTurret Turret(Vector3 pos, bool heatsByUse)
	{
		GameObject t = Inactive("Turret");
		t.layer = LayerData.layerTurret;
		t.transform.SetParent(map.transform, false);
		t.transform.position = pos;
		t.transform.rotation = Quaternion.Euler(0, 90, 0);
		t.AddComponent<BoxCollider>().center = Vector3.up * 0.5f;
		BaseTurret bt = t.AddComponent<BaseTurret>();
		bt.heatsByUse = heatsByUse;
		// The turret starts alive with full energy, 10 of 10. Tests kill it through
		// damageHardCoded(99).
		bt.isAlive = true;
		// smokeObj is only supplied here so the turret has an object to show.
		bt.smokeObj = Host.Asset("smoke");
		bt.maxEnergy = bt.currentEnergy = 10;
		bt.healthBar = Child(t, "health").AddComponent<HealthBarSprite>();
		((HealthBarSprite)bt.healthBar).healthBar = bt.healthBar.gameObject.AddComponent<Image>();
		bt.mountPoint = Child(t, "seat");
		// The turret's gun is built with isTurret set. Its one module is an ordinary gun, and the
		// turret seats this gun as its weapon.
		bt.weapon = Gun(t, "gun", true).gameObject;
		bt.guns1 = new[] { Child(bt.weapon, "slot") };
		bt.GoWeapons = new List<GameObject> { Gun(bt.weapon, "module", false).gameObject };
		t.SetActive(true);
		return bt;
	}

	/// <summary>
	/// Each gun deals 3 damage and 1 damageAT, with no spread and a bullet template that flies at
	/// 30 m/s with no critical chance. One rifle hit therefore takes a 10-energy soldier to 7.
	/// </summary>
	public static BaseWeapon Gun(GameObject holder, string name, bool turret)
	{
		BaseWeapon gun = Child(holder, name).AddComponent<BaseWeapon>();
		// A local position of 1 m up sets the muzzle height above the holder's feet.
		gun.transform.localPosition = Vector3.up;
		gun.isTurret = turret;
		gun.damage = 3;
		gun.damageAT = 1;
		gun.precisionOffset = 0;
		gun.bullet = Host.Asset("bullet");
		BaseBullet b = gun.bullet.AddComponent<BaseBullet>();
		b.bulletSpeed = 30;
		b.critical = 0;
		// The bullet's trigger collider and kinematic body let it register hits while moving on
		// its own.
		gun.bullet.AddComponent<BoxCollider>().isTrigger = true;
		gun.bullet.AddComponent<Rigidbody>().isKinematic = true;
		return gun;
	}

	// An explosion prefab that hurts within 3 m, and a grenade prefab that throws it.
	public static GameObject Blast(float damage)
	{
		GameObject b = Host.Asset("blast");
		Explosion e = b.AddComponent<Explosion>();
		// The blast damage and anti-armour damage are both set to the same value, so damage is
		// dealt whether the target is armoured or not.
		e.damage = e.damageAT = damage;
		e.blastRadius = 3;
		e.isExplosion = true;
		b.AddComponent<SphereCollider>();
		b.AddComponent<AudioSource>();
		return b;
	}

	/// <summary>
	/// Looks up the public "explosion" field of T by reflection and plants the blast there. T must
	/// declare such a field, or the lookup returns null and SetValue throws.
	/// </summary>
	public static GameObject Grenade<T>(float damage) where T : SpecialWeapon
	{
		GameObject g = Host.Asset("grenade");
		g.AddComponent<ArcMovement>();
		T sw = g.AddComponent<T>();
		typeof(T).GetField("explosion").SetValue(sw, Blast(damage));
		// The same 0.5 s throw time goes to both the special weapon and the ThrowableGrenade.
		sw.throwSeconds = g.AddComponent<ThrowableGrenade>().throwSeconds = 0.5f;
		return g;
	}

	// A consumable in the first hud slot, as GameData hands it to the hud.
	public static T Consumable<T>(int quantity) where T : SpecialWeapon
	{
		// The item's quantity lives on its ItemID. The mine test expects one use to lower 2 to
		// "x1".
		GameObject item = Host.Asset("item");
		item.AddComponent<ItemID>().quantity = quantity;
		T sw = item.AddComponent<T>();
		// The item is put in the first pickup slot, then refreshItemSlots makes the hud show it
		// before any test presses "Use Item 1".
		GameData.instance.currentPickupItems[0] = item;
		CombatHud.instance.refreshItemSlots();
		return sw;
	}

	// Presses the mouse on a world point for one frame, then releases it.
	public void Click(Vector3 world)
	{
		// The world point is projected through the top-down camera, so the click lands on whatever
		// lies under that point.
		Input.mousePosition = cam.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
		Host.Frame();
		// The release happens on a later frame, so the press and the release are each seen in a
		// frame of their own.
		Input.SetMouseButton(0, false);
		Host.Frame();
	}

	/// <summary>
	/// Holds a named button for one frame and releases it on the next, like Click does for the
	/// mouse.
	/// </summary>
	public static void Press(string button)
	{
		Input.SetButton(button, true);
		Host.Frame();
		Input.SetButton(button, false);
		Host.Frame();
	}

	/// <summary>
	/// Objects come back inactive, so callers can fill in component fields before activation runs
	/// their start-up code. The caller must call SetActive(true) itself.
	/// </summary>
	public static GameObject Inactive(string name)
	{
		GameObject g = new GameObject(name);
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// Parents without keeping the world position, so the child sits at its parent's origin.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform, false);
		return g;
	}

	/// <summary>
	/// build runs before registration, so the object is complete by the time the path can be
	/// loaded.
	/// </summary>
	public static GameObject Prefab(string path, System.Action<GameObject> build)
	{
		GameObject g = Host.Asset(path);
		build(g);
		Resources.Add(path, g);
		return g;
	}
}

public class CommandoTests
{
	/// <summary>
	/// Xunit builds a new instance for every test, so this reset runs before each one.
	/// </summary>
	public CommandoTests()
	{
		Host.Reset();
		// clickables is reached through the type, so it outlives a single stage. It is cleared so
		// clickables from earlier tests do not stay in it.
		ScreenOp.clickables.Clear();
	}

	// A rifle bullet of the commando, fired 2 m before the target as the rifle fires it.
	static BaseBullet Shoot(Fight f, BaseChar target, float critical, float from = 2, bool wait = true)
	{
		// The bullet starts from m west of the target at height 1.25, inside the soldier's 0 to 2
		// box, and faces +x. At 30 m/s the default 2 m takes about 0.07 s, well within the 0.2 s
		// wait.
		GameObject b = Object.Instantiate(f.commando.baseShooter.currentWeapon.bullet, target.transform.position + new Vector3(-from, 1.25f, 0), Quaternion.LookRotation(Vector3.right));
		BaseBullet bb = b.GetComponent<BaseBullet>();
		bb.critical = critical;
		// The call passes the player bullet layer, the commando as shooter, and the numbers 0, 3
		// and 1, matching the rifle's settings.
		bb.initBullet(LayerData.layerBulletsPlayer, null, null, f.commando, 0, 3, 1);
		// A 10 s lifetime keeps the bullet alive over any distance these tests use.
		bb.setLifetime(10);
		// Callers pass wait false to change the bullet first, or to fire many bullets before
		// running time.
		if (wait)
			Host.Run(0.2f);
		return bb;
	}

	[Fact]
	public void MoveOrderWalksTheSelectedCommandoToTheClickedTile()
	{
		Fight f = new Fight(false);
		// Clicking 1 m above the commando's feet hits the middle of its box and selects it.
		f.Click(f.commando.transform.position + Vector3.up);
		Assert.True(f.commando.isSelected);

		f.Click(new Vector3(4, 0, 3));
		// The order must start the walk at once, on the frame of the click itself.
		Assert.Equal(BaseChar.MAIN_WALKING, f.commando.mainState);
		Host.Run(5);

		Assert.Equal(BaseChar.MAIN_IDDLE, f.commando.mainState);
		// At speed 4 the walk of about 12 m fits in the 5 s run. The walk must end idle within 0.6
		// m of the tile.
		Assert.True(Vector3.Distance(new Vector3(4, 0, 3), f.commando.transform.position) < 0.6f, f.commando.transform.position.ToString());
	}

	[Fact]
	public void CommandoFiresAtAnEnemyInRangeUntilItDiesAndIsCreditedOnce()
	{
		Fight f = new Fight();
		f.commando.clearEdc();

		// Up to 120 frames are allowed for the first hit to land. The loop stops once energy
		// leaves 10, and one rifle hit of 3 leaves 7.
		for (int i = 0; i < 120 && f.enemy.currentEnergy == 10; i++)
			Host.Frame();
		Assert.Equal(7f, f.enemy.currentEnergy, 2);
		Host.Run(3);

		Assert.False(f.enemy.isAlive);
		Assert.Equal(1, GameData.instance.playerData.enemyCasualties);
		// The single kill must add an edc amount between 2 and 3, not more.
		Assert.InRange(f.commando.edc, 2, 3);
		Host.Run(5);
		// After 5 more seconds the body must be destroyed. Unity's == then reports the destroyed
		// object as null.
		Assert.True(f.enemy == null);
	}

	[Fact]
	public void AScriptedGoToWalksTheCommandoAndTheCancelKeyStopsAWalk()
	{
		Fight f = new Fight(false);
		f.commando.goTo(new Vector3(4, 0, 3));
		Host.Run(5);
		Assert.True(Vector3.Distance(new Vector3(4, 0, 3), f.commando.transform.position) < 0.6f);

		// The first walk ends near x 4. The click sends the commando back toward x -5, and the
		// cancel comes 0.5 s later, about 2 m into that walk.
		Fight.Press("SelectMember1");
		f.Click(new Vector3(-5, 0, -5));
		Host.Run(0.5f);
		Fight.Press("Cancel");
		Vector3 stop = f.commando.transform.position;
		Host.Run(2);
		Assert.Equal(BaseChar.MAIN_IDDLE, f.commando.mainState);
		Assert.True(Vector3.Distance(stop, f.commando.transform.position) < 0.3f);
		// Still east of x 0, so the cancel stopped the walk partway rather than after it ended.
		Assert.True(stop.x > 0);
	}

	[Fact]
	public void AutoFireNeedsASightLineAndThePooledSearchPicksTheNearestEnemy()
	{
		// The wall hides the first enemy at (3, 0, -5). The two enemies added on the commando's
		// own column at x -5 are in clear sight, 6 m and 9 m away.
		Fight f = new Fight(true, true);
		f.commando.baseShooter.tryNearestEnemies = true;
		DutyCommando far = f.Soldier("Far", new Vector3(-5, 0, 4), true);
		DutyCommando near = f.Soldier("Near", new Vector3(-5, 0, 1), true);
		Host.Run(1);

		Assert.Equal(10f, f.enemy.currentEnergy, 1);
		Assert.Equal(10f, far.currentEnergy, 1);
		Assert.True(near.currentEnergy < 10);
		// The nearer one must be both the target and the only soldier hurt, with the farther one
		// and the walled-off one untouched.
		Assert.Same(near, f.commando.baseShooter.currentTarget);
	}

	[Fact]
	public void AShooterWithoutASoldierEquipsItsWeapon()
	{
		// The stage only has to exist here. The sentry below belongs to no soldier.
		new Fight(false);
		GameObject sentry = Fight.Inactive("Sentry");
		BaseWeapon gun = Fight.Gun(sentry, "gun", false);
		BaseShooter shooter = sentry.AddComponent<BaseShooter>();
		sentry.SetActive(true);
		// One frame lets the shooter find the gun on its object and equip it as both current and
		// primary weapon.
		Host.Frame();

		Assert.Same(gun, shooter.currentWeapon);
		Assert.Same(gun, shooter.primaryWeapon);
	}

	[Fact]
	public void SelectionByHotkeyBoxAndPortraitMarksTheChosenCommandos()
	{
		Fight f = new Fight(false);
		DutyCommando second = f.Soldier("Second", new Vector3(-3, 0, -5), false);
		f.control.comandos[1] = second;
		// The soldierIndex of 1 ties this commando to panel 1 and the SelectMember2 button.
		second.soldierIndex = 1;
		// The first commando is left with no range marker. The second keeps one, whose visibility
		// must follow its selection.
		f.commando.selectedWepRange = null;
		Host.Frame();

		Fight.Press("SelectMember2");
		Assert.True(second.isSelected && !f.commando.isSelected);
		Assert.True(CombatHud.instance.charPanels[1].selected);
		Fight.Press("SelectMember1");
		Assert.False(second.selectedWepRange.activeSelf);
		Fight.Press("SelectMember2");
		Assert.True(second.selectedWepRange.activeSelf);

		// The drag runs from (-7, -7) to (-1, -3), a box that encloses both commandos at x -5 and
		// -3 on z -5.
		Input.mousePosition = f.cam.WorldToScreenPoint(new Vector3(-7, 0, -7));
		Input.SetMouseButton(0, true);
		Host.Frame();
		Input.mousePosition = f.cam.WorldToScreenPoint(new Vector3(-1, 0, -3));
		Host.Frame();
		Input.SetMouseButton(0, false);
		Host.Frame();
		Assert.True(f.commando.isSelected && second.isSelected && f.control.onMultiSelection);

		// Clicking a portrait narrows a multi-selection down to that commando alone and sets its
		// selection animation.
		CombatHud.instance.charPanels[0].clickedOnCommando();
		Assert.True(f.commando.isSelected && !second.isSelected && !f.control.onMultiSelection);
		Assert.True(f.commando.selectionSprite.GetComponent<Animator>().GetBool("select"));
	}

	[Fact]
	public void AMultiSelectionMoveWithThePathPreviewOffSendsEachCommandoNearTheClick()
	{
		Fight f = new Fight(false);
		DutyCommando second = f.Soldier("Second", new Vector3(-3, 0, -5), false);
		f.control.comandos[1] = second;
		Host.Frame();
		// The flag is set after the squad is built and before the drag, so the group order is
		// issued with the path preview off.
		f.control.dontCalculatePathToMouse = true;
		Input.mousePosition = f.cam.WorldToScreenPoint(new Vector3(-7, 0, -7));
		Input.SetMouseButton(0, true);
		Host.Frame();
		Input.mousePosition = f.cam.WorldToScreenPoint(new Vector3(-1, 0, -3));
		Host.Frame();
		Input.SetMouseButton(0, false);
		Host.Frame();

		f.Click(new Vector3(4, 0, 4));
		Host.Run(5);

		// Two commandos cannot both stand on the clicked point, so each only has to end within 2.5
		// m of it.
		Assert.True(Vector3.Distance(new Vector3(4, 0, 4), f.commando.transform.position) < 2.5f, f.commando.transform.position.ToString());
		Assert.True(Vector3.Distance(new Vector3(4, 0, 4), second.transform.position) < 2.5f, second.transform.position.ToString());
	}

	[Fact]
	public void AttackOrderOnAnEnemyBehindAWallHuntsItAndShoots()
	{
		Fight f = new Fight(true, true);
		Fight.Press("SelectMember1");
		// The wall hides the enemy, so the click must start a hunt that walks the commando rather
		// than fire on the spot.
		f.Click(f.enemy.transform.position + Vector3.up);

		Assert.Equal(BaseChar.MAIN_WALKING, f.commando.mainState);
		Assert.Same(f.enemy, f.commando.currentHuntTarget);
		Host.Run(3);

		Assert.Equal(BaseChar.MAIN_IDDLE, f.commando.mainState);
		// A z above -1 puts the commando near the wall's end at z 0, where the enemy comes into
		// sight. Energy below 8 means at least one 3-damage hit landed.
		Assert.True(f.commando.transform.position.z > -1);
		Assert.True(f.enemy.currentEnergy < 8);
	}

	[Fact]
	public void AttackOrderInSightLocksOnAndAHuntEndsQuietlyWhenItsTargetIsGone()
	{
		Fight f = new Fight(true, true);
		// This enemy is 7 m north of the commando on its own column, in sight past the wall.
		DutyCommando near = f.Soldier("Near", new Vector3(-5, 0, 2), true);
		Host.Frame();
		Fight.Press("SelectMember1");
		f.Click(near.transform.position + Vector3.up);
		Assert.Same(near, f.commando.baseShooter.currentTarget);
		Assert.True(near.flaggedAsTarget);
		Assert.NotNull(near.GetComponentInChildren<CommandArrow>());

		// The second attack order targets the enemy behind the wall, which starts a hunt.
		f.Click(f.enemy.transform.position + Vector3.up);
		Assert.Equal(BaseChar.MAIN_WALKING, f.commando.mainState);
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		// Console output is captured while the hunted enemy is destroyed, so any logged exception
		// shows up in the assert. The original writer is put back right after.
		System.Console.SetOut(log);
		Object.Destroy(f.enemy.gameObject);
		Host.Run(0.5f);
		System.Console.SetOut(console);

		Assert.Equal(BaseChar.MAIN_IDDLE, f.commando.mainState);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void ClickOnAFallenMateSendsTheSelectedCommandoToReviveIt()
	{
		Fight f = new Fight(false);
		DutyCommando fallen = f.Soldier("Fallen", new Vector3(3, 0, 2), false);
		f.control.comandos[1] = fallen;
		Host.Frame();
		// 20 damage exceeds the 10 energy and takes the mate down.
		fallen.damageHardCoded(20);
		Fight.Press("SelectMember1");
		f.Click(fallen.transform.position + Vector3.up);

		Assert.Equal(BaseChar.MAIN_WALKING, f.commando.mainState);
		Host.Run(4);
		// The walk and the revive together take more than 4 s. The mate must still be down at 4 s
		// and up by 7 s.
		Assert.False(fallen.isAlive);
		Host.Run(3);

		Assert.True(fallen.isAlive);
		// The mate comes back with 5 of its 10 energy, and the commando stays within 2.8 m of it.
		Assert.Equal(5f, fallen.currentEnergy, 1);
		Assert.True(Vector3.Distance(f.commando.transform.position, fallen.transform.position) < 2.8f);
	}

	[Fact]
	public void RescueIsDroppedOnANewOrderAndTheFieldDoctorHealsOnlyANearMate()
	{
		Fight f = new Fight(false);
		DutyCommando mate = f.Soldier("Mate", new Vector3(-3, 0, -5), false);
		DutyCommando fallen = f.Soldier("Fallen", new Vector3(5, 0, 5), false);
		f.control.comandos[1] = mate;
		f.control.comandos[2] = fallen;
		Host.Frame();
		fallen.damageHardCoded(20);
		mate.currentEnergy = 2;

		f.commando.goToSkillFieldDoctor(mate);
		Host.Run(1);
		// One second of treatment lifts the mate from 2 to between 2.5 and 3.5.
		Assert.InRange(mate.currentEnergy, 2.5f, 3.5f);
		// The mate walks 8 m east, away from the doctor. After 3 s, one more second may add no
		// more than 0.1.
		mate.goToPath(TilemapUtilities.getPath(mate.gameObject, new Vector3(5, 0, -5)));
		Host.Run(3);
		float healed = mate.currentEnergy;
		Host.Run(1);
		Assert.InRange(mate.currentEnergy, healed, healed + 0.1f);

		f.commando.goToHelp(fallen);
		Host.Run(0.5f);
		// The commando is sent off to the far corner 0.5 s into the rescue. The fallen mate must
		// still be down 8 s later.
		f.commando.goToPath(TilemapUtilities.getPath(f.commando.gameObject, new Vector3(-6, 0, 6)));
		Host.Run(8);
		Assert.False(fallen.isAlive);
	}

	[Fact]
	public void ClickOnATurretMountsTheCommandoWhoFiresItAtTheEnemy()
	{
		Fight f = new Fight();
		// The turret at (-1, 0, -2) faces +x. Moving the enemy to (6, 0, -2) puts it on the same
		// row, 7 m ahead of the turret.
		BaseTurret turret = f.Turret(new Vector3(-1, 0, -2), false);
		f.enemy.transform.position = new Vector3(6, 0, -2);
		Fight.Press("SelectMember1");
		f.Click(turret.transform.position + Vector3.up * 0.5f);
		Host.Run(3);

		Assert.True(f.commando.isOnTurret());
		Assert.Same(f.commando, turret.mountedSoldier);
		Assert.True(f.enemy.currentEnergy < 10);
		// While mounted, the shooter's weapon is the turret's gun.
		Assert.Same(turret.weapon, f.commando.baseShooter.weapon);
	}

	[Fact]
	public void AGunnerInADischargeWhoLeavesATurretGoesOnWithHisRifle()
	{
		Fight f = new Fight(false);
		BaseTurret turret = f.Turret(new Vector3(-5, 0, -3), false);
		BaseWeapon rifle = f.commando.baseShooter.currentWeapon;
		f.commando.specialAttack = DutyCommando.SpecialAttack.gunnerCrazy;
		// A full edc meter lets the Special Skill press start the gunnerCrazy discharge that the
		// assert checks.
		f.commando.edc = f.commando.edcMax;
		Fight.Press("SelectMember1");
		Fight.Press("Special Skill");
		Host.Run(1.5f);
		Assert.True(f.commando.baseShooter.edcDischarge);
		f.commando.mountOnGivenTurret(turret);
		Host.Frame();

		// A move order given while mounted and still in the discharge must dismount the commando
		// and bring the rifle back active.
		f.Click(new Vector3(-5, 0, 2));

		Assert.False(f.commando.isOnTurret());
		Assert.Same(rifle, f.commando.baseShooter.currentWeapon);
		Assert.True(rifle.gameObject.activeSelf);
	}

	[Fact]
	public void AnOverheatedTurretThrowsItsGunnerWhoRemountsItOnceCooledAndADeadTurretGetsFixed()
	{
		Fight f = new Fight();
		// The hot turret heats by use. The enemy gets 1000 energy, so it outlives the whole firing
		// time and keeps the turret firing until it overheats.
		BaseTurret hot = f.Turret(new Vector3(-1, 0, -2), true);
		BaseTurret broken = f.Turret(new Vector3(-5, 0, 4), false);
		f.enemy.transform.position = new Vector3(6, 0, -2);
		f.enemy.maxEnergy = f.enemy.currentEnergy = 1000;
		Host.Frame();
		f.commando.goToMount(hot);
		Host.Run(4);

		// Overheating kills the turret and throws the gunner off. Within 5 more seconds it must be
		// alive again with the same gunner back on it.
		Assert.False(hot.isAlive);
		Assert.False(f.commando.isOnTurret());
		Assert.Null(hot.mountedSoldier);
		Host.Run(5);
		Assert.True(hot.isAlive);
		Assert.Same(f.commando, hot.mountedSoldier);

		// 99 damage takes the broken turret's 10 energy to zero. The click must then send the
		// commando to repair it, not mount it at once.
		broken.damageHardCoded(99);
		Fight.Press("SelectMember1");
		f.Click(broken.transform.position + Vector3.up * 0.5f);
		Assert.False(f.commando.isOnTurret());
		Host.Run(8);
		Assert.True(broken.isAlive);
		Assert.Same(f.commando, broken.mountedSoldier);
	}

	[Fact]
	public void WorkOnATreasureLockerOpensItPaysAndBlowsTheBarricadeOffTheGrid()
	{
		Fight f = new Fight(false, true);
		BarricadeToExplode barricade = new GameObject("Barricade").AddComponent<BarricadeToExplode>();
		// The barricade works on the Fight's wall, so blowing it off should open the grid where
		// the wall stood.
		barricade.hideToRetilemap = f.map.transform.Find("wall").gameObject;
		barricade.tilemap = f.map;
		GameObject go = Fight.Inactive("Locker");
		go.layer = LayerData.layerStageElement;
		go.transform.position = new Vector3(-5, 0, 1);
		go.AddComponent<BoxCollider>();
		go.AddComponent<ScreenOp>();
		TreasureLocker locker = go.AddComponent<TreasureLocker>();
		// A work time of 2 s means the locker is still shut at 1.5 s and open by 3.5 s.
		locker.maxTime = 2;
		locker.moneyReward = 100;
		locker.rewards = new GameObject[0];
		locker.meshAnimator = go.AddComponent<Animator>();
		locker.objectToShowOnDefusing = Fight.Child(go, "defusing");
		locker.objectToWarn = barricade.gameObject;
		go.SetActive(true);
		// Before the barricade goes, the path from the commando to (3, 0, -5) must swing north of
		// z 0 to get round the wall's end.
		Assert.Contains(f.map.getPathFromWorldPos(new Vector3(-5, 0, -5), new Vector3(3, 0, -5)), t => t.vector3.z > 0);

		Fight.Press("SelectMember1");
		f.Click(go.transform.position + Vector3.up * 0.5f);
		Host.Run(1.5f);
		Assert.False(locker.activated);
		Host.Run(2);

		Assert.True(locker.activated);
		Assert.Equal(100, GameData.instance.playerData.money);
		Assert.True(locker.meshAnimator.GetBool("setOpen"));
		Assert.True(barricade == null);
		// After the barricade is removed, the same path must keep south of z 0, straight through
		// where the wall stood.
		Assert.DoesNotContain(f.map.getPathFromWorldPos(new Vector3(-5, 0, -5), new Vector3(3, 0, -5)), t => t.vector3.z > 0);
	}

	[Fact]
	public void ACivilianTheCommandoWalksUpToTalksAndLetsHimGo()
	{
		Fight f = new Fight(false);
		new GameObject("GeneralHud").AddComponent<GeneralHud>();
		Fight.Prefab("HUD/chat/chat_balloon", g =>
		{
			g.AddComponent<RectTransform>();
			g.AddComponent<Image>();
			ChatBaloon c = g.AddComponent<ChatBaloon>();
			c.bg = c.faceSprite = Fight.Child(g, "bg").AddComponent<RectTransform>().gameObject.AddComponent<Image>();
			c.chatText = c.secondChatText = c.charName = Fight.Child(g, "text").AddComponent<RectTransform>().gameObject.AddComponent<Text>();
		});
		GameObject go = Fight.Inactive("Civilian");
		go.layer = LayerData.layerStageElement;
		go.transform.position = new Vector3(-5, 0, -1);
		go.AddComponent<BoxCollider>();
		go.AddComponent<ScreenOp>();
		go.AddComponent<TalkableCivilian>().textToSpeak = "Hi";
		go.SetActive(true);
		// The registered balloon template is the only ChatBaloon before the talk. The talk must
		// add exactly one more.
		Assert.Single(Object.FindObjectsOfType<ChatBaloon>());

		Fight.Press("SelectMember1");
		f.Click(go.transform.position + Vector3.up * 0.5f);
		Host.Run(0.3f);

		Assert.Equal(2, Object.FindObjectsOfType<ChatBaloon>().Length);
		Assert.Equal(BaseChar.MAIN_IDDLE, f.commando.mainState);
		// After the talk the commando is idle again and the civilian has no assigned worker.
		Assert.Null(go.GetComponent<TalkableCivilian>().assignedWorker);
	}

	[Fact]
	public void AnAbandonedLockPickStartsOverAndADefusedTimedBombNeverGoesOff()
	{
		Fight f = new Fight(false);
		GameObject go = Fight.Inactive("Door");
		go.layer = LayerData.layerStageElement;
		go.transform.position = new Vector3(-3, 0, -3);
		go.AddComponent<BoxCollider>();
		go.AddComponent<ScreenOp>();
		CommMissionTarget door = go.AddComponent<CommMissionTarget>();
		// The door needs 3 s of work. At 1.5 s under 2 s must be left, and switching to the bomb
		// must reset the timer to 3.
		door.maxTime = 3;
		go.SetActive(true);
		GameObject bombGo = Fight.Inactive("Bomb");
		bombGo.tag = "TimedBomb";
		bombGo.transform.position = new Vector3(-5, 0, 1);
		bombGo.AddComponent<BoxCollider>();
		bombGo.AddComponent<Rigidbody>();
		bombGo.AddComponent<ScreenOp>();
		PC_TimedBomb bomb = bombGo.AddComponent<PC_TimedBomb>();
		bomb.explosion = Host.Asset("blast");
		bomb.explosion.AddComponent<Explosion>();
		bomb.explosion.AddComponent<SphereCollider>();
		bomb.sonar = Fight.Child(bombGo, "sonar");
		bomb.timer = Fight.Child(bombGo, "timer");
		bomb.timerText = bomb.timer.AddComponent<TextMesh>();
		bomb.animator = bombGo.AddComponent<Animator>();
		// Defusing takes 2 s, shorter than the 4 s before the blast, so a commando who arrives in
		// time finishes first and no Explosion ever appears.
		bomb.defuseTimeLeft = 2;
		bomb.timeLeftToBlow = 4;
		bomb.arcSeconds = 0.1f;
		bombGo.SetActive(true);
		// The bomb arc is started at the bomb's own position, so it lands where it already is
		// after 0.1 s.
		bomb.initArcBullet(bombGo.transform.position);
		Fight.Press("SelectMember1");

		f.Click(go.transform.position + Vector3.up * 0.5f);
		Host.Run(1.5f);
		Assert.True(door.timeLeft < 2);
		f.Click(bombGo.transform.position + Vector3.up * 0.5f);
		Assert.Equal(3, door.timeLeft);
		Host.Run(3.5f);

		Assert.False(door.activated);
		Assert.True(bomb == null);
		Assert.Null(Object.FindObjectOfType<Explosion>());
	}

	[Fact]
	public void SpecialSkillKeyLetsTheCommandoThrowAGrenadeOnTheClickedGround()
	{
		Fight f = new Fight();
		f.commando.specialAttack = DutyCommando.SpecialAttack.grenadeThrow;
		f.commando.specialItem = Host.Asset("grenades");
		f.commando.specialItem.AddComponent<SpecialWeapon>();
		f.commando.specialItem.AddComponent<SpecialSpawner>().spawnObj = Fight.Grenade<ExplosiveGrenade>(4);
		f.enemy.transform.position = new Vector3(5, 0, 5);
		Fight.Press("SelectMember1");
		Fight.Press("Special Skill");

		// Aiming mode and the grenade instructions must show on the press itself. Time is then
		// slowed below half speed within a second.
		Assert.True(CommandoControl.isOnSpecial());
		Assert.True(GameHud.instance.grenadeInstructions.activeSelf);
		Host.Run(1);
		Assert.True(Time.timeScale < 0.5f);
		f.Click(f.enemy.transform.position);
		Assert.False(CommandoControl.isOnSpecial());
		// The throw must spend the edc meter down to nearly zero.
		Assert.True(f.commando.edc < 0.1f);
		Host.Run(1);

		// The enemy stands 0 m from the landing point and loses the blast's 4 energy, going from
		// 10 to 6.
		Assert.Equal(6f, f.enemy.currentEnergy, 1);
		Assert.Null(Object.FindObjectOfType<ExplosiveGrenade>());
	}

	[Fact]
	public void SpecialSkillNeedsAFullMeterHealsMatesNearbyAndCanBeCancelled()
	{
		Fight f = new Fight(false);
		DutyCommando mate = f.Soldier("Mate", new Vector3(-3, 0, -5), false);
		DutyCommando far = f.Soldier("Far", new Vector3(6, 0, 6), false);
		f.control.comandos[1] = mate;
		f.control.comandos[2] = far;
		Host.Frame();
		mate.currentEnergy = far.currentEnergy = 2;
		f.commando.specialAttack = DutyCommando.SpecialAttack.healAll;
		Fight.Press("SelectMember1");

		// With edc at 5 the press must not enter the special. The healAll skill only starts once
		// the meter is full.
		f.commando.edc = 5;
		Fight.Press("Special Skill");
		Assert.False(CommandoControl.isOnSpecial());
		f.commando.edc = f.commando.edcMax;
		Fight.Press("Special Skill");
		Host.Run(0.5f);
		Assert.True(Time.timeScale < 0.5f);
		// During the slowed windup the heal has not been applied yet. After it, normal speed is
		// back and the mate 2 m away goes from 2 to 6.
		Assert.Equal(2f, mate.currentEnergy, 1);
		Host.Run(1);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(6f, mate.currentEnergy, 1);
		// The mate at (6, 0, 6) is out of reach and stays at 2.
		Assert.Equal(2f, far.currentEnergy, 1);
		Assert.True(f.commando.edc < 1);

		f.commando.specialAttack = DutyCommando.SpecialAttack.grenadeThrow;
		f.commando.specialItem = Host.Asset("grenades");
		f.commando.specialItem.AddComponent<SpecialWeapon>();
		f.commando.edc = f.commando.edcMax;
		// Cancel must leave grenade aiming and hide the instructions before anything is thrown.
		Fight.Press("Special Skill");
		Fight.Press("Cancel");
		Assert.False(CommandoControl.isOnSpecial());
		Assert.False(GameHud.instance.grenadeInstructions.activeSelf);
	}

	[Fact]
	public void ConsumableFromTheHudSlotIsAppliedToTheCommandoClickedNext()
	{
		Fight f = new Fight(false);
		Fight.Consumable<EquipmentBodyArmor>(1).armorPoints = 30;
		Fight.Press("Use Item 1");
		Assert.True(CommandoControl.isOnSpecial());

		f.Click(f.commando.transform.position + Vector3.up);

		// Clicking a commando applies the 30 armour to it, leaves special mode and empties pickup
		// slot 0, which turns off the slot's icon.
		Assert.Equal(30, f.commando.currentArmor);
		Assert.False(CommandoControl.isOnSpecial());
		Assert.Null(GameData.getPickups()[0]);
		Assert.False(CombatHud.instance.itemSlots[0].icon.enabled);
	}

	[Fact]
	public void MinePlacedFromTheHudBlowsUpOnAnEnemyThatStaysNear()
	{
		Fight f = new Fight();
		Time.fixedDeltaTime = 0.05f; // frames come faster than physics steps
		f.enemy.transform.position = new Vector3(5, 0, 5);
		ProximityMineScript mine = Fight.Consumable<ProximityMineScript>(2);
		mine.explosion = Fight.Blast(4);
		// The enemy at (5, 0, 5) is 2 m from the mine at (5, 0, 3), inside the 3 m sonar. With
		// timeLimit 1 the mine is still there at 0.5 s and gone by 2 s.
		mine.timeLimit = 1;
		mine.sonar = Fight.Child(mine.gameObject, "sonar");
		mine.animator = mine.gameObject.AddComponent<Animator>();
		SphereCollider sonar = mine.gameObject.AddComponent<SphereCollider>();
		sonar.isTrigger = true;
		sonar.radius = 3;
		Fight.Press("Use Item 1");
		f.Click(new Vector3(5, 0, 3));

		ProximityMineScript placed = Object.FindObjectOfType<ProximityMineScript>();
		Assert.True(placed.ready);
		Assert.Equal(0, Vector3.Distance(placed.transform.position, new Vector3(5, 0, 3)), 1);
		// Placing one of the two mines leaves "x1" in the hud slot.
		Assert.Equal("x1", CombatHud.instance.itemSlots[0].quantityText.text);
		Host.Run(0.5f);
		Assert.True(placed != null);
		Host.Run(1.5f);

		Assert.True(placed == null);
		// The blast takes 4 off the enemy's 10.
		Assert.Equal(6f, f.enemy.currentEnergy, 1);
	}

	[Fact]
	public void DroneTurretShootsNearEnemiesForItsWholeTimeLimitBeforeItBlows()
	{
		Fight f = new Fight();
		f.enemy.transform.position = new Vector3(5, 0, 5);
		// 100 energy keeps the enemy alive for the drone's whole run, so the drone can only vanish
		// when its time is up.
		f.enemy.maxEnergy = f.enemy.currentEnergy = 100;
		TurretDrone drone = Fight.Consumable<TurretDrone>(1);
		drone.explosion = Fight.Blast(4);
		SphereCollider sonar = drone.gameObject.AddComponent<SphereCollider>();
		sonar.isTrigger = true;
		sonar.radius = 3;
		Fight.Gun(drone.gameObject, "gun", false);
		drone.gameObject.AddComponent<BaseShooter>();
		// The combat part is off on the item and must be switched on in the placed drone.
		drone.gameObject.AddComponent<TurretDroneCombat>().enabled = false;
		Fight.Press("Use Item 1");
		f.Click(new Vector3(5, 0, 3));
		Host.Run(1);

		TurretDrone placed = Object.FindObjectOfType<TurretDrone>();
		Assert.True(placed != null);
		Assert.True(placed.GetComponent<TurretDroneCombat>().enabled);
		Assert.True(f.enemy.currentEnergy < 100);
		// The drone must blow and be gone within 5 s of being placed.
		Host.Run(4);
		Assert.True(placed == null);
	}

	[Fact]
	public void ThrownFreezeGrenadeSlowsTheEnemyItLandsOnWithoutHurtingIt()
	{
		Fight f = new Fight();
		f.enemy.transform.position = new Vector3(5, 0, 5);
		GameObject item = Fight.Grenade<FreezeGrenade>(4);
		item.AddComponent<ItemID>().quantity = 2;
		item.GetComponent<FreezeGrenade>().grenadeEffect = Host.Asset("frost");
		item.GetComponent<FreezeGrenade>().grenadeEffect.AddComponent<FreezeEffect>();
		f.commando.equipItem(item);

		// The freeze grenade is armed through astToReleaseExtraItem. The click then throws one of
		// the two, leaving numSpecialExtras at 1.
		f.commando.astToReleaseExtraItem();
		Host.Run(1);
		f.Click(new Vector3(5, 0, 4));
		Assert.Equal(1, f.commando.numSpecialExtras);
		Assert.False(CommandoControl.isOnSpecial());
		Host.Run(1);

		// The enemy 1 m from the landing keeps all 10 energy but is frozen. Its speed drops to 4 ×
		// 0.7 = 2.8 and is back at 4 four seconds later.
		Assert.Equal(10f, f.enemy.currentEnergy, 1);
		Assert.True(f.enemy.spriteGameObject.GetComponent<Animator>().GetBool("isFrozen"));
		Assert.Equal(4 * 0.7f, f.enemy.boid.speed, 2);
		Host.Run(4);
		Assert.Equal(4, f.enemy.boid.speed, 2);
	}

	[Fact]
	public void FreezeAndExplosiveGrenadesSentOnTheirOwnArcLandAndHitTheEnemy()
	{
		Fight f = new Fight();
		f.enemy.transform.position = new Vector3(5, 0, 5);
		GameObject prefab = Fight.Grenade<FreezeGrenade>(4);
		prefab.GetComponent<FreezeGrenade>().grenadeEffect = Host.Asset("frost");
		prefab.GetComponent<FreezeGrenade>().grenadeEffect.AddComponent<FreezeEffect>();
		// These grenades are spawned and aimed directly, not through the commando's special mode.
		FreezeGrenade grenade = Object.Instantiate(prefab, f.commando.transform.position, Quaternion.identity).GetComponent<FreezeGrenade>();
		grenade.initBullet(LayerData.layerBulletsPlayer, null, f.commando, null);

		grenade.initArcBullet(new Vector3(5, 0, 4));
		Host.Run(2.5f);

		// Both grenades must have landed and been destroyed within 2.5 s of launch. The freeze
		// must have reached the enemy 1 m from the landing point.
		Assert.True(grenade == null);
		Assert.True(f.enemy.spriteGameObject.GetComponent<Animator>().GetBool("isFrozen"));

		ExplosiveGrenade blast = Object.Instantiate(Fight.Grenade<ExplosiveGrenade>(4), f.commando.transform.position, Quaternion.identity).GetComponent<ExplosiveGrenade>();
		blast.initBullet(LayerData.layerBulletsPlayer, null, f.commando, null);
		float energy = f.enemy.currentEnergy;
		blast.initArcBullet(new Vector3(5, 0, 4));
		Host.Run(2.5f);
		Assert.True(blast == null);
		Assert.True(f.enemy.currentEnergy < energy);
	}

	[Fact]
	public void BulletsWearArmourFirstThenHealthACriticalMultipliesAndTheBodyGoes()
	{
		Fight f = new Fight();
		f.enemy.transform.position = new Vector3(5, 0, 5);
		Host.Frame();
		// With 2 armour, each of the first two bullets wears off one point. The third takes its
		// full 3 off the 10, leaving 7.
		f.enemy.getArmor(2);

		Shoot(f, f.enemy, 0);
		Assert.Equal(1, f.enemy.currentArmor);
		Shoot(f, f.enemy, 0);
		Shoot(f, f.enemy, 0);
		Assert.Equal(0, f.enemy.currentArmor);
		Assert.Equal(7f, f.enemy.currentEnergy, 1);
		// The critical shot has to take the remaining 7 for the enemy to fall.
		Shoot(f, f.enemy, 1);

		Assert.False(f.enemy.isAlive);
		Assert.True(f.enemy.spriteGameObject.GetComponent<Animator>().GetBool("setToDie"));
		Host.Run(5);
		Assert.True(f.enemy == null);
	}

	[Fact]
	public void AnExplodingBulletAlsoHurtsWhoeverStandsNearItsImpact()
	{
		Fight f = new Fight();
		f.enemy.transform.position = new Vector3(5, 0, 5);
		DutyCommando bystander = f.Soldier("Bystander", new Vector3(5, 0, 7), true);
		Host.Frame();

		// The blast is set on the bullet before time runs, so it explodes on impact.
		Shoot(f, f.enemy, 0, 2, false).explosion = Fight.Blast(4);
		Host.Run(0.2f);

		// The hit enemy loses 6 of its 10. The bystander 2 m from the impact loses 3.
		Assert.Equal(4f, f.enemy.currentEnergy, 1);
		Assert.Equal(7f, bystander.currentEnergy, 1);
	}

	[Fact]
	public void SomeBulletsClearTheCoverAndBloodSplashesEitherWay()
	{
		Fight f = new Fight();
		f.enemy.transform.position = new Vector3(5, 0, 5);
		Host.Frame();
		f.enemy.maxEnergy = f.enemy.currentEnergy = 1000;
		GameObject cover = new GameObject("Sandbags");
		cover.layer = LayerData.layerTerrainCover;
		// The 0.2 m sandbag wall stands 1 m in front of the enemy, between it and bullets fired
		// from 6 m west.
		cover.transform.position = new Vector3(4, 1, 5);
		cover.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 1);
		cover.AddComponent<Sandbags>().energy = 1000;
		Fight.Prefab("_effects/Effect_Blood", g => { });

		for (int i = 0; i < 40; i++)
			Shoot(f, f.enemy, 0, 6, false);
		Host.Run(0.5f);

		// Each hit costs 3, so dividing the lost energy by 3 counts hits. Between 4 and 18 of the
		// 40 bullets must get past the cover.
		Assert.InRange((1000 - f.enemy.currentEnergy) / 3, 4, 18);
		Transform[] blood = System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("_effects/Effect_Blood"));
		// Blood effects must face both ways, some with a negative x scale and some with a positive
		// one.
		Assert.Contains(blood, t => t.localScale.x < 0);
		Assert.Contains(blood, t => t.localScale.x > 0);
	}

	[Fact]
	public void AShockHitHurtsAnySoldierAndFreezesOnlyThoseThatTakePerks()
	{
		Fight f = new Fight();
		GameObject dummy = Fight.Inactive("Dummy");
		dummy.AddComponent<BoxCollider>();
		BaseSoldier plain = dummy.AddComponent<BaseSoldier>();
		dummy.SetActive(true);
		Host.Frame();
		ShockMeleeWeapon claw = new GameObject("Claw").AddComponent<ShockMeleeWeapon>();
		claw.bullet = Host.Asset("slash");
		claw.bullet.AddComponent<Damageable>();
		claw.damage = 2;
		claw.freezeEffect = Host.Asset("frost").AddComponent<FreezeEffect>();

		// Each soldier is hit once directly, with no bullet or shooter. The enemy loses 2 of 10
		// and is frozen.
		claw.hits(f.enemy, null);
		claw.hits(plain, null);

		Assert.Equal(8f, f.enemy.currentEnergy, 1);
		Assert.True(f.enemy.spriteGameObject.GetComponent<Animator>().GetBool("isFrozen"));
		// The plain soldier must take the hit and end at 3 energy, with no freeze required of it.
		Assert.Equal(3f, plain.currentEnergy, 1);
	}

	[Fact]
	public void RecruitsFillTheSquadSlotLeftEmptyThenTheFourth()
	{
		Fight f = new Fight(false);
		GameData.instance.currentWeapons = new GameObject[4];
		// The squad list holds an empty slot at index 1 between two members.
		GameData.getCurrentSquad().AddRange(new[] { Host.Asset("member0"), null, Host.Asset("member2") });
		DutyCommando recruit = f.Soldier("Recruit", Vector3.zero, false, true);
		recruit.cameo = new Sprite[1];
		recruit.specialItem = Host.Asset("special");
		recruit.specialItem.AddComponent<SpecialWeapon>();

		// The first recruit fills the empty index 1, so the squad count stays 3 and the recruit
		// lands in comandos[1].
		GameObject added = f.control.addCommandoToGame(recruit.gameObject, f.commando.baseShooter.currentWeapon.gameObject, new Vector3(2, 0, 2));
		Assert.Same(added.GetComponent<DutyCommando>(), f.control.comandos[1]);
		Assert.Equal(3, GameData.getCurrentSquad().Count);
		Assert.Same(recruit.gameObject, GameData.getCurrentSquad()[1]);

		added = f.control.addCommandoToGame(recruit.gameObject, f.commando.baseShooter.currentWeapon.gameObject, new Vector3(2, 0, 2));
		// With no gap left, the second recruit goes in as the fourth member, in comandos[3], and
		// the count becomes 4.
		Assert.Same(added.GetComponent<DutyCommando>(), f.control.comandos[3]);
		Assert.Equal(4, GameData.getCurrentSquad().Count);
		Assert.Empty(GameData.getCharacterList());
		// The added soldier must be attached to the stage's grid.
		Assert.Same(f.map, added.GetComponent<DutyCommando>().tilemapData);
	}

	[Fact]
	public void CooldownSpecialRefillsMatesAndTurretsAndOverdriveHealsUntilTheMeterRunsOut()
	{
		Fight f = new Fight(false);
		DutyCommando mate = f.Soldier("Mate", new Vector3(5, 0, 5), false);
		f.control.comandos[1] = mate;
		BaseTurret turret = f.Turret(new Vector3(0, 0, 5), true);
		Host.Frame();
		mate.clearEdc();
		// 99 damage kills the turret, and the cooldown skill must bring it back at full energy
		// while refilling the mate's cleared meter.
		turret.damageHardCoded(99);
		f.commando.specialAttack = DutyCommando.SpecialAttack.cooldown;
		Fight.Press("SelectMember1");
		Fight.Press("Special Skill");
		Host.Run(1.5f);

		Assert.Equal(mate.edcMax, mate.edc, 1);
		Assert.True(turret.isAlive);
		Assert.Equal(turret.maxEnergy, turret.currentEnergy, 1);

		f.commando.specialAttack = DutyCommando.SpecialAttack.gunnerCrazy;
		f.commando.edc = f.commando.edcMax;
		// Starting at 2 energy shows whether the gunnerCrazy discharge heals, since energy must
		// climb above 2.5.
		f.commando.currentEnergy = 2;
		Fight.Press("Special Skill");
		Host.Run(2);
		Assert.True(f.commando.baseShooter.edcDischarge);
		Assert.True(f.commando.currentEnergy > 2.5f);
		// Emptying the meter must end the discharge within one frame.
		f.commando.edc = 0;
		Host.Frame();
		Assert.False(f.commando.baseShooter.edcDischarge);
	}
}
