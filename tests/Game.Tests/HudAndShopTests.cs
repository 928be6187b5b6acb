/*
 * Exercises squad setup, shops, the in-stage hud, chat balloons, rewards, perks, input and several
 * small screen scripts. Each test builds only the objects it needs from assets and Resources
 * entries. The constructor resets the statics, gives each test a fresh save folder and adds
 * LayerData. It also places a main camera above the origin, looking down at it. Helpers wire a
 * part while it is inactive when a component needs its fields before it wakes. Squad sets up
 * GameData, CommandoControl and CombatHud together, and most tests start from it; time passes
 * through Host.Frame and Host.Run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ItemID.ItemType;
using static MissionObjective.ObjectiveType;

public class HudAndShopTests
{
	GameData data;
	CommandoControl control;
	CombatHud hud;

	public HudAndShopTests()
	{
		Host.Reset();
		// Every singleton, flag and static list that one test could leave set is cleared here,
		// including the ScreenOp clickables and the body count.
		GameData.instance = null; CommandoControl.instance = null; CombatHud.instance = null; GameHud.instance = null;
		SquadSetupWindow.instance = null; SS_SquadSetup.instance = null; MainCanvas.instance = null; IconMap.instance = null;
		GeneralHud.instance = null; StageManag.instance = null; StringMap.instance = null; Tooltip.instance = null;
		RiverStageManager.instance = null; MapPlayerVehicle.currentVehicle = null; Location.currentLocation = null;
		MapPlayerVehicle.worldMode = GeneralValues.animationSkipFrames = false;
		ScreenOp.clickables.Clear();
		BodyCounter.reset();
		// Saves a test writes, such as the autosave the mission test looks for, land in this fresh
		// folder.
		Application.persistentDataPath = System.IO.Directory.CreateTempSubdirectory().FullName;
		// A test that pauses or slows the game would otherwise leave timeScale changed for the
		// next one.
		Time.timeScale = 1;
		// LayerData is created before anything reads layerTerrain, layerHud or layerUI.
		new GameObject().AddComponent<LayerData>();
		Camera cam = Make<Camera>();
		cam.tag = "MainCamera";
		// The main camera sits at (0,20,-20) looking at the origin. The hud, balloon and icon
		// positions checked below are computed through this camera's viewport.
		cam.transform.position = new Vector3(0, 20, -20);
		cam.transform.LookAt(Vector3.zero);
	}

	static T Make<T>(string name = "", Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// With no parent the object stays at the scene root.
		if (parent != null) go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	static GameObject Off(string name = "")
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static T Ui<T>(Transform parent) where T : Component
	{
		return Make<RectTransform>("", parent).gameObject.AddComponent<T>();
	}

	static GameObject Item(string name, ItemID.ItemType type = weapon, float price = 100)
	{
		GameObject go = Host.Asset(name);
		ItemID id = go.AddComponent<ItemID>();
		id.itemType = type;
		id.price = price;
		id.icon = new Sprite { name = name };
		// Only weapons get a BaseWeapon; the other item types carry just the ItemID.
		if (type == weapon) go.AddComponent<BaseWeapon>();
		return go;
	}

	static GameObject Commando(string name, System.Type type = null)
	{
		GameObject go = Host.Asset(name);
		go.AddComponent<TilemapBoid>();
		go.AddComponent<BaseShooter>();
		// type lets the same builder make enemy soldiers such as Enemy_BasePatrol; the cast
		// requires that type to be a DutyCommando.
		DutyCommando dc = (DutyCommando)go.AddComponent(type ?? typeof(DutyCommando));
		// Three cameo sprites: the char panel test expects index 2 while the commando is alive and
		// selected, and index 0 once he is dead.
		dc.cameo = new[] { new Sprite(), new Sprite(), new Sprite() };
		dc.spriteType = BaseSoldier.SpriteType.Mesh;
		dc.mainMesh = Make<Animator>().gameObject;
		dc.mainMesh.transform.SetParent(go.transform, false);
		dc.specialItem = Host.Asset("special");
		dc.specialItem.AddComponent<SpecialWeapon>();
		new GameObject().AddComponent<BaseWeapon>().transform.SetParent(go.transform, false);
		return go;
	}

	static ItemSlot Thumb(Transform parent)
	{
		ItemSlot slot = Ui<ItemSlot>(parent);
		slot.nameText = Make<Text>("", slot.transform);
		slot.descriptionText = Make<Text>("", slot.transform);
		slot.extraText = Make<Text>("", slot.transform);
		slot.icon = Make<Image>("", slot.transform);
		return slot;
	}

	static CharPanelScript Panel()
	{
		GameObject go = Off();
		var p = go.AddComponent<CharPanelScript>();
		Image I() => Make<Image>("", go.transform);
		p.charPanel = I();
		p.healthBar = I();
		p.armorBar = I();
		p.edcBarFill = I();
		p.specialIcon = I();
		p.bgUI = I();
		p.bgUI.gameObject.AddComponent<SoldierRef>();
		p.numExtras2 = Make<Text>("", go.transform);
		p.whiteBg = new GameObject();
		go.SetActive(true);
		return p;
	}

	// the squad's prefabs, GameData holding them, the soldiers on the field and the combat hud
	void Squad(params GameObject[] squad)
	{
		// Resources entries the soldiers and hud load by path: the help warning, heal effect,
		// health bar and watch area.
		foreach (string path in new[] { "interface/warningHelpNeeded", "_effects/Effect_HealUp" })
			Resources.Add(path, Host.Asset(path));
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<Image>();
		Resources.Add("HUD/player signs/NwHealthBar", bar);
		Resources.Add("_misc/WatchArea", Host.Asset("WatchArea").AddComponent<SphereWatch>().gameObject);

		data = Make<GameData>("GameData");
		data.playerData = new PlayerData();
		// Four hand slots indexed like the soldiers; slots not filled by a test stay null.
		data.currentWeapons = new GameObject[4];
		data.weaponsOnSale = new List<GameObject>();
		data.consumablesOnSale = new List<GameObject>();
		data.turretsOnSale = new List<GameObject>();
		data.playerTurrets = new List<GameObject>();
		// currentSquad and totalRooster already exist as lists on a new GameData; only their
		// contents are added here.
		data.currentSquad.AddRange(squad);
		data.totalRooster.AddRange(squad);

		GameObject cursor = new GameObject("MouseCursor");
		cursor.AddComponent<RectTransform>();
		cursor.AddComponent<MouseCursorSprite>();
		control = Make<CommandoControl>();
		hud = Make<CombatHud>();
		// Four character panels and two quick item slots, each slot with its icon and quantity
		// text.
		for (int i = 0; i < 4; i++) hud.charPanels[i] = Panel();
		for (int i = 0; i < 2; i++)
		{
			hud.itemSlots[i] = Make<HudItemSlot>();
			hud.itemSlots[i].icon = Make<Image>("", hud.itemSlots[i].transform);
			hud.itemSlots[i].quantityText = Make<Text>("", hud.itemSlots[i].transform);
		}
		for (int i = 0; i < squad.Length; i++)
			control.comandos[i] = Object.Instantiate(squad[i], new Vector3(i * 2, 0, 0), Quaternion.identity).GetComponent<DutyCommando>();
	}

	SquadSetupWindow Setup()
	{
		GameObject root = Off();
		var w = root.AddComponent<SquadSetupWindow>();
		w.highlight = new GameObject();
		w.hudCamera = Make<Camera>();
		w.hudCamera.transform.position = new Vector3(100, 0, -10);
		w.turretThumbRef = Thumb(root.transform).gameObject;
		ItemSlotSigns signs = w.turretThumbRef.AddComponent<ItemSlotSigns>();
		signs.sign1 = new GameObject();
		signs.sign2 = new GameObject();
		w.turretsScreen = Make<TurretSetup>().gameObject;
		// showTile is the marker cloned during turret placement; the placement test counts 16 of
		// them on the 4x4 deck.
		w.showTile = Host.Asset("showTile");

		var c = Make<SquadSetup_Consumables>();
		c.thumbRef = Thumb(c.transform).gameObject;
		// The consumable template is switched off, so Thumbs skips it and counts only the listed
		// items.
		c.thumbRef.SetActive(false);
		c.descriptionTab = new GameObject();
		c.titleText = Make<Text>();
		c.descriptionText = Make<Text>();
		c.descriptionIcon = Make<Image>();
		w.consumableScreen = c.gameObject;
		w.consumableButtons = new[] { new GameObject(), new GameObject() };

		GameObject s = Off();
		var screen = s.AddComponent<SquadSetup_SquadScreen>();
		screen.charPanels = new[] { Panel() };
		screen.charPreviewCamera = Make<Camera>();
		screen.weaponSlot = Thumb(s.transform);
		screen.equipmentSlot = Thumb(s.transform);
		// Three inventory tabs whose categories come from the loop index 0..2 cast to TabCategory;
		// tab 1 is the weapon tab the tests open.
		screen.tabs = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			SquadSetupInvTab tab = Make<SquadSetupInvTab>("", s.transform);
			tab.tabCategory = (SquadSetupInvTab.TabCategory)i;
			tab.thumbRef = Thumb(tab.transform).gameObject;
			screen.tabs[i] = tab.gameObject;
		}
		s.SetActive(true);
		w.squadScreen = s;
		root.SetActive(true);
		// SS_SquadSetup.instance is this stage component, linked to the window built above.
		Make<SS_SquadSetup>().squadSetupWindow = w;
		return w;
	}

	// the player's vehicle with its deck: a 4x4 tile map on the terrain layer
	static PlayerBase Vehicle(int w = 4, int h = 4)
	{
		// The deck is wired inactive so its TilemapData has a width and height before it wakes.
		GameObject deck = Off();
		TilemapData tilemap = deck.AddComponent<TilemapData>();
		tilemap.mapWidth = w;
		tilemap.mapHeight = h;
		BoxCollider floor = Make<BoxCollider>("", deck.transform);
		// The floor box spans w by h on the terrain layer, which the placement click through the
		// main camera lands on.
		floor.size = new Vector3(w, 1, h);
		floor.gameObject.layer = LayerData.layerTerrain;
		deck.SetActive(true);
		var vehicle = Make<MapPlayerVehicle>();
		vehicle.playerBase = Make<PlayerBase>("", vehicle.transform);
		vehicle.playerBase.tilemap = tilemap;
		deck.transform.SetParent(vehicle.transform, false);
		MapPlayerVehicle.initializeMainVehicle(vehicle);
		return vehicle.playerBase;
	}

	// a turret prefab: a mount with a weapon, its gun places and a health bar
	static GameObject Turret(string name)
	{
		GameObject go = Host.Asset(name);
		BaseTurret turret = go.AddComponent<BaseTurret>();
		turret.weapon = new GameObject();
		turret.weapon.AddComponent<BaseWeapon>();
		turret.weapon.transform.SetParent(go.transform, false);
		turret.guns1 = new[] { new GameObject() };
		turret.guns1[0].transform.SetParent(go.transform, false);
		// The single gun object doubles as the mount point.
		turret.mountPoint = turret.guns1[0];
		turret.GoWeapons = new List<GameObject>();
		turret.smokeObj = Host.Asset("smoke");
		// The health bar needs its own Image before the turret is used.
		turret.healthBar = Make<HealthBarSprite>("", go.transform);
		((HealthBarSprite)turret.healthBar).healthBar = turret.healthBar.gameObject.AddComponent<Image>();
		return go;
	}

	static GameObject Module(string name)
	{
		// A turret module is a turretUnlock item that also carries a BaseWeapon with a bullet.
		GameObject go = Item(name, turretUnlock);
		go.AddComponent<BaseWeapon>().bullet = Host.Asset("bullet");
		go.GetComponent<BaseWeapon>().bullet.AddComponent<BaseBullet>();
		return go;
	}

	// the stage's shop window: a weapon tab and the player's inventory beside it
	static DDMainShop Shop()
	{
		GameObject go = Off();
		DDMainShop shop = go.AddComponent<DDMainShop>();
		shop.areYouSureToBuyScreen = new GameObject();
		shop.notEnoughMoneyScreen = new GameObject();
		ShopTabWindow tab = Make<ShopTabWindow>("", go.transform);
		tab.thumbRef = Thumb(tab.transform).gameObject;
		tab.thumbRef.AddComponent<ShopItemSlot>();
		tab.playerInv = Make<ShopTabWindow>("", go.transform);
		tab.playerInv.tabCategory = ShopTabWindow.TabCategory.none;
		tab.playerInv.thumbRef = Thumb(tab.playerInv.transform).gameObject;
		tab.playerInv.thumbRef.AddComponent<ShopItemSlot>();
		shop.tabs = new[] { tab.gameObject };
		go.SetActive(true);
		return shop;
	}

	// the armory: the shop window and its buy/sell quantity popup
	static MainShopSystem Armory()
	{
		Make<GeneralValues>();
		Make<StringMap>();
		var armory = Make<MainShopSystem>();
		armory.activated = true;
		var w = Make<WindowConfirmPurchase>();
		w.quantityText = Make<Text>();
		w.nameText = Make<Text>();
		w.finalPrice = Make<Text>();
		w.thumb = Thumb(w.transform);
		w.sellWindow = new GameObject();
		// The quantity popup starts hidden and opens on buyItem or sellItem.
		w.gameObject.SetActive(false);
		armory.confirmPurchaseWindow = w;
		return armory;
	}

	static GameObject SlotOf(GameObject item)
	{
		ItemSlot slot = Thumb(null);
		// The armory is handed a slot filled from the item, as a thumb the player clicked would
		// be.
		slot.updateValues(item, item.name, null);
		return slot.gameObject;
	}

	// the canvas with the in-stage hud's layers
	static GameHud Layers()
	{
		// MainCanvas is 1280x720, so a viewport point (x,y) maps to anchored (x*1280-640,
		// y*720-360) on the hud layers, as the position tests compute.
		Make<RectTransform>().gameObject.AddComponent<MainCanvas>().GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
		// Mission icons for ScreenOp are cloned from this Resources entry onto the health bar
		// layer.
		Resources.Add("HUD/mission/ScreenOpIcon", Host.Asset("ScreenOpIcon").AddComponent<RectTransform>().gameObject);
		GameObject go = Off();
		GameHud h = go.AddComponent<GameHud>();
		h.healthBarLayer = Make<RectTransform>("", go.transform);
		h.healthBarLayer.sizeDelta = new Vector2(1280, 720);
		h.chatLayer = Make<RectTransform>("", go.transform);
		h.charHud = Make<RectTransform>("", go.transform);
		h.objectivesTab = new GameObject();
		h.objectivesText = Make<Text>("", h.objectivesTab.transform);
		h.objectiveRef = Make<RectTransform>("", h.objectivesTab.transform).gameObject;
		MapSmallIcon icon = h.objectiveRef.AddComponent<MapSmallIcon>();
		icon.icon = Make<Image>("", icon.transform);
		icon.text = Make<Text>("", icon.transform);
		h.itemFoundPopupRef = new GameObject();
		h.wantedLevel = new GameObject();
		h.wantedLevelBar = Make<Image>("", h.wantedLevel.transform);
		h.realityCheckSign = new GameObject();
		h.saveWarning = new GameObject();
		go.SetActive(true);
		return h;
	}

	static List<ItemSlot> Thumbs(GameObject list)
	{
		// Only active thumbs count, so a template that is switched off is left out.
		return list.GetComponentsInChildren<ItemSlot>().Where(t => t.gameObject.activeSelf).ToList();
	}

	static GameObject Box(string name, int layer, Vector3 position)
	{
		GameObject go = Make<BoxCollider>(name).gameObject;
		go.layer = layer;
		go.transform.position = position;
		return go;
	}

	static void ClickSoldier(SquadSetupWindow window, int index)
	{
		// A hud-layer box at (100,0,0) carries a SoldierRef with the soldier's index. The window's
		// hud camera at (100,0,-10) looks straight at it, so the click hits that box.
		Box("Bg", LayerData.layerHud, new Vector3(100, 0, 0)).AddComponent<SoldierRef>().index = index;
		ClickHud(window.hudCamera, new Vector3(100, 0, 0));
	}

	// a left click released over a point, seen through a camera
	static void ClickHud(Camera hudCamera, Vector3 target)
	{
		// Two frames: one with the button down, one after it is released.
		Input.mousePosition = hudCamera.WorldToScreenPoint(target);
		Input.SetMouseButton(0, true);
		Host.Frame();
		Input.SetMouseButton(0, false);
		Host.Frame();
	}

	[Fact]
	public void SquadSetupGivesTheClickedSoldierAWeaponFromTheInventory()
	{
		GameObject rambo = Commando("Rambo"), duke = Commando("Duke");
		Squad(rambo, duke);
		GameObject m16 = Item("M16"), shotgun = Item("Shotgun"), laser = Item("Laser");
		// Soldier 1 holds the Shotgun, so clicking him shows it in the weapon slot.
		data.currentWeapons[0] = m16;
		data.currentWeapons[1] = shotgun;
		data.playerWeapons.Add(laser);
		var window = Setup();
		SS_SquadSetup stage = SS_SquadSetup.instance;
		stage.usesTurret = false;
		stage.init();
		ClickSoldier(window, 1);
		var screen = SquadSetup_SquadScreen.instance;
		Assert.Equal("Shotgun", screen.weaponSlot.nameText.text);
		screen.openSelect(1);
		Host.Frame();
		var weapons = Thumbs(screen.tabs[1]);
		// The weapon tab lists the reserve Laser and the M16 held by the other soldier, not the
		// clicked soldier's own Shotgun.
		Assert.Equal(new[] { "Laser", "M16" }, weapons.Select(t => t.objRef.name));
		screen.selectWeapon(weapons[0]);
		window.endSetup();

		// Choosing the Laser puts it in soldier 1's slot and sends the Shotgun to the reserve;
		// endSetup then arms the spawned soldier with a clone of the Laser.
		Assert.Same(laser, data.currentWeapons[1]);
		Assert.Equal(new[] { shotgun }, data.playerWeapons);
		Assert.Equal("Laser(Clone)", control.comandos[1].baseShooter.currentWeapon.name);
		Assert.True(stage.isDone);
	}

	[Fact]
	public void SquadSetupSwapsWeaponsBetweenSoldiersAndStoresNoEmptyHand()
	{
		Squad(Commando("Rambo"), Commando("Duke"));
		GameObject m16 = Item("M16"), laser = Item("Laser");
		data.currentWeapons[0] = m16;
		data.playerWeapons.Add(laser);
		var window = Setup();
		window.init(false);
		ClickSoldier(window, 1);
		var screen = SquadSetup_SquadScreen.instance;
		// Tab 0 is the one open when a soldier is first shown.
		Assert.True(screen.tabs[0].activeSelf);
		screen.openSelect(1);
		Host.Frame();

		screen.selectWeapon(Thumbs(screen.tabs[1])[0]);
		// Soldier 1 starts empty-handed and takes the Laser; since he held nothing, nothing goes
		// back to the reserve, which is now empty.
		Assert.Equal(new GameObject[] { m16, laser }, data.currentWeapons.Take(2));
		Assert.Empty(data.playerWeapons);
		Host.Frame();
		// The thumb flagged 0 is the M16 in soldier 0's hand; choosing it swaps the two, giving
		// soldier 0 the Laser and soldier 1 the M16.
		screen.selectWeapon(Thumbs(screen.tabs[1]).Single(t => t.flag == 0));
		Assert.Equal(new GameObject[] { laser, m16 }, data.currentWeapons.Take(2));
	}

	[Fact]
	public void SquadSetupLaysItsInventoryAndTurretButtonsEightToALine()
	{
		Squad(Commando("Rambo"));
		Vehicle();
		Resources.Add("GameData/turrets/weaponModules/Tripod Base", Turret("Tripod Base"));
		// Seventeen weapons and seventeen turret modules, one more than two full lines of eight.
		for (int i = 0; i < 17; i++)
		{
			data.playerWeapons.Add(Item("Gun" + i));
			data.playerTurrets.Add(Module("Turret" + i));
		}
		var window = Setup();
		SS_SquadSetup.instance.init();
		var turrets = Thumbs(window.turretThumbRef.transform.parent.gameObject).Where(t => t.objRef != null);
		// All 17 turret thumbs land at distinct positions.
		Assert.Equal(17, turrets.Select(t => t.GetComponent<RectTransform>().anchoredPosition).Distinct().Count());

		ClickSoldier(window, 0);
		var screen = SquadSetup_SquadScreen.instance;
		screen.openSelect(1);
		Host.Frame();
		var weapons = Thumbs(screen.tabs[1]).Select(t => t.GetComponent<RectTransform>().anchoredPosition).ToList();
		// With eight to a line, thumb 16 starts the third row: same x as thumb 0 and 252 lower,
		// two rows of 126.
		Assert.Equal(weapons[0] + new Vector2(0, -252), weapons[16]);
	}

	[Fact]
	public void ConsumableSetupPutsTheChosenItemInTheQuickSlotAndSwapsSlots()
	{
		Squad();
		GameData.addToPlayerConsumablesTray(Item("Grenade", consumable));
		GameData.addToPlayerConsumablesTray(Item("Mine", consumable));
		GameData.addToPlayerConsumablesTray(Item("Medkit", consumable), 3);
		var window = Setup();
		window.init(false);
		var screen = window.consumableScreen.GetComponent<SquadSetup_Consumables>();

		// The list for quick slot 1 shows two thumbs, the Medkit with its quantity 3 first, each
		// at its own position.
		window.initConsumableSelection(1);
		var items = Thumbs(screen.gameObject);
		Assert.Equal(new[] { "x3", "x1" }, items.Select(t => t.descriptionText.text));
		Assert.NotEqual(items[0].GetComponent<RectTransform>().anchoredPosition, items[1].GetComponent<RectTransform>().anchoredPosition);
		screen.selectConsumable(items[0]);
		Assert.Equal("Medkit", screen.titleText.text);
		screen.applyConsumable();
		Assert.False(screen.descriptionTab.activeSelf);
		// Applying puts the Medkit in slot 1 and leaves the Mine in reserve; the hud's slot 1
		// shows the Medkit's x3.
		Assert.Equal(new[] { "Grenade", "Medkit" }, data.currentPickupItems.Select(i => i.name));
		Assert.Equal(new[] { "Mine" }, data.playerConsumables.Select(i => i.name));
		Assert.Equal("x3", hud.itemSlots[1].quantityText.text);

		Host.Frame();
		// Choosing the thumb flagged 0 swaps the two quick slots, moving the Medkit and its x3 to
		// slot 0.
		screen.selectConsumable(Thumbs(screen.gameObject).Single(t => t.flag == 0));
		screen.applyConsumable();
		Assert.Equal(new[] { "Medkit", "Grenade" }, data.currentPickupItems.Select(i => i.name));
		Assert.Equal("x3", hud.itemSlots[0].quantityText.text);
	}

	[Fact]
	public void TurretSetupPlacesTheChosenTurretOnTheTileUnderTheMouse()
	{
		Squad();
		PlayerBase deck = Vehicle();
		Resources.Add("GameData/turrets/weaponModules/Tripod Base", Turret("Tripod Base"));
		data.playerTurrets.Add(Module("Minigun"));
		var window = Setup();
		SS_SquadSetup.instance.init();
		ItemSlot thumb = Thumbs(window.turretThumbRef.transform.parent.gameObject).Single(t => t.objRef != null);

		window.initTurretPlacement(thumb);
		// The click ray through the main camera hits the deck floor at tile 5.
		Tiledata tile = deck.getMainTiles()[5];
		Vector3 place = deck.getMainTilemap().transform.TransformPoint(tile.vector3);
		ClickHud(Camera.main, place);
		// While a turret is being placed, a showTile marker is shown on each of the 16 tiles of
		// the 4x4 deck.
		Assert.Equal(16, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "showTile(Clone)"));
		Assert.True(thumb.GetComponent<ItemSlotSigns>().sign2.activeSelf);
		window.endSetup();

		BaseTurret turret = tile.installedTurret.GetComponent<BaseTurret>();
		// endSetup installs a turret at the chosen tile's exact point, carrying the Minigun as
		// module 0.
		Assert.Equal(place, turret.transform.position);
		Assert.Equal("Minigun", turret.getModuleName(0));
		Assert.True(window.turretsScreen.GetComponent<TurretSetup>().isPlaced(0));
	}

	[Fact]
	public void HelicopterShopSellsAWeaponAndTheStageMovesOn()
	{
		Squad();
		Make<GeneralHud>("GeneralHud").pausePopup = Make<PausePopup>();
		data.playerData.money = 500;
		GameObject rifle = Item("Rifle", price: 300);
		data.weaponsOnSale.Add(rifle);
		GameObject stage = Off();
		StageShop heli = stage.AddComponent<StageShop>();
		stage.AddComponent<AudioSource>();
		heli.hely = new GameObject();
		heli.hely_in = new AudioClip();
		heli.hely_stay = new AudioClip { name = "stay" };
		StageManag manager = Make<StageManag>();
		// Stage script 0 is the helicopter shop; script 1 starts inactive and is the one the
		// manager moves on to.
		manager.stageScripts = new List<GameObject> { stage, Make<StageScript>().gameObject };
		manager.stageScripts[1].SetActive(false);
		DDMainShop shop = Shop();

		// After 8 seconds the helicopter is below height 2 and the clip named stay plays.
		Host.Run(8);
		Assert.True(heli.hely.transform.position.y < 2);
		Assert.Equal("stay", stage.GetComponent<AudioSource>().clip.name);
		shop.initShopScreen();
		shop.buyItem(Thumbs(shop.tabs[0]).Single().gameObject);
		shop.confirmPurchase();
		// Buying the 300 Rifle from 500 leaves 200, and the Rifle moves from the sale list into
		// the player's reserve.
		Assert.Equal(200, GameData.getPlayerMoney());
		Assert.Equal(new[] { rifle }, data.playerWeapons);
		Assert.Empty(data.weaponsOnSale);
		heli.closeShop();
		// The helicopter is given 6 seconds to leave, after which stage 0 is off and stage 1 is
		// on.
		Host.Run(6);
		Assert.False(stage.activeSelf);
		Assert.True(manager.stageScripts[1].activeSelf);
		shop.closeShop();
		Assert.False(shop.gameObject.activeSelf);
	}

	[Fact]
	public void HelicopterShopRefusesAnItemThePlayerCannotAfford()
	{
		Squad();
		data.playerData.money = 100;
		data.weaponsOnSale.Add(Item("Rifle", price: 300));
		DDMainShop shop = Shop();
		shop.initShopScreen();

		shop.buyItem(Thumbs(shop.tabs[0]).Single().gameObject);
		// 100 money against a price of 300 opens the not-enough-money screen instead of the
		// confirm screen.
		Assert.True(shop.notEnoughMoneyScreen.activeSelf);
		shop.hideNotEnoughMoneyScreen();
		Assert.False(shop.areYouSureToBuyScreen.activeSelf);
		Assert.Equal(100, GameData.getPlayerMoney());
		Assert.Single(data.weaponsOnSale);
	}

	[Fact]
	public void ArmoryBuysTheChosenQuantityWhenThePlayerCanPay()
	{
		Squad();
		data.playerData.money = 300;
		GameObject rifle = Item("Rifle", price: 120);
		var armory = Armory();
		var window = armory.confirmPurchaseWindow;

		armory.buyItem(SlotOf(rifle));
		window.increaseQuantity(2);
		// Quantity 1+2 = 3 at 120 is 360, more than the 300 held, so the price shows red and
		// confirming buys nothing.
		Assert.Equal("360", window.finalPrice.text);
		Assert.Equal(Color.red, window.finalPrice.color);
		window.confirmPurchase();
		Assert.Equal(300, GameData.getPlayerMoney());
		window.increaseQuantity(-1);
		// At quantity 2 the 240 fits, the price turns white, and confirming leaves 300-240 = 60
		// with two rifles in reserve and the popup closed.
		Assert.Equal(Color.white, window.finalPrice.color);
		window.confirmPurchase();

		Assert.Equal(60, GameData.getPlayerMoney());
		Assert.Equal(new[] { rifle, rifle }, data.playerWeapons);
		Assert.False(window.gameObject.activeSelf);
	}

	[Fact]
	public void ArmorySellsAtMostTheItemsHeldForPartOfThePrice()
	{
		Squad();
		data.playerData.money = 0;
		GameObject mine = Item("Mine", consumable, 50);
		mine.GetComponent<ItemID>().quantity = 5;
		data.playerConsumables.Add(mine);
		var armory = Armory();
		var window = armory.confirmPurchaseWindow;

		armory.sellItem(SlotOf(mine));
		// Asking for 10 more is capped at the 5 mines held.
		window.increaseQuantity(10);
		Assert.Equal("5", window.quantityText.text);
		window.confirmPurchase();

		// Five mines at 50 would be 250; the player receives 125, half of the price for each.
		Assert.Equal(125, GameData.getPlayerMoney());
		Assert.Empty(data.playerConsumables);
		Assert.True(window.sellWindow.activeSelf);
	}

	[Fact]
	public void CharPanelShowsItsCommandoAndDropsTheSelectionWhenHeDies()
	{
		Squad(Commando("Rambo"));
		DutyCommando rambo = control.comandos[0];
		// One frame lets the soldier start before the hud reads him.
		Host.Frame();
		hud.updateChars();
		hud.selectAt(0, true);
		rambo.currentEnergy = 1;
		// currentArmor 1 after getArmor(4) reads as a 0.25 fill, one quarter; energy 1 reads as
		// 0.2 in the low-health colour.
		rambo.getArmor(4);
		rambo.currentArmor = 1;
		rambo.edc = rambo.edcMax / 2;
		rambo.extraItemID = Item("Stim", equipment).GetComponent<ItemID>();
		rambo.numSpecialExtras = 2;
		// Half a second lets the selected panel refresh from the soldier's values.
		Host.Run(0.5f);

		var panel = hud.charPanels[0];
		Assert.Same(rambo.cameo[2], panel.charPanel.sprite);
		Assert.Equal(0.2f, panel.healthBar.fillAmount, 2);
		Assert.Equal(MainCon.colorHealthLow, panel.healthBar.color);
		Assert.Equal(0.25f, panel.armorBar.fillAmount, 2);
		Assert.Equal(0.5f, panel.edcBarFill.fillAmount, 1);
		Assert.Equal("x2", panel.numExtras2.text);
		// There is only one commando, so the second panel stays off.
		Assert.False(hud.charPanels[1].gameObject.activeSelf);
		rambo.isAlive = false;
		Host.Run(0.5f);
		// Once the soldier is dead, the panel drops its selection, falls back to cameo 0 and
		// empties its edc bar.
		Assert.False(panel.selected);
		Assert.Same(rambo.cameo[0], panel.charPanel.sprite);
		Assert.Equal(0, panel.edcBarFill.fillAmount);
	}

	[Fact]
	public void HealthAndHeatBarsFollowTheirUnitsOnTheHudCanvas()
	{
		Squad();
		GameHud layers = Layers();
		// The health bar prefab is registered again under the path Squad used, this time with a
		// RectTransform.
		GameObject bar = Host.Asset("NwHealthBar");
		bar.AddComponent<RectTransform>();
		bar.AddComponent<HealthBarSprite>().healthBar = bar.AddComponent<Image>();
		Resources.Add("HUD/player signs/NwHealthBar", bar);
		DutyCommando rambo = Object.Instantiate(Commando("Rambo"), new Vector3(3, 0, 2), Quaternion.identity).GetComponent<DutyCommando>();
		GameObject gun = Turret("Gun");
		HeatBar heat = Make<RectTransform>("", gun.transform).gameObject.AddComponent<HeatBar>();
		heat.verticalBar = heat.gameObject.AddComponent<Image>();
		// One HeatBar serves as both the heat bar and the health bar of the gun prefab, so the
		// clone's bar is read back from turret.heatBar.
		gun.GetComponent<BaseTurret>().heatBar = gun.GetComponent<BaseTurret>().healthBar = heat;
		BaseTurret turret = Object.Instantiate(gun).GetComponent<BaseTurret>();
		heat = (HeatBar)turret.heatBar;
		Host.Run(1);
		rambo.currentEnergy = 2;
		turret.currentEnergy = 2.5f;
		Host.Frame();

		var health = (HealthBarSprite)rambo.healthBar;
		Assert.Same(layers.healthBarLayer, health.transform.parent);
		Vector3 vp = Camera.main.WorldToViewportPoint(rambo.transform.position);
		// The bar sits at the soldier's viewport point on the 1280x720 layer, raised by 0.0785 of
		// the viewport height. Energy 2 reads as a 0.4 fill, and the turret's 2.5 as a 0.5 fill.
		Vector2 expected = new Vector2(vp.x * 1280 - 640, (vp.y + 0.0785f) * 720 - 360);
		Assert.True((expected - health.GetComponent<RectTransform>().anchoredPosition).magnitude < 1);
		Assert.Equal(0.4f, health.healthBar.fillAmount, 2);
		Assert.Same(layers.healthBarLayer, heat.transform.parent);
		Assert.Equal(0.5f, heat.verticalBar.fillAmount, 1);
	}

	static ScreenOp Unit(string name, ScreenOp.Kind kind, Vector3 position)
	{
		GameObject go = Off(name);
		go.transform.position = position;
		ScreenOp op = go.AddComponent<ScreenOp>();
		op.kind = kind;
		// The unit's renderer is the one whose material takes the outline.
		op.renderers = new Renderer[] { go.AddComponent<MeshRenderer>() };
		go.SetActive(true);
		return op;
	}

	[Fact]
	public void ScreenOpOutlinesAHoveredUnitAndMarksMissionsDuringRealityCheck()
	{
		GameHud layers = Layers();
		ScreenOp enemy = Unit("Enemy", ScreenOp.Kind.enemy, new Vector3(-4, 0, 0));
		ScreenOp radar = Unit("Radar", ScreenOp.Kind.mission, new Vector3(4, 0, 2));
		Host.Frame();

		// rollOver gives an enemy a red outline 0.1 wide; 0.2 seconds later the width is back to
		// 0.
		enemy.SendMessage("rollOver");
		Material outline = enemy.renderers[0].material;
		Assert.Equal(0.1f, outline.GetFloat("_outlineWidthh"));
		Assert.Equal(Color.red, outline.GetColor("_outlineColorr"));
		Host.Run(0.2f);
		Assert.Equal(0f, outline.GetFloat("_outlineWidthh"));

		ScreenOp.showIcons(true);
		Host.Frame();
		// Index 0 of GetComponentsInChildren is the layer itself, so index 1 is the mission icon.
		var icon = layers.healthBarLayer.GetComponentsInChildren<RectTransform>()[1];
		Vector3 vp = Camera.main.WorldToViewportPoint(radar.transform.position);
		// The icon sits at the mission unit's viewport point on the 1280x720 layer with no extra
		// offset, and the unit is outlined in blue.
		Assert.Equal(new Vector2(vp.x * 1280 - 640, vp.y * 720 - 360), icon.anchoredPosition);
		Assert.Equal(Color.blue, radar.renderers[0].material.GetColor("_outlineColorr"));
		Assert.True(radar.onScreen);
		ScreenOp.showIcons(false);
		Host.Frame();
		// Turning the icons off removes every icon from the layer.
		Assert.Equal(0, layers.healthBarLayer.childCount);
	}

	[Fact]
	public void RealityCheckButtonSlowsTheGameAndShowsTheMissionIcons()
	{
		Squad();
		GameHud layers = Layers();
		ScreenOp radar = Unit("Radar", ScreenOp.Kind.mission, Vector3.zero);
		var button = Make<RealityCheckPauseButton>();
		button.image = button.gameObject.AddComponent<Image>();
		button.dnColor = Color.red;
		button.upColor = Color.white;
		layers.realityCheckButton = button;
		Host.Frame();

		// The first press slows time to 0.1, shows the button's down colour and the sign, and puts
		// up the mission icon; the second press restores all of them.
		button.pressedRealityCheckPauseButton();
		Assert.Equal(0.1f, Time.timeScale);
		Assert.Equal(Color.red, button.image.color);
		Assert.True(layers.realityCheckSign.activeSelf);
		Assert.Equal(1, layers.healthBarLayer.childCount);
		button.pressedRealityCheckPauseButton();
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(Color.white, button.image.color);
		Assert.False(layers.realityCheckSign.activeSelf);
	}

	[Fact]
	public void PauseMenuResumesTheGameOrLeavesForTheMapOrTheTitle()
	{
		SceneManager.SetBuildScenes("Title", "Stage", "Management Scene");
		Squad();
		GeneralHud general = Make<GeneralHud>("GeneralHud");
		PausePopup pause = Make<PausePopup>();
		pause.pausePopup = new GameObject();
		pause.menuPopup = new GameObject();
		pause.sureToMap = new GameObject();
		pause.sureToQuit = new GameObject();
		pause.sureToExit = new GameObject();
		pause.firstToSelect = pause.selectOnConfirmToQuit = Make<Button>();
		general.pausePopup = pause;

		// togglePauseMenu stops time and opens the menu; setPause(false) resumes and clears the
		// paused state.
		control.togglePauseMenu();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pause.menuPopup.activeSelf);
		pause.setPause(false);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(CommandoControl.gameIsPaused());
		// Leaving for the map takes a confirm and then a commit, plus a frame for the scene
		// change; quitting opens sureToQuit before commitQuit goes to Title.
		pause.confirmMap();
		pause.commitMap();
		Host.Frame();
		Assert.Equal("Management Scene", SceneManager.GetActiveScene().name);
		pause.confirmQuit();
		Assert.True(pause.sureToQuit.activeSelf);
		pause.commitQuit();
		Host.Frame();
		Assert.Equal("Title", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void OldPauseScreenResumesOnItsResumeButtonAndQuitsToTheIntro()
	{
		SceneManager.SetBuildScenes("Stage", "intro");
		Squad();
		// The game is paused first so the resume click has something to undo.
		control.pauseGame(true);
		PauseGameScreen screen = Make<PauseGameScreen>();
		screen.cam = Make<Camera>();
		// The pause camera sits at y=-50, apart from the main camera. The resume and quit boxes
		// are placed on the UI layer in front of it.
		screen.cam.transform.position = new Vector3(0, -50, -10);

		ClickHud(screen.cam, Box("resumeButton", LayerData.layerUI, new Vector3(-2, -50, 0)).transform.position);
		Assert.False(CommandoControl.gameIsPaused());
		Assert.Equal(1f, Time.timeScale);
		ClickHud(screen.cam, Box("quitButton", LayerData.layerUI, new Vector3(2, -50, 0)).transform.position);
		Assert.Equal("intro", SceneManager.GetActiveScene().name);
	}

	// the speech balloon prefab, the hud camera and the chat layer
	GameHud Chat()
	{
		GameObject b = Host.Asset("chat_balloon");
		b.AddComponent<RectTransform>();
		b.AddComponent<Image>();
		ChatBaloon balloon = b.AddComponent<ChatBaloon>();
		balloon.bg = Ui<Image>(b.transform);
		balloon.chatText = Ui<Text>(b.transform);
		balloon.secondChatText = Ui<Text>(b.transform);
		balloon.charName = Ui<Text>(b.transform);
		balloon.faceSprite = Ui<Image>(b.transform);
		Resources.Add("HUD/chat/chat_balloon", b);
		// GeneralHud gets a hud camera before the layers are built.
		Make<GeneralHud>("GeneralHud").hudCamera = Make<Camera>();
		return Layers();
	}

	[Fact]
	public void SpeechBalloonTypesItsLineAboveTheUnitAndGoesAway()
	{
		GameHud layers = Chat();
		GameObject truck = new GameObject();
		truck.transform.position = new Vector3(5, 0, 3);

		ChatSequence.showBaloon(truck, "Go go go!");
		Host.Run(1);
		ChatBaloon balloon = layers.chatLayer.GetComponentInChildren<ChatBaloon>();
		Assert.Equal("Go go go!", balloon.secondChatText.text);
		Vector3 vp = Camera.main.WorldToViewportPoint(truck.transform.position);
		// The balloon's local position is the truck's viewport point on the 1280x720 layer, raised
		// 64. After one second the line is fully written into secondChatText.
		Assert.Equal(new Vector3(vp.x * 1280 - 640, vp.y * 720 - 360 + 64, 0), balloon.transform.localPosition);
		Host.Run(3);
		// Four seconds after it was shown, the balloon has been removed from the chat layer.
		Assert.Equal(0, layers.chatLayer.childCount);
	}

	[Fact]
	public void ChatSequenceShowsItsLinesOneAfterTheOtherThenEnds()
	{
		GameHud layers = Chat();
		GameObject go = Off();
		ChatSequence sequence = go.AddComponent<ChatSequence>();
		foreach (string line in new[] { "Hi", "Bye" })
			sequence.chat.Add(new ChatBaloonScript { text = line, charName = "Sarge", thumbImage = new Sprite[1], screenPos = new Vector2(10, 20) });
		go.SetActive(true);

		Host.Run(0.5f);
		ChatBaloon first = layers.chatLayer.GetComponentInChildren<ChatBaloon>();
		Assert.Equal("Hi", first.secondChatText.text);
		Assert.Equal("Sarge", first.charName.text);
		Assert.Equal(new Vector3(10, 20, 0), first.transform.localPosition);
		Host.Run(2.5f);
		Assert.Equal("Bye", layers.chatLayer.GetComponentInChildren<ChatBaloon>().secondChatText.text);
		Host.Run(3);
		// By 6 seconds the sequence has destroyed itself, so its reference compares equal to null,
		// and the chat layer is empty.
		Assert.True(sequence == null);
		Assert.Equal(0, layers.chatLayer.childCount);
	}

	[Fact]
	public void LandmarkSaysItsLineWhenThePlayersVehicleDrivesNear()
	{
		GameHud layers = Chat();
		Make<StringMap>();
		var truck = Make<MapPlayerVehicle>();
		MapPlayerVehicle.initializeMainVehicle(truck);
		MapPlayerVehicle.worldMode = true;
		truck.transform.position = new Vector3(50, 0, 0);
		// msg is a StringMap key; the balloon shows the text stored under it.
		Make<WorldTextBox>().msg = "ID_CHAT_ALARM";

		Host.Run(1);
		// At x=50 the truck is too far away and nothing shows; at x=10 the line appears within 2.5
		// seconds and is gone 2 seconds later.
		Assert.Equal(0, layers.chatLayer.childCount);
		truck.transform.position = new Vector3(10, 0, 0);
		Host.Run(2.5f);
		Assert.Equal("Alarm! Enemies in the area!", layers.chatLayer.GetComponentInChildren<ChatBaloon>().secondChatText.text);
		Host.Run(2);
		Assert.Equal(0, layers.chatLayer.childCount);
	}

	static MissionObjective Objective(string name, MissionObjective.ObjectiveType type, Transform list)
	{
		var o = Make<MissionObjective>(name, list);
		o.objectiveType = type;
		return o;
	}

	[Fact]
	public void LocationMissionCountsItsObjectivesAndCompletesTheLocationWithAnAutosave()
	{
		Squad();
		GameHud layers = Layers();
		IconMap icons = Make<IconMap>();
		icons.missionDestroy = new Sprite();
		icons.missionAlarm = new Sprite();
		GameObject outpost = Off("Outpost");
		Location location = outpost.AddComponent<Location>();
		var stage = Make<TilemapData>("", outpost.transform).gameObject.AddComponent<SS_LocationBase>();
		Transform list = Make<MissionList>("", stage.transform).transform;
		Objective("Radar", ID_MISSION_DESTROY, list);
		// Two objectives named Radar share the destroy type and the save marks a Radar as done, so
		// both rows start at x1 in white.
		var radar = Objective("Radar", ID_MISSION_DESTROY, list);
		var alarm = Objective("Alarm", ID_MISSION_DISABLE_ALARM, list);
		outpost.SetActive(true);
		GameObject world = Off();
		world.AddComponent<DD_WorldManager>().worldSections = new[] { new SceneData("Desert", true, true, null) };
		world.AddComponent<WorldSection>().locationData = new[] { new LocationData { location = location } };
		world.SetActive(true);
		var saved = new LocationSaveData { name = "Outpost" };
		saved.missionData.Add(new MissionData { missionName = "Radar", isCompleted = true });
		// The Outpost record starts under an unnamed world entry; the final check reads the entry
		// named Desert, after the section.
		data.playerData.worldData.Add(new WorldData { name = "" });
		data.playerData.worldData[0].locationData.Add(saved);
		location.enterThisLocation();

		stage.init();
		Assert.True(layers.objectivesTab.activeSelf);
		Assert.Equal(new[] { "<color=white>x1</color> \n", "<color=white>x1</color> \n" }, layers.objectives.Select(o => o.GetComponent<MapSmallIcon>().text.text));
		// Each of the two unfinished objectives puts a mission icon on the health bar layer.
		Assert.Equal(2, layers.healthBarLayer.childCount);
		radar.flagAsComplete();
		Assert.Equal("<color=green>x0</color> \n", layers.objectives[1].GetComponent<MapSmallIcon>().text.text);
		alarm.flagAsComplete();

		// Finishing the last objective takes the location off line, hides the objectives, shows
		// the save warning and writes zeroFile.dat.
		Assert.False(location.onLine);
		Assert.False(layers.objectivesTab.activeSelf);
		Assert.True(layers.saveWarning.activeSelf);
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/zeroFile.dat"));
		Assert.All(data.playerData.worldData.Single(w => w.name == "Desert").locationData[0].missionData, m => Assert.True(m.isCompleted));
	}

	// MainGame with its rewards screen and two enemies that register their kills
	static List<BaseDuty> KillStage(float killValue)
	{
		SceneManager.SetBuildScenes("Stage", "Management Scene");
		RewardsScreen rewards = Make<RewardsScreen>();
		rewards.text = rewards.gameObject.AddComponent<Text>();
		rewards.goButton = new GameObject();
		Make<MainGame>().rewardsScreen = rewards;
		var enemies = new List<BaseDuty>();
		for (int i = 0; i < 2; i++)
		{
			GameObject go = Off();
			BaseDuty enemy = go.AddComponent<BaseDuty>();
			enemy.isAlive = true;
			enemy.healthBar = Make<HealthBarSprite>("", go.transform);
			((HealthBarSprite)enemy.healthBar).healthBar = enemy.healthBar.gameObject.AddComponent<Image>();
			// killValue is the only difference between the two reward tests.
			go.AddComponent<KillRegister>().killValue = killValue;
			go.SetActive(true);
			enemies.Add(enemy);
		}
		// One frame lets the enemies start before any of them is killed.
		Host.Frame();
		return enemies;
	}

	[Fact]
	public void BodyCountScreenPaysTheKillsAndTheCritBonusWhenTheLastEnemyDies()
	{
		Squad();
		data.playerData.money = 0;
		var enemies = KillStage(50);
		RewardsScreen rewards = MainGame.instance.rewardsScreen;

		enemies[0].isAlive = false;
		Host.Run(1);
		// One kill of two leaves one enemy alive and the rewards text empty.
		Assert.Equal(1, MainGame.getAliveEnemies());
		Assert.Equal("", rewards.text.text);
		enemies[1].isAlive = false;
		Host.Run(6);
		// With kill value 50 the pay is 22, against 20 with kill value 0, so the kills give 20 and
		// the crit bonus 2 here. The body count is back to 0 afterwards.
		Assert.Equal(22, GameData.getPlayerMoney());
		Assert.EndsWith("Kill level: more than Detective John Kimble", rewards.text.text);
		Assert.True(rewards.goButton.activeSelf);
		Assert.Equal(0, BodyCounter.getBodyCount());
		rewards.close();
		Host.Frame();
		Assert.Equal("Management Scene", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void BodyCountScreenPaysTheKillsWhenThereIsNoCritBonus()
	{
		Squad();
		data.playerData.money = 0;
		var enemies = KillStage(0);

		enemies.ForEach(e => e.isAlive = false);
		Host.Run(6);
		Assert.Equal(20, GameData.getPlayerMoney());
		Assert.True(MainGame.instance.rewardsScreen.goButton.activeSelf);
	}

	static GameObject Extra(string name, ItemID.ExtraItem kind)
	{
		GameObject go = Item(name, equipment);
		go.GetComponent<ItemID>().extraItem = kind;
		go.GetComponent<ItemID>().quantity = 2;
		return go;
	}

	[Fact]
	public void ArmourIsWornFromTheSpawnAndAStimpackRefillsHealth()
	{
		Squad(Commando("Rambo"));
		data.currentWeapons[0] = Item("M16");
		data.currentEquipment[0] = Item("Vest", equipment);
		data.currentEquipment[0].AddComponent<BodyArmor>();
		GameObject stim = Extra("Stim", ItemID.ExtraItem.oneUse);
		stim.AddComponent<Stimpack>();

		CommandoControl.createCommando(0, Vector3.zero);
		DutyCommando rambo = control.comandos[0];
		// The vest is worn from the spawn, giving armor 20.
		Assert.Equal(20, rambo.currentArmor);
		Host.Frame();
		rambo.currentEnergy = 1;
		rambo.equipItem(stim);
		rambo.astToReleaseExtraItem();
		// The stimpack brings energy from 1 back to the maximum, uses one of its two charges, and
		// leaves two heal effects on the soldier.
		Assert.Equal(rambo.maxEnergy, rambo.currentEnergy);
		Assert.Equal(1, rambo.numSpecialExtras);
		Assert.Equal(2, rambo.GetComponentsInChildren<Transform>().Count(t => t.name == "_effects/Effect_HealUp(Clone)"));

		// An enemy support soldier armed by LocalEnemyHardware gets the same stimpack and heals
		// itself within a frame of dropping to 1 energy.
		Make<EnemyHardware>().soldierSupportEquipment = stim;
		Enemy_BasePatrol guard = Object.Instantiate(Commando("Guard", typeof(Enemy_BasePatrol))).GetComponent<Enemy_BasePatrol>();
		guard.enemySoldierCategory = Enemy_BasePatrol.EnemySoldierCategory.support;
		Make<LocalEnemyHardware>().armSoldier(guard);
		Host.Frame();
		guard.currentEnergy = 1;
		Host.Frame();
		Assert.Equal(guard.maxEnergy, guard.currentEnergy);
	}

	[Fact]
	public void PerksRewardKillsAndRaiseHealthAndAFreezeSlowsTheSoldierForAWhile()
	{
		GameObject prefab = Commando("Rambo");
		prefab.AddComponent<PerksSystem>();
		new GameObject().AddComponent<KillBonus>().transform.SetParent(prefab.transform, false);
		new GameObject().AddComponent<CriticalBonus>().transform.SetParent(prefab.transform, false);
		Squad(prefab);
		DutyCommando rambo = control.comandos[0];
		Host.Frame();
		rambo.edc = 0;
		Damageable bullet = Make<Damageable>();
		bullet.owner = rambo;
		GameObject mountain = Extra("Mountain", ItemID.ExtraItem.passive);
		mountain.AddComponent<Mountain>();
		FreezeEffect freeze = Host.Asset("Freeze").AddComponent<FreezeEffect>();

		bullet.registerLastKill(1);
		Assert.Equal(2f, rambo.edc, 1);
		Make<BaseDuty>().getDamage(bullet, true);
		// A kill adds 2 edc and a critical hit 2.5 more, for 4.5.
		Assert.Equal(4.5f, rambo.edc, 1);
		rambo.equipItem(mountain);
		// The Mountain item raises both maximum and current energy to 25.
		Assert.Equal(25f, rambo.maxEnergy);
		Assert.Equal(25f, rambo.currentEnergy);
		rambo.getFreeze(freeze);
		// The freeze cuts speed from 1 to 0.7 and sets isFrozen; both are back 4.5 seconds later.
		Assert.Equal(0.7f, rambo.GetComponent<TilemapBoid>().speed, 3);
		Assert.True(rambo.animator.GetBool("isFrozen"));
		Host.Run(4.5f);
		Assert.Equal(1f, rambo.GetComponent<TilemapBoid>().speed);
		Assert.False(rambo.animator.GetBool("isFrozen"));
	}

	[Fact]
	public void TurretCrewmanMountsTheTurretAndIsReplacedWhenKilled()
	{
		Squad();
		TilemapData tilemap = Vehicle(16, 8).getMainTilemap();
		// The turret sits on tile 77 of a 16x8 deck, and the gunner spawns from tile 66.
		BaseTurret turret = Object.Instantiate(Turret("Gun"), tilemap.transform.TransformPoint(tilemap.tilemap[77].vector3), Quaternion.identity).GetComponent<BaseTurret>();
		turret.transform.SetParent(tilemap.transform, true);
		GameObject go = Off();
		var placement = go.AddComponent<TurretShopPlacement>();
		placement.turret = turret.gameObject;
		placement.soldierPrefab = Commando("Gunner", typeof(Enemy_BasePatrol));
		placement.soldierPrefab.GetComponent<Enemy_BasePatrol>().objPath = new List<GameObject>();
		placement.spawnPoint = new GameObject();
		placement.spawnPoint.transform.position = tilemap.transform.TransformPoint(tilemap.tilemap[66].vector3);
		placement.tilemap = tilemap;
		placement.numSoldiersLeft = 1;
		go.SetActive(true);

		// Within 13 seconds the spawned gunner has mounted the turret.
		Host.Run(13);
		DutyCommando gunner = turret.mountedSoldier;
		Assert.Equal("Gunner(Clone)", gunner.name);
		Object.Destroy(gunner.gameObject);
		// Once the gunner is destroyed, a new one mounts within 15 seconds, using up the one
		// soldier left.
		Host.Run(15);
		Assert.NotNull(turret.mountedSoldier);
		Assert.NotSame(gunner, turret.mountedSoldier);
		Assert.Equal(0, placement.numSoldiersLeft);
	}

	[Fact]
	public void MapShopHelicopterFliesToItsPathNode()
	{
		TilemapData tilemap = Vehicle().getMainTilemap();
		GameObject go = Off();
		go.transform.position = tilemap.transform.TransformPoint(tilemap.tilemap[0].vector3);
		TilemapBoid boid = go.AddComponent<TilemapBoid>();
		// Flocking and path regeneration are switched off, so the boid only follows its path.
		boid.useSeparation = boid.separateIddle = boid.doCohesion = boid.useAligment = boid.usePathRegen = false;
		Map_HelyShop heli = go.AddComponent<Map_HelyShop>();
		heli.tilemap = tilemap;
		heli.path = new[] { new GameObject() };
		heli.path[0].transform.position = tilemap.transform.TransformPoint(tilemap.tilemap[15].vector3);
		go.SetActive(true);

		// Starting on tile 0, the helicopter is within 1 unit of the node on tile 15 after 6
		// seconds.
		Host.Run(6);
		Assert.True(Vector3.Distance(go.transform.position, heli.path[0].transform.position) < 1);
	}

	[Fact]
	public void InputTurnsToTheGamepadWhileOneIsPluggedAndLatchesAHeldAxis()
	{
		GameHud layers = Layers();
		layers.mouseSigns = new[] { new GameObject() };
		layers.gamepadSigns = new[] { new GameObject() };
		GameObject go = Off();
		go.AddComponent<ZLInput>().mouseONLY_Lock = false;
		go.SetActive(true);

		Input.SetJoystickNames("Pad");
		// A plugged pad switches input to the gamepad within 1.1 seconds, showing the pad signs,
		// and the mouse position then reads as (640,360).
		Host.Run(1.1f);
		Assert.True(layers.gamepadSigns[0].activeSelf && !layers.mouseSigns[0].activeSelf);
		Assert.Equal(new Vector3(640, 360, 0), ZLInput.getMousePosition());
		Input.SetAxis("Inventory", 1);
		// A held Inventory axis reads as pressed only on its first frame and must return to 0 for
		// a frame before it counts again.
		Assert.True(ZLInput.pressedInventory());
		Host.Frame();
		Assert.False(ZLInput.pressedInventory());
		Input.SetAxis("Inventory", 0);
		Host.Frame();
		Input.SetAxis("Inventory", 1);
		Assert.True(ZLInput.pressedInventory());
		Input.SetJoystickNames();
		// With no pad plugged in, input returns to the mouse within 1.1 seconds.
		Host.Run(1.1f);
		Assert.True(ZLInput.isMouse() && layers.mouseSigns[0].activeSelf);
	}

	[Fact]
	public void LowFpsLookPlaysOneFrameOfEachStep()
	{
		var animator = Make<Animator>();
		animator.gameObject.AddComponent<LowFpsController>();
		GeneralValues.animationSkipFrames = true;
		var speeds = new List<float>();
		for (int i = 0; i < 60; i++)
		{
			Host.Frame();
			speeds.Add(animator.speed);
		}
		// Over 60 frames the animator runs at speed 2 on 8 frames and is held at 0 on the other
		// 52; turning the setting off restores speed 1 on the next frame.
		Assert.Equal(8, speeds.Count(v => v == 2));
		Assert.Equal(52, speeds.Count(v => v == 0));
		GeneralValues.animationSkipFrames = false;
		Host.Frame();
		Assert.Equal(1, animator.speed);
	}

	[Fact]
	public void ImageAnimationCyclesItsSpritesAndPopupTextRisesThenGoes()
	{
		GameObject go = Off();
		Image image = go.AddComponent<Image>();
		var blink = go.AddComponent<UI_Image_Animation>();
		blink.sprites = new[] { new Sprite(), new Sprite() };
		go.SetActive(true);
		var text = Make<TextToDisappear>();

		Host.Frame();
		// The image shows sprite 1 after the first frame and is back on sprite 0 after another
		// 0.26 seconds.
		Assert.Same(blink.sprites[1], image.sprite);
		Host.Run(0.26f);
		Assert.Same(blink.sprites[0], image.sprite);
		// By then the popup text has risen to y 0.28, and it is destroyed within 2 more seconds.
		Assert.Equal(0.28f, text.transform.position.y, 2);
		Host.Run(2);
		Assert.True(text == null);
	}

	[Fact]
	public void ClickToPlayLoadsTheTankerScene()
	{
		SceneManager.SetBuildScenes("Title", "scene_tanker2");
		Make<clickToPlay>();
		// Holding Return over two frames loads scene_tanker2.
		Input.SetKey(KeyCode.Return, true);
		Host.Frame();
		Host.Frame();
		Assert.Equal("scene_tanker2", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void OldShopHelicopterFliesInAndOut()
	{
		GameObject go = new GameObject();
		go.AddComponent<AudioSource>();
		Shop_Hely heli = go.AddComponent<Shop_Hely>();
		heli.hely_in = new AudioClip();
		heli.hely_stay = new AudioClip { name = "stay" };
		GameObject main = Off();
		main.AddComponent<MainGame>().shopHely = heli;
		main.SetActive(true);
		Host.Run(1);
		// The old helicopter waits at height 30 until introduceShop. Eight seconds later it is
		// below 0.2 with the stay clip playing, and 5 seconds after closeShop it is switched off.
		Assert.Equal(30, go.transform.position.y);

		heli.introduceShop();
		Host.Run(8);
		Assert.True(go.transform.position.y < 0.2f);
		Assert.Equal("stay", go.GetComponent<AudioSource>().clip.name);
		heli.closeShop();
		Host.Run(5);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void IngameShopSlotShowsItsTurretAndSellsItOnce()
	{
		Squad();
		data.playerData.money = 150;
		GameObject turret = Item("Mortar", turretUnlock, 120);
		data.turretsOnSale.Add(turret);
		GameObject go = Off();
		ShopSlot slot = Make<ShopSlot>("", go.transform);
		slot.textName = Make<Text>();
		slot.buttonText = Make<Text>();
		slot.turretObject = new GameObject();
		go.AddComponent<IngameShop>().slots = new[] { slot };
		go.SetActive(true);
		Host.Frame();

		Assert.Equal("$ 120", slot.buttonText.text);
		// The slot shows the turret as an ItemID object on the hud layer.
		Assert.Equal(LayerData.layerHud, slot.GetComponentsInChildren<ItemID>().Single().gameObject.layer);
		// The first askToBuy pays 120 of the 150, leaving 30; the second finds the turret sold out
		// and charges nothing.
		slot.askToBuy();
		slot.askToBuy();
		Assert.Equal(30, GameData.getPlayerMoney());
		Assert.Equal(new[] { turret }, data.playerTurrets);
		Assert.Equal("SOLD OUT", slot.buttonText.text);
	}

	[Fact]
	public void ShopThumbShowsItsItemAndMarksItPurchased()
	{
		ShopThumb thumb = Make<ShopThumb>();
		thumb.descText = Make<Text>();
		thumb.priceText = Make<Text>();
		thumb.imagePlace = Make<Image>();
		thumb.buyButton = new GameObject();

		thumb.initData("Mortar", 120, Item("Mortar"));
		thumb.markAsPlayerPurchased();
		Assert.Equal("Mortar\nPURCHASED", thumb.descText.text);
		Assert.Equal("$: 120", thumb.priceText.text);
		Assert.Equal("Mortar", thumb.imagePlace.sprite.name);
		Assert.False(thumb.buyButton.activeSelf);
	}

	[Fact]
	public void SellButtonSellsTheQuickSlotItemOneByOne()
	{
		Squad();
		data.playerData.money = 0;
		GameObject mine = Item("Mine", consumable);
		// The sell price comes from the SpecialWeapon's 40, not the ItemID's default 100.
		mine.AddComponent<SpecialWeapon>().price = 40;
		mine.GetComponent<ItemID>().quantity = 2;
		GameData.addToPlayerConsumablesTray(mine);
		var button = Make<ShopButtonSellItem>();
		button.image = Make<Image>();
		button.textQuant = Make<Text>();
		button.textPrice = Make<Text>();

		// The mine went into quick slot 0; selling both, one at a time, pays 2 x 40 = 80, then
		// empties the slot and hides the button.
		button.init(hud.itemSlots[0]);
		Assert.Equal("Sell for $40", button.textPrice.text);
		button.sellItem();
		Assert.Equal("x 1", button.textQuant.text);
		button.sellItem();
		Assert.Equal(80, GameData.getPlayerMoney());
		Assert.Null(data.currentPickupItems[0]);
		Assert.False(button.gameObject.activeSelf);
	}

	[Fact]
	public void MainShopListTakesNamesAndPricesFromItsItems()
	{
		GameObject go = Off();
		MainShopList list = go.AddComponent<MainShopList>();
		list.shopList.Add(new ShopItem { itemOnSale = Item("Mortar", turretUnlock, 120) });
		list.shopList.Add(new ShopItem { itemOnSale = Item("Mine"), price = 15 });
		go.SetActive(true);

		// Each name comes from its item. The price comes from the ItemID unless the entry sets its
		// own, as the Mine's 15 does over 100.
		Assert.Equal(new[] { "Mortar", "Mine" }, list.shopList.Select(i => i.itemName));
		Assert.Equal(new[] { 120f, 15f }, list.shopList.Select(i => i.price));
	}

	[Fact]
	public void TooltipShowsAtAScreenPointForAMoment()
	{
		RectTransform canvas = Make<RectTransform>();
		canvas.sizeDelta = new Vector2(1280, 720);
		GameObject go = Make<RectTransform>("", canvas).gameObject;
		go.SetActive(false);
		Tooltip tip = go.AddComponent<Tooltip>();
		tip.title = Make<Text>();
		tip.description = Make<Text>();
		go.SetActive(true);
		// The tooltip switches itself off on wake until something is shown.
		Assert.False(go.activeSelf);

		Tooltip.showText("Mortar", "Fires far");
		Tooltip.showOnScreenPos(new Vector3(0.75f, 0.25f, 0));
		Assert.True(go.activeSelf);
		// Viewport (0.75,0.25) on the 1280x720 canvas gives (0.75*1280-640, 0.25*720-360) =
		// (320,-180). The tooltip hides again within 0.2 seconds.
		Assert.Equal(new Vector2(320, -180), go.GetComponent<RectTransform>().anchoredPosition);
		Assert.Equal("Fires far", tip.description.text);
		Host.Run(0.2f);
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void TooltipWindowAndObjectiveBarShowWhatTheyAreGiven()
	{
		TooltipWindow window = Make<TooltipWindow>();
		window.title = Make<Text>();
		window.desc = Make<Text>();
		window.updateText("Mortar", "Fires far");
		Assert.Equal("Mortar|Fires far", window.title.text + "|" + window.desc.text);

		GameHud layers = Layers();
		layers.objectiveBar = Make<StageObjectiveBar>();
		layers.objectiveBar.text = Make<Text>();
		layers.objectiveBar.imagebar = Make<Image>();
		GameHud.showObjectiveData(0.4f, "Escape");
		Assert.Equal("Escape", layers.objectiveBar.text.text);
		Assert.Equal(0.4f, layers.objectiveBar.imagebar.fillAmount);
		GameHud.hideObjectiveData();
		Assert.False(layers.objectiveBar.gameObject.activeSelf);
	}

	[Fact]
	public void ListWindowLaysItsThumbsInRowsAndShowsTheHoveredOne()
	{
		Make<StringMap>();
		GameObject go = Off();
		WindowListBasic window = go.AddComponent<WindowListBasic>();
		window.thumbRef = Thumb(go.transform).gameObject;
		window.maxElementsPerLine = 2;
		window.infoIcon = Make<Image>();
		window.infoTitle = Make<Text>();
		window.infoDescription = Make<Text>();
		go.SetActive(true);

		window.addThumbsFromList(new List<GameObject> { Item("A"), Item("B"), Item("C") });
		// Two thumbs per line, 100 apart: A at x 0, B at x 100, and C wraps back to x 0 one row
		// down at y -100.
		Assert.Equal(new[] { 0f, 100f, 0f }, window.thumbs.Select(t => t.GetComponent<RectTransform>().anchoredPosition.x));
		Assert.Equal(-100f, window.thumbs[2].GetComponent<RectTransform>().anchoredPosition.y);
		// Showing a thumb fills the info panel from that thumb's item.
		window.showThumbInfo(window.thumbs[2].GetComponent<ItemSlot>());
		Assert.Equal("C", window.infoIcon.sprite.name);
		Assert.Equal("*: C_DESCRIPTION", window.infoDescription.text);
	}

	[Fact]
	public void ShopTriggerStopsTheRiverBoat()
	{
		new GameObject("_PlayerBase");
		RiverSection section = Make<RiverSection>();
		section.pathNodes = new[] { Make<RiverPathNode>(), Make<RiverPathNode>() };
		for (int i = 0; i < 2; i++)
		{
			section.pathNodes[i].gameObject.AddComponent<MeshRenderer>();
			section.pathNodes[i].speed = 5;
			// Two path nodes at z 50 and 100, each with speed 5.
			section.pathNodes[i].transform.position = new Vector3(0, 0, 50 * i + 50);
		}
		GameObject go = Off();
		var river = go.AddComponent<RiverStageManager>();
		river.boat = new GameObject();
		river.firstRiverSection = section;
		go.SetActive(true);

		Host.Run(2);
		// The boat moves forward in the first 2 seconds.
		Assert.True(river.boat.transform.position.z > 1);
		Make<TriggerShop>();
		Host.Run(3);
		// Once a TriggerShop exists, the boat has stopped within 3 seconds, and its z stays the
		// same over the next second.
		float z = river.boat.transform.position.z;
		Host.Run(1);
		Assert.Equal(z, river.boat.transform.position.z);
	}
}
