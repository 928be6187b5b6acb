// The start: does the host's part for the game's boot. It gives the build scenes, builds each scene's objects in code
// when the scene loads (Unity would read them from the scene files, which this project does not hold), runs frames and
// picks "New Game" on the load-game screen as a player would, or the save that its argument names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

static class Program
{
	static int Main(string[] args)
	{
		// The optional first argument names a save to load; without one the run looks for the
		// entry whose address is the empty string.
		string save = args.Length > 0 ? args[0] : null;
		// The order here fixes the build indices, so LoadScene(0) below starts with Intro. The
		// handler matches these scenes by name, which is the file name without folder or
		// extension.
		SceneManager.SetBuildScenes("Assets/Scenes/Intro.unity", "Assets/Scenes/LoadGame.unity", "Assets/Scenes/World.unity", "Assets/Scenes/Section1.unity");
		// Runs on every scene load, so the objects of a scene are built again each time that scene
		// is loaded.
		SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (scene.name == "Intro")
				Intro();
			else if (scene.name == "LoadGame")
				LoadGame();
			else if (scene.name == "World")
				World();
			else if (scene.name == "Section1")
				Section();
		};
		SceneManager.LoadScene(0);

		// Waits up to 20 seconds (1200 frames) for the screen's static instance and at least one
		// active file entry; both must hold, since the entry is looked up right after.
		if (!RunUntil(() => LoadGameScreen.instance != null && Files().Count > 0, 20))
			return Fail("the load-game screen did not list its files");
		// First match wins; a named save matches with or without its extension, so "slot1" finds
		// an entry whose address is "slot1" or "slot1.dat".
		LoadGameButton file = Files().FirstOrDefault(f => save == null ? f.address == string.Empty : f.address == save || f.address == save + ".dat");
		if (file == null)
			return Fail("no save named " + save + " in " + Application.persistentDataPath);
		// Fires the entry's click listeners as a click would; one frame then lets the screen react
		// before the confirm window is answered.
		file.GetComponent<Button>().onClick.Invoke();
		Host.Frame();
		// Takes the first Button under the confirm window, which in the scene built by LoadGame is
		// the "Yes" button wired to screen.loadGame.
		LoadGameScreen.instance.AreYouSureWindow.GetComponentInChildren<Button>().onClick.Invoke();
		// Up to 60 seconds (3600 frames) for the load to set GameData.gameFullyLoaded.
		if (!RunUntil(() => GameData.gameFullyLoaded, 60))
			return Fail("the world did not finish loading");

		string scenes = string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name));
		// Picks the .dat file written most recently; with none it is null and prints as nothing in
		// the report.
		string newest = new DirectoryInfo(Application.persistentDataPath).GetFiles("*.dat").OrderByDescending(f => f.LastWriteTime).Select(f => f.Name).FirstOrDefault();
		Console.WriteLine("Loaded scenes: " + scenes + "; location: " + Location.currentLocation.name + "; money: " + GameData.getPlayerMoney()
			+ "; saves in " + Application.persistentDataPath + " (newest: " + newest + ")");
		return 0;
	}

	/// <summary>
	/// Prints the reason and gives the exit code 1; Main returns 0 only after a full load.
	/// </summary>
	static int Fail(string why)
	{
		Console.WriteLine("Boot failed: " + why);
		return 1;
	}

	/// <summary>
	/// Counts 60 frames per second of the limit, so seconds 20 allows 1200 frames, and stops early
	/// once done holds. The last check also reports a condition that turned true on the final
	/// frame.
	/// </summary>
	static bool RunUntil(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
			Host.Frame();
		return done();
	}

	static List<LoadGameButton> Files()
	{
		// Keeps only entries whose own GameObject is active.
		return UnityEngine.Object.FindObjectsOfType<LoadGameButton>().Where(b => b.gameObject.activeSelf).ToList();
	}

	static T Ui<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		RectTransform rect = go.AddComponent<RectTransform>();
		go.transform.SetParent(parent, false);
		// A RectTransform always comes first so each UI object has one; when T is RectTransform
		// itself the cast returns it rather than adding a second, otherwise T is added beside it.
		return rect as T ?? go.AddComponent<T>();
	}

	// scene 0: the intro video
	static void Intro()
	{
		GameObject video = new GameObject("Video");
		video.AddComponent<VideoPlayer>().clip = new VideoClip { name = "intro", length = 3.0 };
		video.AddComponent<ZLVideoPlayer>();
	}

	// scene 1: the load-game screen, with GameData and the string table
	static void LoadGame()
	{
		// GameData starts with empty lists and four weapon slots, so code that reads them finds no
		// null collections.
		GameData data = new GameObject("GameData").AddComponent<GameData>();
		data.playerData = new PlayerData();
		data.currentWeapons = new GameObject[4];
		data.weaponsOnSale = new List<GameObject>();
		data.consumablesOnSale = new List<GameObject>();
		data.turretsOnSale = new List<GameObject>();
		data.playerTurrets = new List<GameObject>();
		data.turretSavedData = new List<TurretSavedData>();
		new GameObject("StringMap").AddComponent<StringMap>();
		new GameObject("EventSystem").AddComponent<EventSystem>();

		GameObject root = new GameObject("LoadGameScreen");
		root.AddComponent<AudioSource>();
		LoadGameScreen screen = root.AddComponent<LoadGameScreen>();
		screen.blinkAnimator = root.AddComponent<Animator>();
		screen.rectHolder = Ui<RectTransform>("Files", root.transform);
		// The one file entry is built under rectHolder and given to the screen as loadGameRef.
		LoadGameButton file = Ui<LoadGameButton>("File", screen.rectHolder);
		file.txt = Ui<Text>("Name", file.transform);
		file.locationText = Ui<Text>("Location", file.transform);
		file.playtimeText = Ui<Text>("PlayTime", file.transform);
		file.lastPlayText = Ui<Text>("LastPlay", file.transform);
		file.charThumbRef = Ui<Image>("Cameo", file.transform);
		file.gameObject.AddComponent<Button>().onClick.AddListener(file.loadGame);
		screen.loadGameRef = file;
		AreYouSureToLoadWindow sure = Ui<AreYouSureToLoadWindow>("AreYouSure", root.transform);
		sure.questionText = Ui<Text>("Question", sure.transform);
		sure.locationText = Ui<Text>("Location", sure.transform);
		sure.playtimeText = Ui<Text>("PlayTime", sure.transform);
		// The only Button under the confirm window, which the boot run relies on when it answers
		// the window.
		Ui<Button>("Yes", sure.transform).onClick.AddListener(screen.loadGame);
		screen.AreYouSureWindow = sure.gameObject;
	}

	// scene 2: the world's main scene
	static void World()
	{
		DD_WorldManager world = new GameObject("WorldManager").AddComponent<DD_WorldManager>();
		// Plain objects whose names match the build scenes "World" and "Section1"; updateList runs
		// only after both are set.
		world.MainSceneRef = new UnityEngine.Object { name = "World" };
		world.worldSectionObjs = new[] { new UnityEngine.Object { name = "Section1" } };
		world.updateList();
		GeneralHud hud = new GameObject("GeneralHud").AddComponent<GeneralHud>();
		hud.fader = Ui<Image>("Fader", hud.transform);
	}

	// scene 3: one world section with one location on a small terrain, the player's truck parked there
	static void Section()
	{
		WorldSection section = new GameObject("Section1").AddComponent<WorldSection>();
		GameObject camp = new GameObject("Camp");
		camp.transform.SetParent(section.transform);
		Location location = camp.AddComponent<Location>();
		GameObject terrain = new GameObject("Terrain");
		terrain.transform.SetParent(camp.transform);
		terrain.layer = LayerMask.NameToLayer("Terrain");
		// A 16 by 1 by 16 box on the "Terrain" layer serves as the location's ground.
		terrain.AddComponent<BoxCollider>().size = new Vector3(16, 1, 16);
		GameObject stage = new GameObject("Camp Stage");
		stage.transform.SetParent(camp.transform);
		stage.AddComponent<TilemapData>();
		stage.AddComponent<SS_LocationBase>();
		// The section's single location entry points at the Camp location built above.
		section.locationData = new[] { new LocationData { location = location } };
		new GameObject("Truck").AddComponent<MapPlayerVehicle>().transform.SetParent(camp.transform);
	}
}
