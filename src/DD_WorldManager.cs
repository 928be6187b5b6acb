/*
 * Keeps one world section scene loaded additively beside a main scene and moves the player vehicle
 * between sections. travelToSection stores the target scene, node name and vehicle.
 * loadSectionToTravel then finishes at once or after an async load in a coroutine. postSectionLoad
 * moves the vehicle into the new scene, finds the named node in its hierarchy and sends the
 * vehicle through it. It also unloads the previous section and records the new one. worldSections
 * mirrors worldSectionObjs with loaded and active flags that refreshList recomputes after each
 * load or unload.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class DD_WorldManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; the static methods all go through it, so they need Awake to have run.
	/// </summary>
	public static DD_WorldManager instance;
	public Object MainSceneRef;
	[HideInInspector]
	[SerializeField]
	private string MainSceneRefName;
	[SerializeField]
	public Object[] worldSectionObjs;
	[HideInInspector]
	[SerializeField]
	public int currentSectionIndex;
	[HideInInspector]
	[SerializeField]
	internal SceneData[] worldSections;
	private WorldSection loadedWorldSection;
	/// <summary>
	/// Empty means no section recorded, so postSectionLoad unloads nothing.
	/// </summary>
	internal string currentLoadedSceneName = string.Empty;
	AsyncOperation async;
	private string worldSectionToTravelName;
	private string sectionToTravelName;
	private MapPlayerVehicle mapPlayerVehicle;
	internal bool allUnloaded;

	/// <summary>
	/// Matches by file name against each entry in the scene list, whether or not that scene has
	/// finished loading.
	/// </summary>
	private bool sceneIsLoaded(string tocheckSceneName)
	{
		int count = SceneManager.sceneCount;
		bool loaded = false;
		for (int i = 0; i < count; i++)
		{
			if (tocheckSceneName == getNameFromPath(SceneManager.GetSceneAt(i).path))
			{
				loaded = true;
			}
		}
		return loaded;
	}

	void Awake()
	{
		instance = this;
		if (!sceneIsLoaded(MainSceneRefName))
		{
			Debug.Log("main scene to be loaded: " + MainSceneRefName);
			SceneManager.LoadSceneAsync(MainSceneRefName, LoadSceneMode.Additive);
		}
	}

	/// <summary>
	/// An object moved into the main scene is not removed when a section scene is unloaded.
	/// </summary>
	internal void moveToMain(GameObject objectToMove)
	{
		Scene mainSc = SceneManager.GetSceneByName(MainSceneRefName);
		SceneManager.MoveGameObjectToScene(objectToMove, mainSc);
	}

	internal static string getCurrentWorldSection()
	{
		return instance.currentLoadedSceneName;
	}

	IEnumerator LevelCoroutine(string nomScene)
	{
		var async = SceneManager.LoadSceneAsync(nomScene, LoadSceneMode.Additive);
		Scene s = SceneManager.GetSceneByName(worldSectionToTravelName);
		while (!(async.isDone && s.isLoaded))
		{
			yield return null;
		}
		postSectionLoad();
	}

	/// <summary>
	/// Searches only the root objects of the current section scene, by exact name, and returns null
	/// when none matches.
	/// </summary>
	public WorldSectionTravelNode getTravelNode(string travelNodeName)
	{
		Scene s = SceneManager.GetSceneByName(currentLoadedSceneName);
		GameObject[] roots = s.GetRootGameObjects();
		GameObject node = null;
		for (int r = 0; r < roots.Length; r++)
		{
			bool finded = false;
			if (roots[r] != null && roots[r].name == travelNodeName)
			{
				finded = true;
				node = roots[r];
				return roots[r].GetComponent<WorldSectionTravelNode>();
			}
		}
		return null;
	}

	void postSectionLoad()
	{
		Scene s = SceneManager.GetSceneByName(worldSectionToTravelName);
		// The vehicle is moved before the old section is unloaded further down, so it is not
		// removed with it.
		SceneManager.MoveGameObjectToScene(mapPlayerVehicle.gameObject, s);
		GameObject[] roots = s.GetRootGameObjects();
		GameObject node = null;
		bool finded = false;
		// Scanning stops at the first root that is or contains the node; loadedWorldSection comes
		// from roots visited up to then.
		for (int r = 0; r < roots.Length && !finded; r++)
		{
			GameObject root = roots[r];
			if (root.GetComponent<WorldSection>() != null)
			{
				loadedWorldSection = root.GetComponent<WorldSection>();
			}
			if (root.name == sectionToTravelName)
			{
				node = root;
			}
			else
			{
				node = findGameObject(roots[r], sectionToTravelName);
			}
			if (node != null)
			{
				finded = true;
				node.GetComponent<WorldSectionTravelNode>().travelTo(mapPlayerVehicle);
			}
		}
		// Travelling within the same section keeps its scene loaded.
		if (currentLoadedSceneName != string.Empty && currentLoadedSceneName != worldSectionToTravelName)
			unloadScene(currentLoadedSceneName);

		currentLoadedSceneName = worldSectionToTravelName;
		// If no section has this name, currentSectionIndex keeps its old value.
		for (int i = 0; i < worldSections.Length; i++)
		{
			if (worldSections[i].name == worldSectionToTravelName)
				currentSectionIndex = i;
		}
	}

	public void loadSectionToTravel()
	{
		// An already open scene is finished synchronously, in the same call.
		if (sceneIsLoaded(worldSectionToTravelName))
		{
			postSectionLoad();
		}
		else
		{
			StartCoroutine(LevelCoroutine(worldSectionToTravelName));
		}
	}

	/// <summary>
	/// The fields are stored first because postSectionLoad reads them, possibly frames later after
	/// the coroutine.
	/// </summary>
	internal static void travelToSection(string worldSectionToTravelName, string sectionToTravelName, MapPlayerVehicle mapPlayerVehicle)
	{
		instance.worldSectionToTravelName = worldSectionToTravelName;
		instance.sectionToTravelName = sectionToTravelName;
		instance.mapPlayerVehicle = mapPlayerVehicle;
		instance.loadSectionToTravel();
	}

	/// <summary>
	/// Depth-first, preorder, over children only, not g itself. With g→A→B named x and g→C named x,
	/// it returns B.
	/// </summary>
	public static GameObject findGameObject(GameObject g, string name)
	{
		foreach (Transform tr in g.transform)
		{
			if (tr.name == name)
				return tr.gameObject;
			GameObject found = findGameObject(tr.gameObject, name);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// "Assets/Worlds/Desert.unity" gives "Desert"; a string without slashes only loses ".unity".
	/// </summary>
	public static string getNameFromPath(string path)
	{
		string[] namesList = path.Split('/');
		return namesList[namesList.Length - 1].Replace(".unity", string.Empty);
	}
	// Use this for initialization
	void Start()
	{
		GameData.initGame(null);

	}

	internal static void load()
	{
		instance.loadWorldSection();
	}
	public int getWorldSectionIndex()
	{
		return currentSectionIndex;
	}
	public string getWorldSectionName()
	{
		return worldSections[currentSectionIndex].name;
	}
	/// <summary>
	/// Records the start section without loading; load() later loads it through loadWorldSection.
	/// </summary>
	internal static void setWorldSectionToStart(int startWorldIndex)
	{
		instance.currentSectionIndex = startWorldIndex;
		instance.currentLoadedSceneName = instance.worldSections[startWorldIndex].name;
	}

	/// <summary>
	/// Unloads every other non-null section and loads the current one if it is not open.
	/// </summary>
	private void loadWorldSection()
	{
		for (int i = 0; i < worldSections.Length; i++)
		{
			if (worldSections[i] != null)
			{
				if (i != currentSectionIndex)
				{
					unloadScene(worldSections[i].name);
				}
				else
				{
					if (!sceneIsLoaded(worldSections[currentSectionIndex].name))
					{
						loadScene(currentSectionIndex);
					}
				}
			}
		}
	}

	/// <summary>
	/// The current index and name change only when the target is not already open.
	/// </summary>
	public void loadWorldSectionByName(string worldToLoadName)
	{
		for (int i = 0; i < worldSections.Length; i++)
		{
			if (worldSections[i] != null)
			{
				if (worldSections[i].name != worldToLoadName)
				{
					unloadScene(worldSections[i].name);
				}
				else
				{
					if (!sceneIsLoaded(worldSections[i].name))
					{
						instance.currentSectionIndex = i;
						instance.currentLoadedSceneName = instance.worldSections[i].name;
						loadScene(i);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads the cached flag that refreshList maintains; an index at or past the end, or a null
	/// entry, gives false.
	/// </summary>
	public bool sceneIndexIsActivated(int index)
	{
		if (worldSections.Length > index && worldSections[index] != null)
		{
			return worldSections[index].active;
		}
		return false;
	}

	public bool sceneIndexIsLoaded(int index)
	{
		if (worldSections.Length > index && worldSections[index] != null)
		{
			return worldSections[index].loaded;
		}
		return false;
	}

	/// <summary>
	/// Uses the first section with this name; with no match it does nothing.
	/// </summary>
	public void loadScene(string name, bool rightNow)
	{
		int count = worldSections.Length;
		bool loaded = false;
		for (int i = 0; i < count; i++)
		{
			if (name == worldSections[i].name)
			{
				loadScene(i, rightNow);
				break;
			}
		}
	}

	public void loadScene(int index)
	{
		loadScene(index, true);
	}

	/// <summary>
	/// Loads only when loadNow is true and the application is playing; with loadNow false it only
	/// refreshes the flags.
	/// </summary>
	public void loadScene(int index, bool loadNow)
	{
		if (worldSections.Length > index)
		{
			int count = SceneManager.sceneCount;
			bool loaded = false;
			for (int i = 0; i < count; i++)
			{
				if (worldSections[index].name == getNameFromPath(SceneManager.GetSceneAt(i).path))
				{
					loaded = true;
				}
			}
			if (!loaded || loadNow)
			{
				string scene = getEditorScenePathByName(worldSections[index].name);
				if (loadNow && Application.isPlaying)
				{
					SceneManager.LoadSceneAsync(worldSections[index].name, LoadSceneMode.Additive);
				}
				refreshList();
				return;

			}
		}
		refreshList();

	}

	public static string getEditorScenePathByName(string sceneName)
	{
		return string.Empty;
	}

	/// <summary>
	/// Starts the unload coroutine for currentSectionIndex if that index is within the array.
	/// </summary>
	public void unloadCurrentScene()
	{
		int count = SceneManager.sceneCount;
		for (int j = 0; j < worldSections.Length; j++)
		{
			if (j == currentSectionIndex)
			{
				StartCoroutine(unloadWorldSection(j));
				return;
			}
		}
	}

	public void unloadScene(string sceneName)
	{
		int count = SceneManager.sceneCount;
		for (int j = 0; j < worldSections.Length; j++)
		{
			if (worldSections[j].name == sceneName)
			{
				unloadScene(j);
				return;
			}
		}
	}

	public void unloadScene(int index)
	{
		unloadScene(index, true);
	}

	/// <summary>
	/// Callers can poll allUnloaded: it is false from the start until the current section reports
	/// all locations unloaded and the scene is removed.
	/// </summary>
	IEnumerator unloadWorldSection(int index, bool removeScene = true)
	{
		allUnloaded = false;
		WorldSection.currentSection.unload();

		while (!WorldSection.currentSection.allLocationsAreUnloaded())
		{
			yield return null;
		}

		unloadScene(index, removeScene);
		allUnloaded = true;
	}
	/// <summary>
	/// If the section is open, every root WorldSection is unloaded when the scene is loaded; then,
	/// in play mode only, the scene itself is unloaded.
	/// </summary>
	public void unloadScene(int index, bool removeScene)
	{
		if (worldSections.Length > index)
		{
			int count = SceneManager.sceneCount;
			bool loaded = false;
			for (int i = 0; i < count; i++)
			{
				if (worldSections[index].name == getNameFromPath(SceneManager.GetSceneAt(i).path))
				{
					loaded = true;
				}
			}
			if (loaded)
			{
				for (int i = 0; i < SceneManager.sceneCount; i++)
				{
					if (worldSections[index].name == SceneManager.GetSceneAt(i).name)
					{
						if (SceneManager.GetSceneAt(i).isLoaded)
						{
							GameObject[] roots = SceneManager.GetSceneAt(i).GetRootGameObjects();
							foreach (GameObject root in roots)
							{
								if (root.GetComponent<WorldSection>() != null)
								{
									root.GetComponent<WorldSection>().unload();
								}
							}
						}
						if (Application.isPlaying)
						{
							SceneManager.UnloadScene(worldSections[index].name);
						}
						refreshList();
						return;
					}
				}
			}
		}
		refreshList();

	}

	/// <summary>
	/// Rebuilds worldSections from worldSectionObjs, taking each name and its current flags. loaded
	/// means present in the scene list; active means isLoaded.
	/// </summary>
	public void updateList()
	{
		if (MainSceneRef != null)
			MainSceneRefName = MainSceneRef.name;

		worldSections = new SceneData[worldSectionObjs.Length];
		if (worldSectionObjs != null)
		{
			for (int i = 0; i < worldSectionObjs.Length; i++)
			{
				if (worldSections[i] == null)
				{
					worldSections[i] = new SceneData();
				}

				int actualCount = SceneManager.sceneCount;
				bool loaded = false;
				bool active = false;
				for (int j = 0; j < actualCount; j++)
				{
					if (worldSectionObjs[i].name == getNameFromPath(SceneManager.GetSceneAt(j).path))
					{
						loaded = true;
						active = SceneManager.GetSceneAt(j).isLoaded;
					}
				}
				worldSections[i].sceneObj = worldSectionObjs[i];
				worldSections[i].name = worldSections[i].sceneObj.name;
				worldSections[i].loaded = loaded;
				worldSections[i].active = active;
			}
		}
		refreshList();
	}
	/// <summary>
	/// When several open scenes share a name, the last one found sets the flags.
	/// </summary>
	public void refreshList()
	{
		for (int i = 0; i < worldSections.Length; i++)
		{
			int count = SceneManager.sceneCount;
			bool loaded = false;
			bool active = false;
			for (int j = 0; j < count; j++)
			{
				if (worldSections[i].name == getNameFromPath(SceneManager.GetSceneAt(j).path))
				{
					loaded = true;
					active = SceneManager.GetSceneAt(j).isLoaded;
				}
			}
			worldSections[i].loaded = loaded;
			worldSections[i].active = active;
		}
	}

	/// <summary>
	/// Only records the section; nothing is loaded or unloaded.
	/// </summary>
	public void setStartingSection(int index)
	{
		currentSectionIndex = index;
		currentLoadedSceneName = worldSections[index].name;
	}
}
