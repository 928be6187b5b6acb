/*
 * Runs the boot flow end to end against save files in a temporary folder. The load screen lists
 * the saves, a chosen file is confirmed, and the world scenes load until GameData reports the game
 * fully loaded. Game fills Resources with the hero, item and truck prefabs and registers a
 * sceneLoaded handler that fills each build scene with its objects, then loads LoadGame. Restart
 * clears the statics the tests rely on but keeps the folder, so a second Game call sees the saves
 * the first run wrote. Dispose deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The boot flow: load screen (J3), saves (J4), the world booted from a save (J5).
public class FrontEndTests : IDisposable
{
	public FrontEndTests()
	{
		// Each test gets its own empty save folder, which lets the tests count and read the .dat
		// files written there.
		Application.persistentDataPath = Directory.CreateTempSubdirectory("saves").FullName;
		Restart();
	}

	public void Dispose()
	{
		Directory.Delete(Application.persistentDataPath, true);
		Application.persistentDataPath = null;
	}

	// the game quits and starts again: the save files stay
	static void Restart()
	{
		// Clears the statics that hold the previous run's singletons, current location, vehicle
		// and world mode, plus the game-over lock, so the next Game call starts without stale
		// instances.
		Host.Reset();
		GameData.instance = null;
		GameData.gameFullyLoaded = false;
		StringMap.instance = null;
		LoadGameScreen.instance = null;
		DD_WorldManager.instance = null;
		WorldSection.currentSection = null;
		Location.currentLocation = null;
		MapPlayerVehicle.currentVehicle = null;
		MapPlayerVehicle.worldMode = false;
		GeneralHud.instance = null;
		GameHud.instance = null;
		CombatHud.instance = null;
		WorldTravelSystem.resetGameOverLock();
	}

	// ---- what the scenes and the Resources folders hold ----

	internal static T Ui<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		RectTransform rect = go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		// Asking for RectTransform returns the one just added; any other component type is added
		// on top of it.
		return rect as T ?? go.AddComponent<T>();
	}

	internal static GameObject Item(string folder, string name, ItemID.ItemType type)
	{
		GameObject go = Host.Asset(name);
		go.AddComponent<ItemID>().itemType = type;
		// Registered under GameData/<folder>/<name>, the same path Load reads back.
		Resources.Add("GameData/" + folder + "/" + name, go);
		return go;
	}

	internal static GameObject Hero(string name)
	{
		GameObject go = Host.Asset(name);
		go.AddComponent<DutyCommando>().cameo = new[] { new Sprite { name = name + " cameo" } };
		Resources.Add("GameData/Heroes/" + name, go);
		return go;
	}

	internal static GameData Data(Action<GameData> inspector = null)
	{
		GameObject go = new GameObject("GameData");
		// GameData is built inactive so the inspector can fill its lists before the component
		// wakes.
		go.SetActive(false);
		GameData data = go.AddComponent<GameData>();
		data.weaponsOnSale = new List<GameObject>();
		data.consumablesOnSale = new List<GameObject>();
		data.turretsOnSale = new List<GameObject>();
		data.playerTurrets = new List<GameObject>();
		data.turretSavedData = new List<TurretSavedData>();
		data.playerData = new PlayerData();
		if (inspector != null)
			inspector(data);
		go.SetActive(true);
		return data;
	}

	static LoadGameScreen LoadScreen()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("StringMap").AddComponent<StringMap>();
		GameObject root = new GameObject("LoadGameScreen");
		// The screen, its single File button and the confirm window are all wired while the root
		// is inactive, then switched on together.
		root.SetActive(false);
		root.AddComponent<AudioSource>();
		LoadGameScreen screen = root.AddComponent<LoadGameScreen>();
		screen.blinkAnimator = root.AddComponent<Animator>();
		screen.rectHolder = Ui<RectTransform>("Files", root.transform);
		LoadGameButton file = Ui<LoadGameButton>("File", screen.rectHolder);
		file.gameObject.AddComponent<Button>();
		file.txt = Ui<Text>("Name", file.transform);
		file.locationText = Ui<Text>("Location", file.transform);
		file.playtimeText = Ui<Text>("PlayTime", file.transform);
		file.lastPlayText = Ui<Text>("LastPlay", file.transform);
		file.charThumbRef = Ui<Image>("Cameo", file.transform);
		screen.loadGameRef = file;
		screen.AreYouSureWindow = Ui<RectTransform>("AreYouSure", root.transform).gameObject;
		AreYouSureToLoadWindow sure = screen.AreYouSureWindow.AddComponent<AreYouSureToLoadWindow>();
		sure.questionText = Ui<Text>("Question", sure.transform);
		sure.locationText = Ui<Text>("Location", sure.transform);
		sure.playtimeText = Ui<Text>("PlayTime", sure.transform);
		root.SetActive(true);
		return screen;
	}

	/// <summary>
	/// Each location gets a mesh and a child stage holding a TilemapData and an SS_LocationBase.
	/// </summary>
	static Location Place(string name, Transform section)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(section);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshFilter>();
		Location location = go.AddComponent<Location>();
		GameObject stage = new GameObject(name + " Stage");
		stage.transform.SetParent(go.transform);
		stage.AddComponent<TilemapData>();
		stage.AddComponent<SS_LocationBase>();
		return location;
	}

	static GameObject Load(string path)
	{
		return Resources.Load("GameData/" + path) as GameObject;
	}

	// build scenes: the load screen (with GameData and its starting squad and kit), the world's main scene and its one
	// section (two locations; a truck parked at the first)
	static void Game()
	{
		foreach (string name in new[] { "Ranger", "Medic", "Sniper" })
			Hero(name);
		foreach (string name in new[] { "Rifle", "Shotgun", "Pistol" })
			Item("Weapons", name, ItemID.ItemType.weapon);
		foreach (string name in new[] { "Armor", "Stimpack" })
			Item("Equipment", name, ItemID.ItemType.equipment);
		foreach (string name in new[] { "Grenade", "Mine", "Medkit" })
			Item("Consumables", name, ItemID.ItemType.consumable);
		GameObject truck = Host.Asset("Truck");
		truck.AddComponent<MapPlayerVehicle>();
		Resources.Add("GameData/vehicles/Truck", truck);

		// The build list names scenes by path, while the sceneLoaded handler matches them by the
		// bare names LoadGame, World and Section1.
		SceneManager.SetBuildScenes("Assets/Scenes/LoadGame.unity", "Assets/Scenes/World.unity", "Assets/Scenes/Section1.unity");
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == "LoadGame")
			{
				Data(data =>
				{
					// New-game state: two of the three heroes in the squad, two weapons in the
					// four hand slots with a pistol in reserve, one armor, a stimpack in reserve
					// and three consumables.
					data.currentSquad = new List<GameObject> { Load("Heroes/Ranger"), Load("Heroes/Medic") };
					data.totalRooster = new List<GameObject> { Load("Heroes/Ranger"), Load("Heroes/Medic"), Load("Heroes/Sniper") };
					data.currentWeapons = new[] { Load("Weapons/Rifle"), Load("Weapons/Shotgun"), null, null };
					data.playerWeapons = new List<GameObject> { Load("Weapons/Pistol") };
					data.currentEquipment = new[] { Load("Equipment/Armor"), null, null, null };
					data.playerEquipment = new List<GameObject> { Load("Equipment/Stimpack") };
					data.playerConsumables = new List<GameObject> { Load("Consumables/Grenade"), Load("Consumables/Mine"), Load("Consumables/Medkit") };
				});
				LoadScreen();
			}
			else if (scene.name == "World")
			{
				DD_WorldManager world = new GameObject("WorldManager").AddComponent<DD_WorldManager>();
				world.MainSceneRef = new UnityEngine.Object { name = "World" };
				world.worldSectionObjs = new[] { new UnityEngine.Object { name = "Section1" } };
				// The main scene and its one section are given as objects named after their scenes
				// before updateList is called.
				world.updateList();
				GeneralHud hud = new GameObject("GeneralHud").AddComponent<GeneralHud>();
				hud.fader = Ui<Image>("Fader", hud.transform);
			}
			else if (scene.name == "Section1")
			{
				WorldSection section = new GameObject("Section1").AddComponent<WorldSection>();
				section.locationData = new[] {
					new LocationData { location = Place("Camp", section.transform) },
					new LocationData { location = Place("Outpost", section.transform) } };
				// The truck sits under Camp, and the new-game test expects it to become the
				// current vehicle at the Camp location.
				new GameObject("Truck").AddComponent<MapPlayerVehicle>().transform.SetParent(section.locationData[0].location.transform);
			}
		};
		SceneManager.LoadScene("LoadGame");
		Host.Frame();
	}

	// the player picks a file of the load screen and confirms; the world boots from it
	static void Boot(int file)
	{
		// One second lets the load screen fill its list before a file is picked; the 0.2 seconds
		// let the confirm window open before Submit.
		Host.Run(1);
		Files()[file].loadGame();
		Host.Run(0.2f);
		Press("Submit");
		Assert.True(RunUntil(() => GameData.gameFullyLoaded));
	}

	static void Press(string button)
	{
		Input.SetButton(button, true);
		Host.Frame();
		Input.SetButton(button, false);
		Host.Frame();
	}

	static bool RunUntil(Func<bool> done, float seconds = 10)
	{
		// Steps at most seconds*60 frames and stops early once done holds; with the default 10
		// that is up to 600 frames. The result is done() checked once more, so a condition met on
		// the last frame still counts.
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Host.Frame();
		return done();
	}

	static List<LoadGameButton> Files()
	{
		// Only active buttons, ordered by index, so index 0 is New Game and the saves follow it.
		return UnityEngine.Object.FindObjectsOfType<LoadGameButton>().Where(b => b.gameObject.activeSelf).OrderBy(b => b.index).ToList();
	}

	[Fact]
	public void NewGameFromTheLoadScreenWritesASaveAndBootsTheWorld()
	{
		Game();
		Host.Run(1);
		List<LoadGameButton> files = Files();
		// With an empty save folder the screen shows only New Game.
		Assert.Equal("New Game", files.Single().txt.text);

		files[0].loadGame();
		Host.Run(0.2f);
		Assert.Equal("Start a new game?", LoadGameScreen.instance.AreYouSureWindow.GetComponent<AreYouSureToLoadWindow>().questionText.text);
		Press("Submit");

		// Confirming has already written one save file whose name starts with an underscore before
		// the world finishes loading.
		Assert.Single(Directory.GetFiles(Application.persistentDataPath, "_*.dat"));
		Assert.True(RunUntil(() => GameData.gameFullyLoaded));
		Assert.True(SceneManager.GetSceneByName("Section1").isLoaded);
		Assert.Equal("Camp", Location.currentLocation.name);
		Assert.Equal("Truck", MapPlayerVehicle.currentVehicle.name);
		Assert.True(GeneralHud.instance.fader.gameObject.activeSelf);
	}

	static string[] Names(IEnumerable<GameObject> objects)
	{
		// Empty slots show as the string null, so arrays with gaps compare element by element.
		return objects.Select(o => o == null ? "null" : o.name).ToArray();
	}

	[Fact]
	public void AGameSavedInTheWorldLoadsBackWithItsMoneySquadKitAndPlace()
	{
		Game();
		Boot(0);
		// Changes the save must keep: money, a second Shotgun in reserve, the Outpost as location,
		// marked complete so the save goes to the slot rather than temp.dat, a consumable quantity
		// and a moved truck.
		GameData.addPlayerMoney(500);
		GameData.addToPlayerWeaponTray(Load("Weapons/Shotgun"));
		Location outpost = WorldSection.currentSection.getLocation("Outpost");
		WorldTravelSystem.enterLocation(outpost);
		outpost.setLocationComplete(false);
		// After booting, Grenade and Mine already sit in the quick slots, so this quantity of 7
		// lands on the Medkit, the one consumable left in reserve.
		GameData.getPlayerConsumablesList()[0].GetComponent<ItemID>().quantity = 7;
		MapPlayerVehicle.currentVehicle.transform.position = new Vector3(5, 0, 2);
		GameData.saveCurrentGame();

		Restart();
		Game();
		Host.Run(1);
		// Files()[1] is the first save, listed after New Game.
		LoadGameButton file = Files()[1];
		Assert.Equal("File 1", file.txt.text);
		Assert.Equal(StringMap.getText("Outpost"), file.locationText.text);
		// Each hero of the roster shows its cameo on the save button, in roster order.
		Assert.Equal(new[] { "Ranger cameo", "Medic cameo", "Sniper cameo" },
			file.GetComponentsInChildren<Image>().Where(i => i.gameObject.activeSelf).Select(i => i.sprite.name));
		Boot(1);

		GameData data = GameData.instance;
		Assert.Equal(500, GameData.getPlayerMoney());
		Assert.Equal("Outpost", Location.currentLocation.name);
		Assert.Equal(new[] { "Ranger", "Medic" }, Names(data.currentSquad));
		Assert.Equal(new[] { "Ranger", "Medic", "Sniper" }, Names(data.totalRooster));
		Assert.Equal(new[] { "Rifle", "Shotgun", "null", "null" }, Names(data.currentWeapons));
		Assert.Equal(new[] { "Pistol", "Shotgun" }, Names(data.playerWeapons));
		Assert.Equal(new[] { "Armor", "null", "null", "null" }, Names(data.currentEquipment));
		Assert.Equal(new[] { "Stimpack" }, Names(data.playerEquipment));
		Assert.Equal(new[] { "Grenade", "Mine" }, Names(data.currentPickupItems));
		Assert.Equal(new[] { "Medkit" }, Names(data.playerConsumables));
		Assert.Equal(7, data.playerConsumables[0].GetComponent<ItemID>().quantity);
		// The loaded quick-slot item is a different object from the Resources prefab.
		Assert.NotSame(Load("Consumables/Grenade"), data.currentPickupItems[0]);
		Assert.Equal(new Vector3(5, 0, 2), MapPlayerVehicle.currentVehicle.transform.position);
	}

	// the in-stage hud's money and save warning
	internal static GameHud Hud()
	{
		GameObject go = new GameObject("GameHud");
		// The hud is wired while inactive; its save warning starts switched off, so the tests can
		// see it turn on.
		go.SetActive(false);
		GameHud hud = go.AddComponent<GameHud>();
		hud.charHud = Ui<RectTransform>("CharHud", hud.transform);
		hud.objectiveRef = new GameObject("Objective");
		hud.itemFoundPopupRef = new GameObject("ItemFound");
		hud.moneyText = Ui<Text>("Money", hud.transform);
		hud.saveWarning = new GameObject("SaveWarning");
		hud.saveWarning.SetActive(false);
		go.SetActive(true);
		return hud;
	}

	static PlayerData Saved(string file)
	{
		// Reads a save back with BinaryFormatter, so the test checks PlayerData exactly as it was
		// written.
		using (FileStream stream = File.OpenRead(Path.Combine(Application.persistentDataPath, file)))
			return (PlayerData)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream);
	}

	[Fact]
	public void SavingWhileTheLocationIsStillOnLineGoesToTheTempFileWithoutWarning()
	{
		Game();
		Boot(0);
		// After a new game the folder holds the single slot file the world booted from.
		string slot = Path.GetFileName(Directory.GetFiles(Application.persistentDataPath).Single());
		GameHud hud = Hud();
		GameData.addPlayerMoney(500);

		GameData.saveCurrentGame();
		// While the location is on line, the save goes to temp.dat, the slot keeps 0 money and no
		// warning shows.
		Assert.Equal(500, Saved("temp.dat").money);
		Assert.Equal(0, Saved(slot).money);
		Assert.False(hud.saveWarning.activeSelf);

		// Once the location is marked complete, the same call writes the slot and shows the
		// warning.
		Location.currentLocation.setLocationComplete(false);
		GameData.saveCurrentGame();
		Assert.Equal(500, Saved(slot).money);
		Assert.True(hud.saveWarning.activeSelf);
	}

	[Fact]
	public void TheSummaryOfASaveLeavesTheFileFreeToBeSavedOver()
	{
		Data(data => data.totalRooster = new List<GameObject> { Hero("Ranger") });
		GameData.saveDataAt("File", true);
		// The summary of the roster is read from File.dat.
		Assert.StartsWith("Rooster: Ranger", GameData.getGameFileResumee(Path.Combine(Application.persistentDataPath, "File.dat")));

		GameData.addPlayerMoney(500);
		// Saving over the same file again must still succeed and store the new 500.
		GameData.saveDataAt("File", true);
		Assert.Equal(500, Saved("File.dat").money);
	}

	[Fact]
	public void WhenThePlayerTruckIsDestroyedTheLastSaveLoadsAgain()
	{
		Game();
		Boot(0);
		GameData.addPlayerMoney(500);
		MapPlayerVehicle.currentVehicle.transform.position = new Vector3(5, 0, 7);
		Location.currentLocation.setLocationComplete(false);
		// The save holds 500 money, only the Pistol in reserve, Camp, and the truck at (5,0,7);
		// the changes after it are what the reload must undo.
		GameData.saveCurrentGame();
		GameData.decreasePlayerMoney(400);
		GameData.addToPlayerWeaponTray(Load("Weapons/Rifle"));
		MapPlayerVehicle.currentVehicle.transform.position = Vector3.zero;

		MapPlayerVehicle.currentVehicle.setKilled();
		// After the truck is killed, 3.5 seconds pass before the test waits for the reload to
		// finish loading.
		Host.Run(3.5f);
		Assert.True(RunUntil(() => GameData.gameFullyLoaded));

		Assert.Equal(500, GameData.getPlayerMoney());
		Assert.Equal(new[] { "Pistol" }, Names(GameData.getPlayerWeaponList()));
		Assert.Equal("Camp", Location.currentLocation.name);
		Assert.Equal(new Vector3(5, 0, 7), MapPlayerVehicle.currentVehicle.transform.position);
	}

	[Fact]
	public void OtherFilesBesideTheSavesNeitherNumberNorPlaceTheSaveButtons()
	{
		Game();
		Boot(0);
		Restart();
		string notes = Path.Combine(Application.persistentDataPath, "notes.txt");
		File.WriteAllText(notes, "not a save");
		// The notes file is dated an hour ahead, newer than the save, yet it is neither counted as
		// a save nor given a button.
		File.SetLastWriteTime(notes, DateTime.Now.AddHours(1));
		Game();
		Host.Run(1);

		LoadGameButton save = Files()[1];
		Assert.Equal("File 1", save.txt.text);
		// The first save sits one button height below New Game: its y is New Game's y minus its
		// own height.
		Assert.Equal(Files()[0].rectT.anchoredPosition.y - save.rectT.sizeDelta.y, save.rectT.anchoredPosition.y);
		save.loadGame();
		Host.Run(0.2f);
		// Cancel closes the confirm window and gives the selection back to the file button that
		// opened it.
		Press("Cancel");
		Assert.False(LoadGameScreen.instance.AreYouSureWindow.activeSelf);
		Assert.Same(save.gameObject, EventSystem.current.currentSelectedGameObject);
	}
}
