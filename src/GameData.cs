/*
 * Keeps the player's persistent game state in one surviving instance: inventory lists of prefabs,
 * squad and roster, money, installed turrets and map data, all mirrored into a serializable
 * PlayerData. Saving turns the live GameObject lists into lists of names in PlayerData, adds
 * world, location and mission progress, and writes the result with BinaryFormatter under
 * Application.persistentDataPath. Loading does the reverse, turning names back into prefabs
 * through Resources.Load. initGameCoroutine runs a world load in stages: it unloads the previous
 * scene if asked, waits for the world section and its locations, rebuilds the saved player
 * vehicle, then arms queued vehicles with their saved turrets. Most entry points are static and go
 * through instance, so Awake must have run before any of them is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;

public class GameData : MonoBehaviour {
	public static float difficultyLevel = 1;
	internal static float playerFuel = 100;
	/// <summary>
	/// The serializable record that is written to and read from disk; saveDataAt and
	/// updatePlayerData convert between it and the GameObject lists below.
	/// </summary>
	public PlayerData playerData;
	/// <summary>
	/// Holds unscaled seconds gathered by addToPlayTime; saveDataAt adds it to totalPlayTime and
	/// resets it, and initGameCoroutine sets it to zero once a load finishes.
	/// </summary>
	private float playTime = 0;
	public static GameData instance;
	/// <summary>
	/// A file name relative to persistentDataPath; several methods append ".dat" when it is
	/// missing, so after first use it normally ends with that extension.
	/// </summary>
	private string currentSaveName = "zeroFile";
	/// <summary>
	/// Vehicles that armVehicleTurrets has armed during this session; initGameCoroutine and
	/// processVehiclesQueue prune entries from it.
	/// </summary>
	internal List<MapPlayerVehicle> currentVehicles = new List<MapPlayerVehicle> ();
	/// <summary>
	/// Vehicles handed to registerVehicle while a section is loading; the list is emptied by
	/// processVehiclesQueue once the section is ready.
	/// </summary>
	private List<VehicleRegisterData> vehicleRegisterQueue = new List<VehicleRegisterData>();
	/// <summary>
	/// The three shop lists are saved as prefab names and reloaded from the same Resources folders
	/// as the owned items of each type.
	/// </summary>
	public List<GameObject> weaponsOnSale;
	public List<GameObject> consumablesOnSale;
	public List<GameObject> turretsOnSale;
	public static bool usingLoadedData;
	public static  float savedMoney;
	public static  int stageIndex = 0;
	public static  float waveLevel = 1;
	internal string currentMapNodeName;
	internal bool stageSucess;
	public List<MapLocationSaveData> savedMapLocations;
	internal static float travelTime = 0;	//time needed to cross the map to reach the location
	internal static bool isNight;

	/// <summary>
	/// Hero prefabs loaded from GameData/Heroes; both lists are saved by name, and null entries are
	/// skipped.
	/// </summary>
	public List<GameObject> totalRooster = new List<GameObject>();
	public static List<Vector3> savedSoldierPos;
	public List<GameObject> currentSquad = new List<GameObject>(3);
	public List<TurretSavedData> turretSavedData;
	/// <summary>
	/// Four fixed weapon slots; an empty slot is saved as the text "null", and updatePlayerData
	/// turns that text back into null.
	/// </summary>
	public GameObject[] currentWeapons = new GameObject[4];
	public List<GameObject> playerWeapons = new List<GameObject>();
	public GameObject[] currentEquipment = new GameObject[4];
	public List<GameObject> playerEquipment = new List<GameObject>();

	/// <summary>
	/// Two quick-use slots that hold instantiated consumable copies parented to this object;
	/// addToPlayerConsumablesTray fills these slots before it uses the playerConsumables overflow
	/// list.
	/// </summary>
	public GameObject[] currentPickupItems = new GameObject[2];
	public List<GameObject> playerConsumables = new List<GameObject>();
	public List<GameObject> playerTurrets;
	internal static bool gameFullyLoaded;
	private bool newTurretAdded;
	private bool newWeaponAdded;
	private bool newConsumableAdded;


	/// <summary>
	/// As a side effect, appends ".dat" to the stored save name, then checks whether that file
	/// exists in persistentDataPath; for example, "zeroFile" becomes "zeroFile.dat" before the
	/// check.
	/// </summary>
	public bool hasCheckpoint(){
		if (!instance.currentSaveName.Contains (".dat")){
			instance.currentSaveName+=".dat";
		}
		if (File.Exists (Application.persistentDataPath + "/" + instance.currentSaveName)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Deserializes a PlayerData from the given full path and hands it to loadFromGameFile, which
	/// replaces the live lists and starts a load that unloads the current scene; if the file is
	/// missing, only a console message is shown.
	/// </summary>
	public static void loadData(string address){//load game, at load menu
		if (File.Exists (address)) {
			ConsoleView.showText ("loading...");
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (address, FileMode.Open);
			instance.loadFromGameFile ((PlayerData) bf.Deserialize (file));
			file.Close ();
		} else {
			ConsoleView.showText ("load file does not exists");
		}
	}

	/// <summary>
	/// With null data, a fresh PlayerData is saved at once under "_" plus the hour and minute, so
	/// 9:05 gives "_95" and then "_95.dat"; newGame true skips capturing the world. With data, only
	/// the live lists are rebuilt, and no world load is started here.
	/// </summary>
	internal static void loadGameFromPlayerData(PlayerData currentPlayerData, string currentSaveName) {
		instance.currentSaveName = currentSaveName;
		instance.playerData = currentPlayerData;
		if (instance.playerData == null) {
			instance.playerData = new PlayerData ();
			instance.currentSaveName = string.Empty + "_"+System.DateTime.Now.Hour + "" +System.DateTime.Now.Minute;
			saveDataAt (string.Empty + instance.currentSaveName + "", true);
		} else {
			instance.updatePlayerData (instance.playerData);
		}
	}

	/// <summary>
	/// The order matters: updatePlayerData must set playerData first, because initGame reads
	/// playerData.startWorldName from that field.
	/// </summary>
	public void loadFromGameFile(PlayerData pd){//load game, from load menu
		updatePlayerData (pd);
		initGame(pd, true);
	}

	internal static void initGame(PlayerData playerData){
		initGame (playerData, false);
	}

	/// <summary>
	/// Falls back to instance.playerData when null; the instance overload it calls reads the
	/// playerData field, not this parameter.
	/// </summary>
	internal static void initGame(PlayerData playerData, bool unloadPrevious){
		if (playerData == null) {//this is done if we are using debug mode
			playerData = instance.playerData;
		}
		instance.initGame (unloadPrevious);
	}

	/// <summary>
	/// gameFullyLoaded is cleared before the coroutine starts, so other code can tell that a load
	/// is in progress; the coroutine loads startWorldName and places the player on the start
	/// location.
	/// </summary>
	private void initGame(bool unloadPrevious){//this makes things load a little better
		gameFullyLoaded = false;
		StartCoroutine (initGameCoroutine(unloadPrevious, playerData.startWorldName, true));
	}

	/// <summary>
	/// Meant to be called once per frame; it uses unscaled time, so time spent with timeScale at 0
	/// still counts.
	/// </summary>
	public static void addToPlayTime(){
		instance.playTime += Time.unscaledDeltaTime;
	}

	//used to keep the game playing smoothly
	private IEnumerator initGameCoroutine(bool unloadPrevious, string worldSectionName, bool initPlayerOnLocation) {
		// Walks backwards so RemoveAt keeps the remaining indexes valid, and drops every tracked
		// vehicle except the one currently driven.
		for (int i = currentVehicles.Count - 1; i >= 0; i--) {
			if (MapPlayerVehicle.currentVehicle != null && MapPlayerVehicle.currentVehicle == currentVehicles [i]) {
				continue;
			}
			currentVehicles.RemoveAt (i);
		}
		// allUnloaded is reset before the unload starts, so a true value left from an earlier
		// unload can't end the wait below early; the driven vehicle is also untracked and
		// destroyed here.
		if (unloadPrevious) {
			DD_WorldManager.instance.allUnloaded = false;
			DD_WorldManager.instance.unloadCurrentScene ();

			if (MapPlayerVehicle.currentVehicle != null) {
				for (int i = currentVehicles.Count - 1; i >= 0; i--) {
					if (MapPlayerVehicle.currentVehicle != null && MapPlayerVehicle.currentVehicle == currentVehicles [i]) {
						currentVehicles.RemoveAt (i);
					}
				}
				Destroy (MapPlayerVehicle.currentVehicle.gameObject);
			}
			while (!DD_WorldManager.instance.allUnloaded) {
				yield return null;
			}
		}

		if (initPlayerOnLocation) {
			DD_WorldManager.instance.loadWorldSectionByName (worldSectionName);
		} else {
			DD_WorldManager.instance.loadWorldSectionByName (worldSectionName);
		}

		// Waits in three stages: the section exists, the section reports allLoaded (updateList is
		// called each frame to advance it), and all its locations are awake.
		DD_WorldManager.load ();
		while (WorldSection.currentSection == null) {
			yield return null;
		}
		while (!WorldSection.currentSection.allLoaded) {
			WorldSection.currentSection.updateList ();
			yield return null;
		}
		while (!WorldSection.currentSection.allLocationsAwaken ()) {
			yield return null;
		}

		WorldSection.currentSection.updateList ();


		// When no start location was saved, the section's starting scene name is written into
		// playerData, so later saves keep it.
		if (playerData.startLocationName == string.Empty) {
			instance.playerData.startLocationName = WorldSection.currentSection.getStartingSceneName ();
		}
		Location loc;
		// Rebuilds the saved vehicle only when lastVehicle has a non-empty name. The prefab comes
		// from Resources "GameData/vehicles/<name>" and is parented under the start location. It
		// is then armed with its saved turrets, which also adds it to currentVehicles, moved to
		// its saved position, and made the main vehicle.
		if (initPlayerOnLocation && playerData.lastVehicle != null && playerData.lastVehicle.name!=string.Empty && playerData.lastVehicle.name!=null) {
			Debug.Log ("we're creating a new player vehicle, "+playerData.lastVehicle.name+" from savedata info");
			loc = WorldSection.currentSection.getLocation (playerData.startLocationName);
			GameObject initVeh = Instantiate (Resources.Load ("GameData/vehicles/"+playerData.lastVehicle.name, typeof(GameObject))) as GameObject;
			initVeh.name = playerData.lastVehicle.name;
			initVeh.transform.SetParent (loc.transform);
			initVeh.GetComponent<MapPlayerVehicle> ().originalLocation = playerData.lastVehicle.originalLocation;
			armVehicleTurrets (initVeh.GetComponent<MapPlayerVehicle> ());
			playerData.lastVehicle.reposition (initVeh);
			MapPlayerVehicle.initializeMainVehicle (initVeh.GetComponent<MapPlayerVehicle> ());
		} else {
			loc = WorldSection.currentSection.getLocation (playerData.startLocationName);
		}

		// Vehicles that locations registered during loading are armed only now, after the section
		// and the player vehicle exist.
		processVehiclesQueue ();
		if (initPlayerOnLocation) {
			loc.initWithGameLaunch ();
		}
		// gameFullyLoaded is set true only as the very last step, after PostLoad, the play-time
		// reset, the game-over lock reset and the HUD fade.
		WorldSection.currentSection.PostLoad ();
		playTime = 0;
		WorldTravelSystem.resetGameOverLock ();
		GeneralHud.setFadeOut ();
		gameFullyLoaded = true;

	}


	/// <summary>
	/// Tracks the vehicle and installs every saved turret whose vehicleData matches it, so a
	/// vehicle with several saved turrets gets each of them.
	/// </summary>
	private void armVehicleTurrets(MapPlayerVehicle vehicle){
		currentVehicles.Add (vehicle);
		for (int j = 0; j < playerData.installedTurretsList.Count; j++) {
			if (playerData.installedTurretsList [j].vehicleData.isTheSameAs (vehicle)){
				addTurretFromLoadgame (vehicle, playerData.installedTurretsList [j]);
			}
		}
	}

	internal static void registerEnemyCasualty() {
		instance.playerData.enemyCasualties ++;
	}

	/// <summary>
	/// Reuses the first turret slot for which RU.Dis between the slot's local position and the
	/// saved position is under 0.5, installs the saved module there and stops. If no slot
	/// qualifies, a new turret is added from the installed data.
	/// </summary>
	internal void addTurretFromLoadgame(MapPlayerVehicle vehicle, InstalledTurretData itd){
		for (int i = 0; i < vehicle.getNumTurrets (); i++) {
			if (RU.Dis (vehicle.geTurret (i).transform.localPosition, new Vector3 (itd.position.x, itd.position.y, itd.position.z)) < 0.5f) {
				SS_GarageWindow.addModuleFromInstalledData (vehicle.geTurret (i), itd, vehicle);
				return;
			}
		}
		SS_GarageWindow.addTurretFromInstalledData (itd, vehicle);
	}

	/// <summary>
	/// Switches to another section without unloading the current scene, without rebuilding the
	/// saved vehicle and without calling initWithGameLaunch.
	/// </summary>
	public void loadWorldSection(string worldSectionName){
		gameFullyLoaded = false;
		StartCoroutine (initGameCoroutine (false, worldSectionName, false));
	}

	/// <summary>
	/// Writes the location and the current section name into every vehiclesData entry that matches
	/// the vehicle, not only the first one.
	/// </summary>
	internal void updateVehicleToData(MapPlayerVehicle mpv, Location location) {
		for (int j = 0; j < playerData.vehiclesData.Count; j++) {
			if (playerData.vehiclesData [j].isTheSameAs (mpv)) {
				playerData.vehiclesData [j].currentLocation = location.name;
				playerData.vehiclesData [j].currentWorldSection = WorldSection.currentSection.name;
			}
		}
	}

	/// <summary>
	/// Singleton: the first instance persists across scene loads, and any later copy destroys its
	/// own GameObject and skips the setup below.
	/// </summary>
	private void Awake(){
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy (gameObject);
		}

		// Prefabs assigned in the inspector go through addToPlayerConsumablesTray, which stores
		// instantiated copies; the slots are cleared first, so an item is not merged into itself.
		if (instance == this) {
			GameObject firstPickup = null;
			GameObject oldPickup = null;
			if (currentPickupItems [0] != null) {
				firstPickup = currentPickupItems [0];//this flux is needed because we'll need to re-instantiane those objects
				currentPickupItems [0] = null;
			}
			if (currentPickupItems [1] != null) {
				oldPickup = currentPickupItems [1];//this flux is needed because we'll need to re-instantiane those objects
				currentPickupItems [1] = null;
			}
			if (firstPickup != null) {
				addToPlayerConsumablesTray (firstPickup);
			}
			if (oldPickup != null) {
				addToPlayerConsumablesTray (oldPickup);
			}

			// The list is copied and then cleared, so each entry is added again as an instance,
			// and duplicates merge by name into one stack.
			List<GameObject> remainingPlayerConsumables = new List<GameObject>();
			for (int i = 0; i < playerConsumables.Count; i++) {
				remainingPlayerConsumables.Add (playerConsumables[i]);
			}
			playerConsumables.Clear ();

			for (int i = 0; i < remainingPlayerConsumables.Count; i++) {
				addToPlayerConsumablesTray (remainingPlayerConsumables[i]);
			}
		}
	}

	internal static void loadGameFileFromAddress(string address){
		Debug.Log ("PORRA!");
	}

	/// <summary>
	/// Overwrites the current save name with a full capture of world, vehicle and mission state.
	/// </summary>
	internal static void saveCurrentGame() {	//called by war room
		Debug.Log ("asked to save game "+instance.currentSaveName);
		saveDataAt (instance.currentSaveName, false);
	}

	/// <summary>
	/// Stores fileCode as the current name, then rebuilds every name list in playerData from the
	/// live lists; each list is cleared just before it is refilled.
	/// </summary>
	public static void saveDataAt(string fileCode, bool newGame){
		instance.currentSaveName = fileCode;
		instance.playerData.currentSquad.Clear ();
		instance.playerData.onSale_weapons.Clear ();
		for (int i = 0; i < instance.weaponsOnSale.Count; i++) {
			instance.playerData.onSale_weapons.Add (instance.weaponsOnSale [i].name);
		}
		instance.playerData.onSale_consumables.Clear ();
		for (int i = 0; i < instance.consumablesOnSale.Count; i++) {
			instance.playerData.onSale_consumables.Add (instance.consumablesOnSale [i].name);
		}
		instance.playerData.onSale_turrets.Clear ();
		for (int i = 0; i < instance.turretsOnSale.Count; i++) {
			instance.playerData.onSale_turrets.Add (instance.turretsOnSale [i].name);
		}
		instance.playerData.turrets.Clear ();
		for (int i = 0; i < instance.playerTurrets.Count; i++) {
			instance.playerData.turrets.Add (instance.playerTurrets [i].name);
		}
		for (int i = 0; i < instance.currentSquad.Count; i++) {
			if (instance.currentSquad [i] != null) {
				instance.playerData.currentSquad.Add (instance.currentSquad [i].name);
			}
		}
		instance.playerData.currentRooster.Clear ();
		for (int i = 0; i < instance.totalRooster.Count; i++) {
			if (instance.totalRooster [i] != null) {
				instance.playerData.currentRooster.Add (instance.totalRooster [i].name);
			}
		}
		// Loops by the length of the PlayerData array and indexes the live array with the same i,
		// so the live array must be at least as long.
		for (int i = 0; i < instance.playerData.currentWeapons.Length; i++) {
			if (instance.currentWeapons [i] == null) {
				instance.playerData.currentWeapons [i] = "null";
			} else {
				instance.playerData.currentWeapons [i] = instance.currentWeapons [i].name;
			}
		}
		instance.playerData.weapons.Clear ();
		for (int i = 0; i < instance.playerWeapons.Count; i++) {
			instance.playerData.weapons.Add (instance.playerWeapons [i].name);
		}
		for (int i = 0; i < instance.playerData.currentEquipment.Length; i++) {
			if (instance.currentEquipment [i] == null) {
				instance.playerData.currentEquipment [i] = "null";
			} else {
				instance.playerData.currentEquipment [i] = instance.currentEquipment [i].name;
			}
		}
		instance.playerData.equipment.Clear ();
		for (int i = 0; i < instance.playerEquipment.Count; i++) {
			if (instance.playerEquipment [i] != null) {
				instance.playerData.equipment.Add (instance.playerEquipment [i].name);
			}
		}
		for (int i = 0; i < instance.playerData.currentConsumables.Length; i++) {
			if (instance.currentPickupItems [i] == null) {
				instance.playerData.currentConsumables [i] = "null";
			} else {
				instance.playerData.currentConsumables [i] = instance.currentPickupItems [i].name;
			}
		}
		instance.playerData.consumables.Clear ();
		// Each consumable is saved with its name and its ItemID quantity, so stacks survive a
		// reload.
		for (int i = 0; i < instance.playerConsumables.Count; i++) {
			if (instance.playerConsumables [i] != null) {
				instance.playerData.consumables.Add (new ConsumableData (instance.playerConsumables [i].name, instance.playerConsumables [i].GetComponent<ItemID> ().quantity));	
			}
		}

		// newGame true skips section, vehicle, location and mission capture, since no world is
		// loaded yet.
		if (!newGame) {
			int worldSectionIndex = DD_WorldManager.instance.getWorldSectionIndex();
			Location lc = WorldSection.currentSection.getCurrentLocation ();
			MissionList missionList = lc != null ? lc.getMissionList () : null;

			instance.playerData.startWorldIndex = worldSectionIndex;
			instance.playerData.startWorldName = DD_WorldManager.instance.getWorldSectionName();
			// The vehicle is captured only outside world mode and when the location is null or
			// offline; lastVehicle is reset first, so without a current vehicle the save holds
			// none.
			if (!MapPlayerVehicle.onWorldMode () && (lc == null || !lc.onLine)) {	//if we are not in world format (mostly means we're in vehicle view) we save the vehicle position
				instance.playerData.lastVehicle = null;
				if (MapPlayerVehicle.currentVehicle != null) {
					instance.playerData.lastVehicle = new VehicleData ();
					// The matching vehiclesData entry is replaced by the same object as
					// lastVehicle, so the getData call below fills both at once.
					for (int i = 0; i < instance.playerData.vehiclesData.Count; i++) {
						if (instance.playerData.vehiclesData [i].isTheSameAs (MapPlayerVehicle.currentVehicle)) {
							instance.playerData.vehiclesData [i] = instance.playerData.lastVehicle;
							if (lc != null) {
								instance.playerData.vehiclesData [i].currentLocation = lc.name;
								instance.playerData.vehiclesData [i].currentWorldSection = instance.playerData.startWorldName;
							}
						}
					}
					instance.playerData.lastVehicle.getData (MapPlayerVehicle.currentVehicle);
					if (MapPlayerVehicle.currentVehicle.isParking ()) {						//we dont move the jet from its parking position
					}
				}
			} else {
				Debug.Log ("Nota: não estamos salvando a posição deste caminhão, pois a location está online (ou está no modo WorldMode)");
			}
			// Online locations are not stored as the start location, so the last offline one
			// remains in playerData.
			if (lc != null && !lc.onLine){		//dont save onlines. that'll avoid crashes when loading the game
				instance.playerData.startLocationName = lc.name;
			}
			// Find-or-create by name; if several entries share a name, the last one wins.
			WorldData wd = null;
			for (int i = 0; i < instance.playerData.worldData.Count; i++) {
				if (instance.playerData.worldData[i].name == (""+instance.playerData.startWorldName)) {
					wd = instance.playerData.worldData [i];
				}
			}
			if (wd == null) {
				wd = new WorldData ();
				wd.name = ""+instance.playerData.startWorldName;
				instance.playerData.worldData.Add (wd);
			}
			// The location's missionData is rebuilt from scratch: each name in each group becomes
			// one MissionData with its group index, and a mission that is null (already destroyed)
			// counts as completed.
			if (lc != null) {
				LocationSaveData ld = null;
				for (int i = 0; i < wd.locationData.Count; i++) {
					if (wd.locationData [i].name == lc.name) {
						ld = wd.locationData [i];
					}
				}
				if (ld == null) {
					ld = new LocationSaveData ();
					ld.name = lc.name;
					wd.locationData.Add (ld);
				}
				ld.onLine = lc.onLine;
				ld.missionData.Clear ();
				if (missionList!=null) {
					for (int i = 0; i < missionList.missionGroup.Count; i++) {
						for (int j = 0; j < missionList.missionGroup [i].missionNames.Count; j++) {


							MissionData md = new MissionData ();
							ld.missionData.Add (md);
							md.missionName = missionList.missionGroup [i].missionNames [j];
							md.missionGroupIndex = i;
							if (missionList.missionGroup[i].missions[j] == null) {		//if we already loaded the game and, therefore, destroyed some missions
								md.isCompleted = true;
							} else if (missionList.missionGroup[i].missions[j].isComplete ()) {
								md.isCompleted = true;
							} else {
								md.isCompleted = false;
							}
						}
					}
				}
			}
		}

		// Adds ".dat" if missing and stores the name, even when the write below goes to the
		// temporary file.
		if (!fileCode.Contains (".dat")) {
			fileCode += ".dat";
		}
		instance.currentSaveName = fileCode;
		BinaryFormatter bf = new BinaryFormatter ();
		string saveCode = fileCode;
		// When tempSaveConditions holds, the data is written to "temp.dat" and the named save file
		// is left untouched; otherwise the save warning is shown.
		if (instance.tempSaveConditions ()) {
			saveCode = "temp.dat";
		} else {
			GameHud.showSaveWarning ();
		}
		// Play time since the last save or load is added to the total, and lastPlayTime is stored
		// as DateTime.ToBinary text.
		instance.playerData.totalPlayTime += instance.playTime;
		instance.playerData.lastPlayTime = System.DateTime.Now.ToBinary().ToString();
		instance.playTime = 0;
		// File.Create replaces any existing file of the same name.
		FileStream file = File.Create (Application.persistentDataPath + "/" + saveCode);
		Debug.Log ("salvando arquivo de jogo "+instance.currentSaveName+" em "+Application.persistentDataPath);
		bf.Serialize (file, instance.playerData);
		file.Close ();
	}

	/// <summary>
	/// Removes at most one entry: the first that matches the vehicle and the turret name and has
	/// RU.Dis under 0.5 from the given position.
	/// </summary>
	internal void removeVehicleTurret(string name, Vector3 pos, MapPlayerVehicle vehicle) {
		for (int i = 0; i < playerData.installedTurretsList.Count; i++) {
			if (playerData.installedTurretsList[i].vehicleData.isTheSameAs(vehicle)) {
				if(playerData.installedTurretsList[i].turretName == name && RU.Dis(new Vector3(playerData.installedTurretsList[i].position.x, playerData.installedTurretsList[i].position.y, playerData.installedTurretsList[i].position.z), pos)<0.5f){
					playerData.installedTurretsList.RemoveAt (i);
					return;
				}
			}
		}
	}

	internal void addTurretToData(InstalledTurretData itd){
		playerData.installedTurretsList.Add (itd);
	}

	//situations in which we shall save the player file at a 'temporary' folder
	internal bool tempSaveConditions(){
		// Without a loaded section, the real file is written; with one, it returns true in world
		// mode with a vehicle, with no current location, or at an online location.
		if (WorldSection.currentSection==null){
			return false;
		}
		Location loc = WorldSection.currentSection.getCurrentLocation ();
		if (MapPlayerVehicle.currentVehicle != null && MapPlayerVehicle.worldMode) {
			return true;
		}
		if (loc == null) {
			return true;
		}
		if (loc.onLine) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// A vehicle matching the saved lastVehicle by name and original location is removed and
	/// destroyed, because initGameCoroutine rebuilds that one from the save; any other vehicle is
	/// queued. In both cases a new VehicleData read from it is appended to vehiclesData. Destroy is
	/// deferred to the end of the frame, so getData below still reads the object.
	/// </summary>
	internal void registerVehicle(MapPlayerVehicle mapPlayerVehicle, Location location) {
		bool isNew = false;
		VehicleData vd = null;
		if (playerData.lastVehicle != null && playerData.lastVehicle.name == mapPlayerVehicle.name && playerData.lastVehicle.originalLocation == location.name) {
			//if we have created automatically a player vehicle for this, destroy it
			for (int i = currentVehicles.Count-1; i >=0; i--) {
				if (mapPlayerVehicle == currentVehicles[i]) {	//for some reason i am getting some NPE errors, so this check is needed
					currentVehicles.RemoveAt (i);
				}
			}
			Destroy (mapPlayerVehicle.gameObject);
		} else {
			vehicleRegisterQueue.Add (new VehicleRegisterData(mapPlayerVehicle, location));
		}

		if (!isNew) {					//if we haven't registered 
			vd = new VehicleData ();
			vd.getData (mapPlayerVehicle);		//we first get the new data
			mapPlayerVehicle.originalLocation = location.name;
			vd.originalLocation = location.name;
			playerData.vehiclesData.Add (vd);
		}
	}
	/// <summary>
	/// Pairs a vehicle with the location that registered it until processVehiclesQueue runs.
	/// </summary>
	private class VehicleRegisterData{
		public Location location;
		public MapPlayerVehicle mapPlayerVehicle;
		public VehicleRegisterData(MapPlayerVehicle mapPlayerVehicle, Location location){
			this.mapPlayerVehicle = mapPlayerVehicle;
			this.location = location;
		}
	}

	/// <summary>
	/// Arms each queued vehicle, empties the queue, then drops entries that compare equal to null,
	/// which with Unity's equality includes destroyed objects.
	/// </summary>
	private void processVehiclesQueue(){
		for (int i = 0; i < vehicleRegisterQueue.Count; i++) {
			MapPlayerVehicle mapPlayerVehicle = vehicleRegisterQueue [i].mapPlayerVehicle;
			Location location = vehicleRegisterQueue [i].location;
			armVehicleTurrets (mapPlayerVehicle);
		}
		vehicleRegisterQueue.Clear ();
		for (int i = currentVehicles.Count - 1; i >= 0; i--) {
			if (currentVehicles [i] == null) {
				currentVehicles.RemoveAt (i);
			}
		}
	}

	/// <summary>
	/// Looks up the current section by name, then the location by name, returning null if either is
	/// missing; the list returned is the one stored in playerData, not a copy.
	/// </summary>
	public List<MissionData> getCurrentMissionData(string locationName){
		string currentWorldName = DD_WorldManager.getCurrentWorldSection ();
		WorldData wd = null;
		for (int i = 0; i < instance.playerData.worldData.Count; i++) {
			if (instance.playerData.worldData[i].name == currentWorldName) {
				wd = instance.playerData.worldData [i];
			}
		}
		if (wd == null) {
			return null;
		}
		LocationSaveData ld = null;
		for (int i = 0; i < wd.locationData.Count; i++) {
			if (wd.locationData [i].name == locationName) {
				ld = wd.locationData [i];
			}
		}
		if (ld == null) {
			return null;
		}
		return ld.missionData;
	}

	/// <summary>
	/// Replaces every live list with assets loaded by name from fixed Resources folders. Weapons,
	/// equipment, turrets and heroes keep prefab references, while consumables become instances
	/// through getObjInstance so each can carry its own quantity. In the slot arrays, an empty
	/// string or "null" becomes null.
	/// </summary>
	private void updatePlayerData(PlayerData pd){
		instance.playerData = pd;
		currentSquad.Clear ();
		for (int i = 0; i < instance.playerData.currentSquad.Count; i++) {
			instance.currentSquad.Add (Resources.Load ("GameData/Heroes/" + instance.playerData.currentSquad [i]) as GameObject);
		}
		totalRooster.Clear ();
		for (int i = 0; i < instance.playerData.currentRooster.Count; i++) {
			instance.totalRooster.Add (Resources.Load ("GameData/Heroes/" + instance.playerData.currentRooster [i]) as GameObject);
		}
		for (int i = 0; i < instance.currentWeapons.Length; i++) {
			if (instance.playerData.currentWeapons [i] != string.Empty && instance.playerData.currentWeapons [i] != "null") {
				instance.currentWeapons [i] = Resources.Load ("GameData/Weapons/"+instance.playerData.currentWeapons[i]) as GameObject;
			} else {
				instance.currentWeapons [i] = null;
			}
		}
		playerWeapons.Clear ();
		for (int i = 0; i < instance.playerData.weapons.Count; i++) {
			instance.playerWeapons.Add (Resources.Load ("GameData/Weapons/" + instance.playerData.weapons[i]) as GameObject);
		}
		for (int i = 0; i < currentEquipment.Length; i++) {
			if (playerData.currentEquipment [i] != string.Empty && playerData.currentEquipment [i] != "null") {
				currentEquipment [i] =  Resources.Load("GameData/Equipment/"+instance.playerData.currentEquipment[i]) as GameObject;
			} else {
				currentEquipment [i] = null;
			}
		}
		playerEquipment.Clear ();
		for (int i = 0; i < playerData.equipment.Count; i++) {
			playerEquipment.Add ( Resources.Load("GameData/Equipment/"+instance.playerData.equipment[i]) as GameObject);
		}
		for (int i = 0; i < currentPickupItems.Length; i++) {
			if (playerData.currentConsumables [i] != null && playerData.currentConsumables [i] != string.Empty && playerData.currentConsumables [i] != "null") {
				currentPickupItems [i] = getObjInstance (Resources.Load("GameData/Consumables/"+instance.playerData.currentConsumables[i]) as GameObject);
			} else {
				currentPickupItems [i] = null;
			}
		}
		playerConsumables.Clear ();
		// The quantity is set on index i of playerConsumables, which lines up only because the
		// list was cleared just above.
		for (int i = 0; i < playerData.consumables.Count; i++) {
			playerConsumables.Add (getObjInstance (Resources.Load("GameData/Consumables/"+instance.playerData.consumables[i].name) as GameObject));
			playerConsumables [i].GetComponent<ItemID> ().quantity = playerData.consumables [i].quantity;
		}
		instance.playerTurrets.Clear ();
		for (int i = 0; i < playerData.turrets.Count; i++) {
			instance.playerTurrets.Add ( Resources.Load("GameData/turrets/weaponModules/"+instance.playerData.turrets[i]) as GameObject);
		}
		instance.weaponsOnSale.Clear ();
		for (int i = 0; i < playerData.onSale_weapons.Count; i++) {
			instance.weaponsOnSale.Add ( Resources.Load("GameData/Weapons/"+instance.playerData.onSale_weapons[i]) as GameObject);
		}
		instance.consumablesOnSale.Clear();
		for (int i = 0; i < playerData.onSale_consumables.Count; i++) {
			instance.consumablesOnSale.Add ( Resources.Load("GameData/Consumables/"+instance.playerData.onSale_consumables[i]) as GameObject);
		}
		instance.turretsOnSale.Clear ();
		for (int i = 0; i < playerData.onSale_turrets.Count; i++) {
			instance.turretsOnSale.Add ( Resources.Load("GameData/turrets/weaponModules/"+instance.playerData.onSale_turrets[i]) as GameObject);
		}
	}

	/// <summary>
	/// Builds a one-line summary of a save without touching live state: roster names run together,
	/// world names, and for each world its location count and each location's mission count. A
	/// missing file gives a fixed text.
	/// </summary>
	public static string getGameFileResumee(string address){
		if (File.Exists (address)) {
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Open (address, FileMode.Open);
			PlayerData pd = (PlayerData)bf.Deserialize (file);
			file.Close ();
			string ret = "Rooster: ";
			for (int i = 0; i < pd.currentRooster.Count; i++) {
				ret+=pd.currentRooster [i];
			}
			ret += " | worlds: ";
			for (int i = 0; i < pd.worldData.Count; i++) {
				ret += "w "+pd.worldData [i].name;
			}
			for (int i = 0; i < pd.worldData.Count; i++) {
				ret += " | " + pd.worldData [i].locationData.Count + " locations: ";
				for (int j = 0; j < pd.worldData [i].locationData.Count; j++) {
					ret+= " loc: "+pd.worldData[i].locationData[j].name;
					ret+= " missions: "+pd.worldData[i].locationData[j].missionData.Count;
				}
			}
			return ret;
		}
		return "No fuck found";
	}

	internal static void loadSavePoint() {
		loadGameDataNo (instance.currentSaveName);
	}

	/// <summary>
	/// Normalizes the name to end in ".dat", stores it as the current save, then loads it from
	/// persistentDataPath.
	/// </summary>
	internal static void loadGameDataNo(string name) {
		if (!name.Contains (".dat")) {
			instance.currentSaveName = name + ".dat";
		} else {
			instance.currentSaveName = name;
		}
		loadData (Application.persistentDataPath + "/" + instance.currentSaveName);
	}

	/// <summary>
	/// Routes the item by ItemID.itemType; the consumable flag is set only when the tray reports a
	/// new overflow entry, and item types not listed here are ignored.
	/// </summary>
	internal static void addToPlayerInventory(GameObject item){
		ItemID iid = item.GetComponent<ItemID> ();
		if (iid.itemType == ItemID.ItemType.consumable) {
			if (addToPlayerConsumablesTray (item)) {
				instance.newConsumableAdded = true;
			}
		} else if (iid.itemType == ItemID.ItemType.equipment) {
			addToPlayerEquipmentTray (item);
		} else if (iid.itemType == ItemID.ItemType.turretUnlock) {
			addToPlayerTurretsTray (item);
			instance.newTurretAdded = true;
		} else if (iid.itemType == ItemID.ItemType.weapon) {
			addToPlayerWeaponTray (item);
			instance.newWeaponAdded = true;
		}
	}

	internal static List<GameObject> getCurrentSquad(){
		return instance.currentSquad;
	}

	internal static List<GameObject> getCharacterList() {
		return instance.totalRooster;
	}

	private void InstantiateGameObjectData() {
		List<GameObject> toBeRemoved = new List<GameObject> ();
		for(int i = 0; i < playerConsumables.Count; i ++){
			if (playerConsumables [i] != null) {
				toBeRemoved.Add (playerConsumables [i]);
			}
		}
		playerConsumables.Clear ();
		for(int i = 0; i < toBeRemoved.Count; i ++){
			addToPlayerConsumablesTray (toBeRemoved [i]);
		}
	}

	void Start () {
		
	}

	/// <summary>
	/// Indexes at or beyond Count return null instead of throwing.
	/// </summary>
	internal GameObject getCurrentRooster(int index){
		if (index >= instance.currentSquad.Count) {
			return null;
		}
		return instance.currentSquad[index];
	}

	/// <summary>
	/// No range check is made, so index must lie within the four weapon slots.
	/// </summary>
	internal static GameObject getCurrentWeapon(int index){
		return instance.currentWeapons [index];
	}

	internal static GameObject[] getCurrentWeaponList() {
		return instance.currentWeapons;
	}

	internal static GameObject[] getCurrentEquipmentList() {
		return instance.currentEquipment;
	}

	internal static GameObject getCurrentEquipment(int index) {
		return instance.currentEquipment[index];
	}

	//needed for player turrets
	public static List<TurretSavedData> getTSDList(){
		return instance.turretSavedData;
	}

	/// <summary>
	/// Destroys every attachment GameObject, then replaces the list with a new empty one.
	/// </summary>
	private static void wipeTurretData(){
		for (int i = 0; i < instance.turretSavedData.Count; i++) {
			for (int j = 0; j < instance.turretSavedData[i].attachments.Count; j++) {
				Destroy (instance.turretSavedData[i].attachments[j].gameObject);
			}
		}
		instance.turretSavedData = new List<TurretSavedData>();
	}

	/// <summary>
	/// Stores the given node name despite the getter-style name.
	/// </summary>
	public static void getCurrentNodeName(string newNode){
		instance.currentMapNodeName = newNode;
	}

	public static void saveMapDefeatData(){
		instance.stageSucess = false;
	}



	/// <summary>
	/// Clears usingLoadedData and the turret data before switching scene.
	/// </summary>
	public static void LoadLevel(string levelName)
	{
		Debug.Log ("load level: "+levelName);
		usingLoadedData = false;
		wipeTurretData ();	//we're reseting turret data everytime we chave a scene. Last time i did that i moved data to a GameData child, but it's getting a little messy
		Application.LoadLevel(levelName);
	}
	
	void Update () {

	}

	internal static float getPlayerMoney(){
		return instance.playerData.money;
	}

	internal static void setPlayerMoney(float money){
		instance.playerData.money = money;
	}

	/// <summary>
	/// Only this money method refreshes the HUD; setPlayerMoney and decreasePlayerMoney change the
	/// value silently.
	/// </summary>
	internal static void addPlayerMoney(float amount){
		instance.playerData.money += amount;
		GameHud.showMoney (instance.playerData.money);
	}

	internal static void decreasePlayerMoney(float amount){
		instance.playerData.money -= amount;
	}

	internal static void addToInventory(GameObject item){
		Debug.Log ("FORA DE USO! "+item.name);
	}

	public static List<MapLocationSaveData> getSavedMapLocations(){
		if (instance == null) {
			return null;
		}
		return instance.savedMapLocations;
	}

	/// <summary>
	/// The first pass makes one entry per location in the same order, so index i matches in both
	/// lists. The second pass links each base to the entries of its satellites by reference; a
	/// satellite not found in the list is skipped.
	/// </summary>
	internal static void saveLocationsData(List<MapLocation> locations){
		instance.savedMapLocations = new List<MapLocationSaveData> ();
		for (int i = 0; i < locations.Count; i++) {
			MapLocationSaveData mlsd = new MapLocationSaveData ();
			mlsd.pos = locations [i].transform.position;
			mlsd.fixTimeLeft = locations [i].fixTimeLeft;
			mlsd.locationCode = locations [i].locationCode;
			mlsd.isBase = locations [i].isBase;
			instance.savedMapLocations.Add (mlsd);
		}
		for (int i = 0; i < locations.Count; i++) {
			if (locations [i].isBase) {
				instance.savedMapLocations [i].linkedMaps = new List<MapLocationSaveData>();
				for (int j = 0; j < locations[i].satelliteLocations.Count; j++) {
					for (int k = 0; k < locations.Count; k++) {
						if (locations [i].satelliteLocations [j] == locations [k]) {
							instance.savedMapLocations [i].linkedMaps.Add (instance.savedMapLocations [k]);
						}
					}
				}
			}
		}
	}

	internal static void loadManagementScene(){
		Application.LoadLevel ("Management Scene");
	}

	internal static GameObject[] getPickups(){
		return instance.currentPickupItems;
	}

	internal static List<GameObject> playerInvTray(){
		Debug.Log ("please review this!!!!");
		return instance.playerConsumables;
	}

	internal static void addToPlayerTray(ItemID itemID){
		addToPlayerInventory (itemID.gameObject);
	}

	internal static List<GameObject> getPlayerWeaponList(){
		return instance.playerWeapons;
	}

	internal static List<GameObject> getPlayerEquipmentList(){
		return instance.playerEquipment;
	}

	internal static List<GameObject> getPlayerTurretsList(){
		return instance.playerTurrets;
	}

	internal static List<GameObject> getPlayerConsumablesList(){
		return instance.playerConsumables;
	}

	/// <summary>
	/// Adds the weapon and sets the new-weapon flag only when isNew is true.
	/// </summary>
	internal static void addToPlayerWeaponTray(GameObject shopItemRef, bool isNew){
		addToPlayerWeaponTray (shopItemRef);
		if (isNew) {
			instance.newWeaponAdded = true;
		}
	}

	internal static void addToPlayerWeaponTray(GameObject shopItemRef){
		instance.playerWeapons.Add (shopItemRef);
	}

	internal static void removeFromPlayerWeaponTray(GameObject shopItemRef){
		instance.playerWeapons.Remove (shopItemRef);
	}

	internal static void addToPlayerEquipmentTray(GameObject shopItemRef){
		instance.playerEquipment.Add (shopItemRef);
	}

	public void setNewConsumableFlag(){
		newConsumableAdded = true;
	}

	public bool hasNewWeapon(){
		return false;
	}
	public bool hasNewConsumable(){
		return false;
	}
	public bool hasNewTurret(){
		return false;
	}
	public bool hasNewItemForSale(){
		return false;
	}

	public bool hasNewSquadMember(){
		return false;
	}


	internal static void addToPlayerTurretsTray(GameObject shopItemRef, bool isNew){
		addToPlayerTurretsTray (shopItemRef);
		if (isNew) {
			instance.newTurretAdded = true;
		}
	}

	/// <summary>
	/// Sets newTurretAdded on every call, so the isNew overload raises the flag even when isNew is
	/// false.
	/// </summary>
	internal static void addToPlayerTurretsTray(GameObject shopItemRef){
		instance.playerTurrets.Add (shopItemRef);
		instance.newTurretAdded = true;
	}

	internal static void removeFromPlayerTurretsTray(GameObject shopItemRef){
		instance.playerTurrets.Remove (shopItemRef);
	}

	/// <summary>
	/// The copy is parented to this object so it persists across scene loads, and it keeps the
	/// prefab's name without "(Clone)", so the name matching in the tray methods finds it.
	/// </summary>
	public static GameObject getObjInstance(GameObject go){
		GameObject copy = GameObject.Instantiate (go);
		copy.transform.parent = instance.transform;
		copy.name = go.name;
		return copy;
	}

	/// <summary>
	/// -1 means the merged amount is the item's own ItemID quantity.
	/// </summary>
	internal static bool addToPlayerConsumablesTray(GameObject shopItemRef){
		return addToPlayerConsumablesTray (shopItemRef, -1);
	}


	/// <summary>
	/// Searches the overflow list first, then the slots, and lowers the first name match by
	/// quantity; at zero or below, the entry is removed or the slot cleared. For example, a stack
	/// of 3 minus 2 leaves 1, and minus 3 removes it; no match leaves everything unchanged.
	/// </summary>
	internal static void removeFromPlayerConsumablesTray(GameObject shopItemRef, int quantity){
		bool alreadyRemoved = false;
		for (int i = 0; i < instance.playerConsumables.Count; i++) {
			if (alreadyRemoved) {
				continue;
			}
			if (instance.playerConsumables [i].name == shopItemRef.name) {
				instance.playerConsumables [i].GetComponent<ItemID> ().quantity -= quantity;
				if (instance.playerConsumables [i].GetComponent<ItemID> ().quantity <= 0) {
					instance.playerConsumables.RemoveAt (i);
				}
				return;
			}
		}
		for (int i = 0; i < instance.currentPickupItems.Length; i++) {
			if (instance.currentPickupItems [i] == null) {
				continue;
			}
			if (alreadyRemoved) {
				continue;
			}
			if (instance.currentPickupItems [i].name == shopItemRef.name) {
				alreadyRemoved = true;
				instance.currentPickupItems [i].GetComponent<ItemID> ().quantity -= quantity;
				if (instance.currentPickupItems [i].GetComponent<ItemID> ().quantity <= 0) {
					instance.currentPickupItems [i] = null;
				}
				return;

			}
		}
	}

	/// <summary>
	/// Merge phase: the first name match in the list, or failing that in a slot, gains
	/// quantityHardCoded when it is positive and the source's own quantity otherwise. For example,
	/// a slot holding a stack of 2 plus a prefab of 1 with -1 becomes 3, and the method returns
	/// false.
	/// </summary>
	internal static bool addToPlayerConsumablesTray(GameObject shopItemRef, int quantityHardCoded){	//add a consumable item to players inventory; returns false if this item has stacked with previous 
		bool alreadyAdded = false;

		for (int i = 0; i < instance.playerConsumables.Count; i++) {
			if (alreadyAdded) {
				continue;
			}
			if (instance.playerConsumables [i].name == shopItemRef.name) {
				alreadyAdded = true;
				if (quantityHardCoded > 0) {
					instance.playerConsumables [i].GetComponent<ItemID> ().quantity+=quantityHardCoded;
				} else {
					instance.playerConsumables [i].GetComponent<ItemID> ().quantity+= shopItemRef.GetComponent<ItemID>().quantity;
				}
				shopItemRef = instance.playerConsumables [i];
			}
		}
		bool isPickupItem = false;
		for (int i = 0; i < instance.currentPickupItems.Length; i++) {
			if (instance.currentPickupItems [i] == null) {
				continue;
			}
			if (alreadyAdded) {
				continue;
			}
			if (instance.currentPickupItems [i].name == shopItemRef.name) {
				alreadyAdded = true;
				isPickupItem = true;
				if (quantityHardCoded > 0) {
					instance.currentPickupItems [i].GetComponent<ItemID> ().quantity+=quantityHardCoded;
				} else {
					instance.currentPickupItems [i].GetComponent<ItemID> ().quantity+= shopItemRef.GetComponent<ItemID>().quantity;
				}
				shopItemRef = instance.currentPickupItems [i];
			}
		}
		if (isPickupItem || alreadyAdded) {
			if (CombatHud.instance != null) {
				CombatHud.instance.refreshItemSlots ();
			}
			return false;
		}
		// With no match, a new instance is stored instead of the caller's object and placed in the
		// first slot that is empty or has quantity 0 or less; if no slot qualifies, it is appended
		// to playerConsumables and true is returned.
		shopItemRef = getObjInstance (shopItemRef);
		if (quantityHardCoded > 0) {
			shopItemRef.GetComponent<ItemID> ().quantity = quantityHardCoded;
		}
		alreadyAdded = false;
		for (int i = 0; i < instance.currentPickupItems.Length; i++) {
			if (alreadyAdded) {
				continue;
			}
			if (instance.currentPickupItems [i] == null || instance.currentPickupItems [i].GetComponent<ItemID>().quantity<=0) {
				alreadyAdded = true;
				instance.currentPickupItems [i] = shopItemRef;
				if (CombatHud.instance != null) {

					CombatHud.instance.refreshItemSlots ();
				}
			}
		}
		if (!alreadyAdded) {
			instance.playerConsumables.Add (shopItemRef);
			return true;
		}
		return false;
	}
}
