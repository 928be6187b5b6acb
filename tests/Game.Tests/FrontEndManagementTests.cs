/*
 * These tests build the management front end from bare GameObjects and components, drive it with
 * Host.Frame and direct method calls, and check that GameData's money, inventory lists and pickups
 * agree with the HUDs and hub windows. The FrontEndTests helpers create the GameData, HUD, UI
 * elements and item objects. Builders such as Combat, Hub and MapWindow fill in references while
 * the object is inactive, then activate it so the component's startup code sees them. Squad tests
 * move item thumbnails by setting Input.mousePosition to world points seen through an orthographic
 * camera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Money (J6), the inventory (J7), the management hub (J8), its squad screen (J9) and the upgrade packs (J10).
public class FrontEndManagementTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test; clearing Host and
	/// each static instance keeps one test's singletons from leaking into the next.
	/// </summary>
	public FrontEndManagementTests()
	{
		Host.Reset();
		GameData.instance = null;
		GameHud.instance = null;
		CombatHud.instance = null;
		GeneralHud.instance = null;
		MapTravelSystem.instance = null;
	}

	/// <summary>
	/// Forwards to the shared FrontEndTests helper so UI here is built the same way as in the other
	/// front-end tests.
	/// </summary>
	static T Ui<T>(string name, Transform parent) where T : Component
	{
		return FrontEndTests.Ui<T>(name, parent);
	}

	static GameObject Item(string folder, string name, ItemID.ItemType type)
	{
		return FrontEndTests.Item(folder, name, type);
	}

	static CombatHud Combat()
	{
		// The object stays inactive until both slots are wired, so CombatHud's activation code
		// runs only after icon and quantity text exist.
		GameObject go = new GameObject("CombatHud");
		go.SetActive(false);
		CombatHud hud = go.AddComponent<CombatHud>();
		// Two slots, matching the two pickup entries the inventory tests expect from
		// GameData.getPickups.
		for (int i = 0; i < 2; i++)
		{
			HudItemSlot slot = Ui<HudItemSlot>("Slot" + i, hud.transform);
			slot.icon = Ui<Image>("Icon", slot.transform);
			slot.quantityText = Ui<Text>("Quantity", slot.transform);
			hud.itemSlots[i] = slot;
		}
		go.SetActive(true);
		return hud;
	}

	[Fact]
	public void MoneyDroppedByAKilledEnemyShowsOnTheHudAndTheMoneyLabel()
	{
		// Starting money of 1000 plus the enemy's 250 gives the 1250 checked below.
		FrontEndTests.Data(data => data.playerData.money = 1000);
		GameHud hud = FrontEndTests.Hud();
		Text label = Ui<Text>("Money", null);
		label.gameObject.AddComponent<UpdatePlayerMoney>();
		GameObject enemy = new GameObject("Enemy");
		DropMoneyIfKilled drop = enemy.AddComponent<DropMoneyIfKilled>();
		drop.amount = 250;
		drop.character = enemy.AddComponent<BaseDuty>(); // killed: no longer alive
		// A first frame lets the drop component start while the enemy still exists.
		Host.Frame();

		// Unity destroys at the end of the frame, so frames are run before checking that both the
		// HUD and the separate label show the sum as "$ 1250".
		Object.Destroy(enemy);
		Host.Frame();
		Host.Frame();
		Assert.Equal(1250, GameData.getPlayerMoney());
		Assert.Equal("$ 1250", hud.moneyText.text);
		Assert.Equal("$ 1250", label.text);
	}

	[Fact]
	public void FoundItemsGoToTheirTraysAndConsumablesStackInTheQuickSlots()
	{
		GameData data = FrontEndTests.Data();
		CombatHud hud = Combat();
		GameObject grenade = Item("Consumables", "Grenade", ItemID.ItemType.consumable);
		GameObject mine = Item("Consumables", "Mine", ItemID.ItemType.consumable);
		GameObject medkit = Item("Consumables", "Medkit", ItemID.ItemType.consumable);

		// Worked case: three grenades stack into one entry of quantity 3, the mine fills the
		// second quick slot, and the medkit, with no quick slot left, goes to the consumables
		// list; the rifle, armor and mortar go to their own lists by item type.
		foreach (GameObject item in new[] { grenade, grenade, mine, medkit, grenade,
			Item("Weapons", "Rifle", ItemID.ItemType.weapon), Item("Equipment", "Armor", ItemID.ItemType.equipment),
			Item("turrets/weaponModules", "Mortar", ItemID.ItemType.turretUnlock) })
			GameData.addToPlayerInventory(item);

		GameObject[] pickups = GameData.getPickups();
		Assert.Equal(new[] { "Grenade", "Mine" }, pickups.Select(p => p.name));
		Assert.Equal(3, pickups[0].GetComponent<ItemID>().quantity);
		// The stack is a copy parented under GameData, and the original grenade keeps quantity 1,
		// so adding the same object again does not change it.
		Assert.NotSame(grenade, pickups[0]);
		Assert.Same(data.transform, pickups[0].transform.parent);
		Assert.Equal(1, grenade.GetComponent<ItemID>().quantity);
		// Quick slots show the stack size as "x" followed by the count.
		Assert.Equal("x3", hud.itemSlots[0].quantityText.text);
		Assert.Equal("x1", hud.itemSlots[1].quantityText.text);
		Assert.Equal(new[] { "Medkit" }, GameData.getPlayerConsumablesList().Select(p => p.name));
		Assert.Equal(new[] { "Rifle" }, GameData.getPlayerWeaponList().Select(p => p.name));
		Assert.Equal(new[] { "Armor" }, GameData.getPlayerEquipmentList().Select(p => p.name));
		Assert.Equal(new[] { "Mortar" }, GameData.getPlayerTurretsList().Select(p => p.name));
	}

	[Fact]
	public void AConsumableFoundOutsideAStageStacksWithoutACombatHud()
	{
		// No CombatHud exists here, since the constructor cleared its instance, yet adding twice
		// must still give one stack of 2.
		FrontEndTests.Data();
		GameObject grenade = Item("Consumables", "Grenade", ItemID.ItemType.consumable);
		GameData.addToPlayerInventory(grenade);
		GameData.addToPlayerInventory(grenade);
		Assert.Equal(2, GameData.getPickups()[0].GetComponent<ItemID>().quantity);
	}

	[Fact]
	public void StartingConsumablesBecomeCopiesAndLeaveTheirSlotWhenUsedUp()
	{
		GameObject grenade = Item("Consumables", "Grenade", ItemID.ItemType.consumable);
		GameObject mine = Item("Consumables", "Mine", ItemID.ItemType.consumable);
		GameObject medkit = Item("Consumables", "Medkit", ItemID.ItemType.consumable);
		// The combat HUD exists before the data, so the starting tray is shown as the pickups are
		// set up.
		Combat();
		FrontEndTests.Data(data =>
		{
			// Worked case: the empty second pickup slot is expected to be filled by the mine from
			// the consumables list, and the grenade is replaced by a copy.
			data.currentPickupItems = new[] { grenade, null };
			data.playerConsumables = new List<GameObject> { mine, medkit };
		});
		GameObject[] pickups = GameData.getPickups();
		Assert.Equal(new[] { "Grenade", "Mine" }, pickups.Select(p => p.name));
		Assert.NotSame(grenade, pickups[0]);

		// Removing the only grenade empties its slot; the earlier returned array sees the null, so
		// getPickups hands back GameData's own array.
		GameData.removeFromPlayerConsumablesTray(grenade, 1);
		Assert.Null(pickups[0]);
		// Medkit quantity 1 plus 2 gives 3; removing all 3 then drops the entry from the list
		// while the original medkit still reads 1.
		GameData.addToPlayerConsumablesTray(medkit, 2);
		Assert.Equal(3, GameData.getPlayerConsumablesList().Single().GetComponent<ItemID>().quantity);
		GameData.removeFromPlayerConsumablesTray(medkit, 3);
		Assert.Empty(GameData.getPlayerConsumablesList());
		Assert.Equal(1, medkit.GetComponent<ItemID>().quantity);
	}

	// the management scene: GeneralHud, the hub with its popup, money label and tab windows (the first active one opens)
	static ManagementSystem Hub(params GameObject[] windows)
	{
		GeneralHud general = new GameObject("GeneralHud").AddComponent<GeneralHud>();
		// The pause popup needs every panel and a first button to select; it starts hidden until
		// options are pressed.
		PausePopup pause = general.pausePopup = new GameObject("Pause").AddComponent<PausePopup>();
		pause.pausePopup = new GameObject("Popup");
		pause.menuPopup = new GameObject("Menu");
		pause.sureToMap = new GameObject("SureToMap");
		pause.sureToQuit = new GameObject("SureToQuit");
		pause.sureToExit = new GameObject("SureToExit");
		pause.firstToSelect = new GameObject("Resume").AddComponent<Button>();
		pause.gameObject.SetActive(false);
		GameObject go = new GameObject("Management");
		// Fields are assigned while inactive; after activation one frame lets the hub open its
		// first window and write the money label.
		go.SetActive(false);
		ManagementSystem hub = go.AddComponent<ManagementSystem>();
		hub.stageLoadPopup = new GameObject("LoadStage?");
		hub.loadingButton = new GameObject("Loading");
		hub.moneyText = Ui<Text>("Money", null);
		hub.windows = windows;
		go.SetActive(true);
		Host.Frame();
		return hub;
	}

	static GameObject MapWindow()
	{
		ManagementWindowMap map = new GameObject("Window Map Travel").AddComponent<ManagementWindowMap>();
		GameObject travel = new GameObject("MapTravel");
		// The MapTravelSystem is disabled before its object activates, so Unity calls neither its
		// Start nor its Update while the tests run frames.
		travel.SetActive(false);
		map.mapTravelSystem = travel.AddComponent<MapTravelSystem>();
		map.mapTravelSystem.enabled = false;
		travel.SetActive(true);
		return map.gameObject;
	}

	static SquadManagementSystem SquadWindow(Camera cam)
	{
		GameObject go = new GameObject("Window Squad");
		SquadManagementSystem squad = go.AddComponent<SquadManagementSystem>();
		squad.cam = cam;
		squad.canvas = new GameObject("Canvas").AddComponent<Canvas>();
		squad.WeaponsInventoryTab = new GameObject("Weapons");
		squad.ItemsInventoryTab = new GameObject("Items");
		ItemDrag thumb = Ui<ItemDrag>("Thumb", null);
		thumb.icon = Ui<Image>("Icon", thumb.transform);
		thumb.descText = Ui<Text>("Name", thumb.transform);
		// The thumbnail template stays inactive; Thumb below looks only at active objects, so this
		// template is never matched.
		thumb.gameObject.SetActive(false);
		squad.iconThumbRef = thumb.gameObject;
		squad.charTabs = new ManagementCharTab[2];
		for (int i = 0; i < 2; i++)
		{
			ManagementCharTab tab = Ui<ManagementCharTab>("Tab" + i, squad.canvas.transform);
			// The tabs sit at x = -2 and x = 2, so dropping on a tab's own position hits that tab
			// and a point such as (0, 3, 0) hits neither.
			tab.transform.position = new Vector3(i * 4 - 2, 0, 0);
			tab.cameo = Ui<Image>("Cameo", tab.transform);
			tab.slotWeapon = Ui<RectTransform>("Weapon", tab.transform).gameObject;
			tab.slotItem = Ui<RectTransform>("Item", tab.transform).gameObject;
			squad.charTabs[i] = tab;
		}
		return squad;
	}

	static GameObject ShopWindow()
	{
		MainShopSystem shop = new GameObject("Window Shop").AddComponent<MainShopSystem>();
		shop.confirmPurchaseWindow = new GameObject("ConfirmPurchase").AddComponent<WindowConfirmPurchase>();
		// The purchase confirmation starts hidden; one test opens it by hand to check it closes
		// first.
		shop.confirmPurchaseWindow.gameObject.SetActive(false);
		return shop.gameObject;
	}

	static bool[] Open(ManagementSystem hub)
	{
		// One flag per window, in the order the windows were passed to Hub.
		return hub.windows.Select(w => w.activeSelf).ToArray();
	}

	[Fact]
	public void HubTabsSwitchWindowsAndTheChosenStageLoads()
	{
		// Scenes must be registered by name before the stage can be loaded.
		SceneManager.SetBuildScenes("Management Scene", "Desert Stage");
		FrontEndTests.Data(data =>
		{
			data.playerData.money = 700;
			data.currentSquad = new List<GameObject> { FrontEndTests.Hero("Ranger"), FrontEndTests.Hero("Medic") };
		});
		// The squad window gets no camera because this test does no dragging.
		ManagementSystem hub = Hub(MapWindow(), SquadWindow(null).gameObject, ShopWindow());
		Assert.Equal(new[] { true, false, false }, Open(hub));
		Assert.Equal("$ 700", hub.moneyText.text);

		hub.openSquadManagement();
		Assert.Equal(new[] { false, true, false }, Open(hub));
		hub.openShop();
		Assert.Equal(new[] { false, false, true }, Open(hub));
		hub.openMap();
		Assert.Equal(new[] { true, false, false }, Open(hub));

		hub.askToLoadStage("Desert Stage");
		Assert.True(hub.stageLoadPopup.activeSelf);
		// The load is checked after a frame, when the new active scene is in place.
		hub.loadCombatStage();
		Host.Frame();
		Assert.Equal("Desert Stage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LeavingTheShopFirstClosesAnOpenPurchaseAndADeclinedStageGivesTheMapBack()
	{
		SceneManager.SetBuildScenes("Management Scene", "SquadSetup_Desert");
		FrontEndTests.Data();
		GameObject shop = ShopWindow();
		ManagementSystem hub = Hub(MapWindow(), shop);
		hub.openShop();
		GameObject purchase = shop.GetComponent<MainShopSystem>().confirmPurchaseWindow.gameObject;
		purchase.SetActive(true);

		// With a purchase open, the first openMap only closes the purchase and leaves the shop
		// showing; the second call switches to the map.
		hub.openMap();
		Assert.Equal(new[] { false, true }, Open(hub));
		Assert.False(purchase.activeSelf);
		hub.openMap();
		Assert.Equal(new[] { true, false }, Open(hub));

		// Asking to load a stage deactivates the map window, and declining the popup hands it
		// back.
		hub.askToLoadStage("Desert Stage");
		Assert.False(hub.windows[0].GetComponent<ManagementWindow>().activated);
		hub.disableLoadStagePopup();
		Assert.False(hub.stageLoadPopup.activeSelf);
		Assert.True(hub.windows[0].GetComponent<ManagementWindow>().activated);

		// A MainManagement button loads the squad setup scene, expected under the name
		// "SquadSetup_Desert".
		new GameObject("Squad Setup Button").AddComponent<MainManagement>().LoadSquadSetupScene();
		Host.Frame();
		Assert.Equal("SquadSetup_Desert", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void OptionsShowThePauseMenuAndHoldTheWindowUntilReturn()
	{
		FrontEndTests.Data();
		ManagementSystem hub = Hub(MapWindow());
		ManagementWindow map = hub.windows[0].GetComponent<ManagementWindow>();

		// Pressing options shows the pause object, popup and menu together and holds the open
		// window until setPause(false) releases it.
		hub.pressedGameoptions();
		PausePopup pause = GeneralHud.instance.pausePopup;
		Assert.True(pause.gameObject.activeSelf && pause.pausePopup.activeSelf && pause.menuPopup.activeSelf);
		Assert.False(map.activated);
		pause.setPause(false);
		Assert.True(map.activated);

		// Console output is captured to see whether "Application.Quit" is written, and restored
		// before the asserts so a failing assert leaves it untouched.
		System.IO.TextWriter stdout = System.Console.Out, log = new System.IO.StringWriter();
		System.Console.SetOut(log);
		// The confirm step needs a button to select; it must only show sureToExit, while
		// commitExitApp is what writes the quit line.
		pause.selectOnConfirmToExit = pause.firstToSelect;
		pause.confirmExitApp();
		string confirmed = log.ToString();
		pause.commitExitApp();
		System.Console.SetOut(stdout);
		Assert.True(pause.sureToExit.activeSelf);
		Assert.DoesNotContain("Application.Quit", confirmed);
		Assert.Contains("Application.Quit", log.ToString());
	}

	// the squad tab opened on a squad of two (the first carrying an M16 and an Armor) and two spare weapons and a Stimpack, seen by an orthographic camera
	static SquadManagementSystem Squad()
	{
		FrontEndTests.Data(data =>
		{
			data.currentSquad = new List<GameObject> { FrontEndTests.Hero("Ranger"), FrontEndTests.Hero("Medic") };
			data.currentWeapons[0] = Item("Weapons", "M16", ItemID.ItemType.weapon);
			data.playerWeapons = new List<GameObject> {
				Item("Weapons", "Pistol", ItemID.ItemType.weapon), Item("Weapons", "Rifle", ItemID.ItemType.weapon) };
			data.currentEquipment[0] = Item("Equipment", "Armor", ItemID.ItemType.equipment);
			data.playerEquipment = new List<GameObject> { Item("Equipment", "Stimpack", ItemID.ItemType.equipment) };
		});
		// The camera at z = -10 looks along +z with no perspective, so WorldToScreenPoint maps the
		// tab positions directly to mouse positions.
		Camera cam = new GameObject("Camera").AddComponent<Camera>();
		cam.orthographic = true;
		cam.transform.position = new Vector3(0, 0, -10);
		SquadManagementSystem squad = SquadWindow(cam);
		Hub(squad.gameObject);
		return squad;
	}

	static ItemDrag Thumb(SquadManagementSystem squad, string weapon)
	{
		// Single throws unless exactly one active thumbnail carries that item, so a copy left
		// behind after a move fails the test.
		return Object.FindObjectsOfType<ItemDrag>().Single(d => d.gameObject.activeInHierarchy && d.item.name == weapon);
	}

	// pointer down on the thumbnail, the mouse moves to the point, pointer up
	static void Drag(SquadManagementSystem squad, ItemDrag thumb, Vector3 to)
	{
		squad.getDragStart(thumb.gameObject);
		// One frame with the mouse over the target lets the squad screen follow the pointer before
		// the drop is handled.
		Input.mousePosition = squad.cam.WorldToScreenPoint(to);
		Host.Frame();
		squad.getDragOff(thumb.gameObject);
	}

	[Fact]
	public void AWeaponDraggedFromTheShelfOntoASoldierLeavesTheInventory()
	{
		SquadManagementSystem squad = Squad();
		ManagementCharTab medic = squad.charTabs[1];
		// The cameo sprite comes from the hero, named "Medic cameo".
		Assert.Equal("Medic cameo", medic.cameo.sprite.name);
		Assert.Equal(new[] { "Pistol", "Rifle" }, squad.WeaponsInventoryTab.GetComponentsInChildren<ItemDrag>().Select(d => d.descText.text));

		ItemDrag pistol = Thumb(squad, "Pistol");
		// Dropping the pistol on the medic moves the thumbnail under the medic's weapon slot and
		// takes the pistol out of the spare weapons.
		Drag(squad, pistol, medic.transform.position);

		Assert.Equal("Pistol", medic.getWeapon().name);
		Assert.Same(medic.slotWeapon.transform, pistol.transform.parent);
		Assert.Equal(new[] { "Rifle" }, GameData.getPlayerWeaponList().Select(w => w.name));
	}

	[Fact]
	public void EquipmentShowsOnItsShelfAndTabsAndWhatIsDraggedIsKept()
	{
		SquadManagementSystem squad = Squad();
		ManagementCharTab medic = squad.charTabs[1];
		Assert.Equal("Armor", squad.charTabs[0].getItem().name);
		Assert.Same(squad.charTabs[0].slotItem.transform, Thumb(squad, "Armor").transform.parent);
		Assert.Equal(new[] { "Stimpack" }, squad.ItemsInventoryTab.GetComponentsInChildren<ItemDrag>().Select(d => d.descText.text));

		// Worked case: current equipment starts as [Armor, empty]; the Stimpack to the medic gives
		// [Armor, Stimpack], then the Armor onto the armed medic swaps to [Stimpack, Armor], and
		// the shelf ends empty.
		Drag(squad, Thumb(squad, "Stimpack"), medic.transform.position);
		Drag(squad, Thumb(squad, "Armor"), medic.transform.position);
		Assert.Equal(new[] { "Stimpack", "Armor" }, GameData.getCurrentEquipmentList().Take(2).Select(e => e.name));
		Assert.Empty(GameData.getPlayerEquipmentList());
	}

	[Fact]
	public void AWeaponDroppedOnAnArmedSoldierSwapsAndOneDroppedNowhereGoesBack()
	{
		SquadManagementSystem squad = Squad();
		ManagementCharTab ranger = squad.charTabs[0], medic = squad.charTabs[1];
		// Trace: the M16 goes to the medic and back to the ranger, leaving the ranger armed, then
		// the Pistol arms the medic, leaving only the Rifle spare.
		Drag(squad, Thumb(squad, "M16"), medic.transform.position);
		Drag(squad, Thumb(squad, "M16"), ranger.transform.position);
		Drag(squad, Thumb(squad, "Pistol"), medic.transform.position);

		// Dropping the Rifle on the armed medic swaps them: the medic holds the Rifle and the
		// Pistol returns to the spare list.
		Drag(squad, Thumb(squad, "Rifle"), medic.transform.position);
		Assert.Equal("Rifle", medic.getWeapon().name);
		Assert.Equal(new[] { "Pistol" }, GameData.getPlayerWeaponList().Select(w => w.name));

		ItemDrag pistol = Thumb(squad, "Pistol");
		Vector3 shelf = pistol.transform.position;
		// A drop above both tabs lands nowhere, so the pistol goes back to its shelf parent and
		// position and no list changes.
		Drag(squad, pistol, new Vector3(0, 3, 0));
		Assert.Same(squad.WeaponsInventoryTab.transform, pistol.transform.parent);
		Assert.Equal(shelf, pistol.transform.position);
		Assert.Equal(new[] { "Pistol" }, GameData.getPlayerWeaponList().Select(w => w.name));
		Assert.Equal(new[] { "M16", "Rifle" }, GameData.getCurrentWeaponList().Take(2).Select(w => w.name));
	}

	static UpgradePack Pack(string name, params GameObject[] items)
	{
		// Each item gets an icon named after it so the cards' images can be checked; the enemy
		// side stays empty.
		UpgradePack pack = new GameObject(name).AddComponent<UpgradePack>();
		pack.PlayerPack = items.Select(i => i.GetComponent<ItemID>()).ToList();
		pack.EnemyPack = new List<ItemID>();
		foreach (ItemID item in pack.PlayerPack)
			item.icon = new Sprite { name = item.name + " icon" };
		return pack;
	}

	static UpgradeSelectTemp UpgradeWindow()
	{
		UpgradeSelectTemp window = new GameObject("Window Upgrade").AddComponent<UpgradeSelectTemp>();
		// The first pack holds one rifle; the second holds one item of each of four types, to
		// check routing by type.
		window.packs = new List<UpgradePack> {
			Pack("Assault Pack", Item("Weapons", "Rifle", ItemID.ItemType.weapon)),
			Pack("Support Pack", Item("Weapons", "Shotgun", ItemID.ItemType.weapon), Item("Consumables", "Mine", ItemID.ItemType.consumable),
				Item("Equipment", "Armor", ItemID.ItemType.equipment), Item("turrets/weaponModules", "Mortar", ItemID.ItemType.turretUnlock)) };
		window.bt1 = Ui<OptionCard>("Card1", window.transform);
		window.bt2 = Ui<OptionCard>("Card2", window.transform);
		foreach (OptionCard card in new[] { window.bt1, window.bt2 })
		{
			card.txt = Ui<Text>("Name", card.transform);
			card.img = Ui<Image>("Icon", card.transform);
		}
		return window;
	}

	[Fact]
	public void ThePickedUpgradePackIsGrantedAndTheMapOpens()
	{
		FrontEndTests.Data();
		UpgradeSelectTemp upgrade = UpgradeWindow();
		ManagementSystem hub = Hub(upgrade.gameObject, MapWindow());
		Assert.Equal("Assault Pack", upgrade.bt1.txt.text);
		// A card shows its pack's name and the icon of the pack's first item.
		Assert.Equal("Shotgun icon", upgrade.bt2.img.sprite.name);

		// Index 1 picks the second pack, so each of its four items lands in its own list;
		// afterwards the upgrade window closes and the map opens.
		upgrade.PurchaseUpgrade(1);

		Assert.Equal(new[] { "Shotgun" }, GameData.getPlayerWeaponList().Select(w => w.name));
		Assert.Equal("Mine", GameData.getPickups()[0].name);
		Assert.Equal(new[] { "Armor" }, GameData.getPlayerEquipmentList().Select(w => w.name));
		Assert.Equal(new[] { "Mortar" }, GameData.getPlayerTurretsList().Select(w => w.name));
		Assert.Equal(new[] { false, true }, Open(hub));
	}

	[Fact]
	public void TheUpgradeChoiceIsSkippedWhileTheTrayStillHoldsItems()
	{
		// Three consumables already in the tray; with them the hub is expected to open the map
		// straight away and leave the upgrade window closed.
		GameObject[] kit = new[] { "Grenade", "Mine", "Medkit" }.Select(n => Item("Consumables", n, ItemID.ItemType.consumable)).ToArray();
		FrontEndTests.Data(data => data.playerConsumables = kit.ToList());
		ManagementSystem hub = Hub(UpgradeWindow().gameObject, MapWindow());
		Assert.Equal(new[] { false, true }, Open(hub));
	}
}
