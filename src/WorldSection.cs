using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// Root of a world-section scene: its locations (in this scene or each in a scene of its own,
/// loaded with the section), the map camera and mask of the world map, and the distribution
/// system that carries each location's exports along the roads to its neighbours.
/// </summary>
public class WorldSection : MonoBehaviour
{
	public static WorldSection currentSection;

	public LocationData[] locationData = new LocationData[0];
	/// <summary>
	/// Index in locationData of the location where a new game starts.
	/// </summary>
	public int startingLocation;
	public Camera cameraMapRef;
	public GameObject mapMask;

	internal bool allLoaded;
	bool unloading;

	void Awake()
	{
		currentSection = this;
		if (mapMask != null)
		{
			mapMask.SetActive(false);
		}
		for (int i = 0; i < locationData.Length; i++)
		{
			LocationData data = locationData[i];
			if (data != null && data.location == null && !string.IsNullOrEmpty(data.sceneName) && !SceneManager.GetSceneByName(data.sceneName).IsValid())
			{
				SceneManager.LoadSceneAsync(data.sceneName, LoadSceneMode.Additive);
			}
		}
		updateList();
	}

	void OnDestroy()
	{
		if (currentSection == this)
		{
			currentSection = null;
		}
	}

	/// <summary>
	/// Takes the Location of each location scene that has loaded; allLoaded once every location is there.
	/// </summary>
	public void updateList()
	{
		bool all = true;
		for (int i = 0; i < locationData.Length; i++)
		{
			LocationData data = locationData[i];
			if (data == null)
			{
				continue;
			}
			if (data.location == null && !string.IsNullOrEmpty(data.sceneName))
			{
				data.location = findLocationInScene(data.sceneName);
			}
			if (data.location == null)
			{
				all = false;
			}
		}
		allLoaded = all && !unloading;
	}

	Location findLocationInScene(string sceneName)
	{
		Scene scene = SceneManager.GetSceneByName(sceneName);
		if (!scene.isLoaded)
		{
			return null;
		}
		GameObject[] roots = scene.GetRootGameObjects();
		for (int i = 0; i < roots.Length; i++)
		{
			Location location = roots[i].GetComponentInChildren<Location>();
			if (location != null)
			{
				return location;
			}
		}
		return null;
	}

	List<Location> getLocations()
	{
		List<Location> locations = new List<Location>();
		for (int i = 0; i < locationData.Length; i++)
		{
			if (locationData[i] != null && locationData[i].location != null)
			{
				locations.Add(locationData[i].location);
			}
		}
		return locations;
	}

	/// <summary>
	/// True once every location has run its Awake (it found its stage script).
	/// </summary>
	public bool allLocationsAwaken()
	{
		for (int i = 0; i < locationData.Length; i++)
		{
			if (locationData[i] == null)
			{
				continue;
			}
			Location location = locationData[i].location;
			if (location == null || location.getLocationStageScript() == null)
			{
				return false;
			}
		}
		return true;
	}

	public string getStartingSceneName()
	{
		if (locationData.Length == 0)
		{
			return string.Empty;
		}
		LocationData data = locationData[Mathf.Clamp(startingLocation, 0, locationData.Length - 1)];
		if (!string.IsNullOrEmpty(data.sceneName))
		{
			return data.sceneName;
		}
		return data.location != null ? data.location.name : string.Empty;
	}

	public Location getLocation(string locationName)
	{
		for (int i = 0; i < locationData.Length; i++)
		{
			LocationData data = locationData[i];
			if (data != null && data.location != null && (data.location.name == locationName || data.sceneName == locationName))
			{
				return data.location;
			}
		}
		return null;
	}

	/// <summary>
	/// The location the player entered last, when it is one of this section's.
	/// </summary>
	public Location getCurrentLocation()
	{
		if (Location.currentLocation != null && getLocations().Contains(Location.currentLocation))
		{
			return Location.currentLocation;
		}
		return null;
	}

	/// <summary>
	/// Called once the game has started at a location of this section.
	/// </summary>
	public void PostLoad()
	{
		initDistributionSystem(true);
	}

	/// <summary>
	/// Resets imports, links each location and road patrol to the road network, carries every
	/// online location's exports along the online roads to the first online location on each way
	/// (and to the patrols of the roads they pass), then closes each location's production
	/// (power, reinforcements, electric grid, equipment) and, with includePatrols, each patrol's.
	/// </summary>
	public void initDistributionSystem(bool includePatrols)
	{
		List<RoadNode> nodes = new List<RoadNode>();
		for (int i = 0; i < RoadNode.roadNodes.Count; i++)
		{
			if (RoadNode.roadNodes[i] != null)
			{
				nodes.Add(RoadNode.roadNodes[i]);
			}
		}
		for (int i = 0; i < nodes.Count; i++)
		{
			nodes[i].resetDistribution();
			for (int j = 0; j < nodes[i].roadLines.Length; j++)
			{
				if (nodes[i].roadLines[j] != null)
				{
					nodes[i].roadLines[j].resetDistribution();
				}
			}
		}

		List<Location> locations = getLocations();
		for (int i = 0; i < locations.Count; i++)
		{
			if (!locations[i].receivedRoads)
			{
				locations[i].setRoadNodes(nodes);
			}
			locations[i].resetImports();
		}

		List<RoadPatrol> patrols = new List<RoadPatrol>();
		List<RoadPatrol> allPatrols = WorldTravelSystem.getPatrols();
		for (int i = 0; i < allPatrols.Count; i++)
		{
			if (allPatrols[i].nodeFrom != null)
			{
				allPatrols[i].assignToRoadNode(nodes);
				patrols.Add(allPatrols[i]);
			}
		}

		for (int i = 0; i < locations.Count; i++)
		{
			if (locations[i].onLine && locations[i].exportingProduction != null && locations[i].exportingProduction.Length > 0)
			{
				distributeExports(locations[i]);
			}
		}

		for (int i = 0; i < locations.Count; i++)
		{
			locations[i].closeProductionExportProcess();
		}
		if (includePatrols)
		{
			for (int i = 0; i < patrols.Count; i++)
			{
				patrols[i].closeProductionExportProcess();
			}
		}
	}

	void distributeExports(Location exporter)
	{
		List<RoadNode> visited = new List<RoadNode>();
		List<Location> receivers = new List<Location>();
		Queue<RoadNode> open = new Queue<RoadNode>();
		List<RoadNode> startNodes = exporter.getRoadNodes();
		for (int i = 0; i < startNodes.Count; i++)
		{
			if (startNodes[i] != null && !visited.Contains(startNodes[i]))
			{
				visited.Add(startNodes[i]);
				open.Enqueue(startNodes[i]);
			}
		}

		while (open.Count > 0)
		{
			RoadNode node = open.Dequeue();
			if (node.location != null && node.location != exporter)
			{
				//the exports stop at the first location on the way; an enemy one receives them
				if (node.location.onLine && !receivers.Contains(node.location))
				{
					receivers.Add(node.location);
					node.location.addImports(exporter);
				}
				continue;
			}
			for (int i = 0; i < exporter.exportingProduction.Length; i++)
			{
				node.productionElements.Add(exporter.exportingProduction[i]);
				node.sendImportsToPatrols(exporter.exportingProduction[i]);
			}
			for (int i = 0; i < node.roadLines.Length; i++)
			{
				RoadNodeConnection road = node.roadLines[i];
				if (road == null || !road.isOnLine())
				{
					continue;
				}
				RoadNode next = node.roadsOut[i] != null ? node.roadsOut[i] : node.roadsIn[i];
				if (next == null || visited.Contains(next))
				{
					continue;
				}
				visited.Add(next);
				road.productionElements.AddRange(exporter.exportingProduction);
				open.Enqueue(next);
			}
		}
	}

	/// <summary>
	/// True when the position shows on the section's map (inside the view of the map camera).
	/// </summary>
	public bool posIsOnCleanPos(Vector3 position)
	{
		if (cameraMapRef == null)
		{
			return true;
		}
		Vector3 v = cameraMapRef.WorldToViewportPoint(position);
		return v.z >= 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	public void showMapMask()
	{
		if (mapMask != null)
		{
			mapMask.SetActive(true);
		}
	}

	public void hideMapMask()
	{
		if (mapMask != null)
		{
			mapMask.SetActive(false);
		}
	}

	/// <summary>
	/// The section goes: its location scenes unload and its road nodes leave the road network.
	/// </summary>
	public void unload()
	{
		unloading = true;
		allLoaded = false;
		for (int i = 0; i < locationData.Length; i++)
		{
			LocationData data = locationData[i];
			if (data != null && !string.IsNullOrEmpty(data.sceneName) && SceneManager.GetSceneByName(data.sceneName).isLoaded)
			{
				SceneManager.UnloadSceneAsync(data.sceneName);
			}
		}
		Scene scene = gameObject.scene;
		RoadNode.roadNodes.RemoveAll(n => n == null || n.gameObject.scene == scene);
	}

	public bool allLocationsAreUnloaded()
	{
		for (int i = 0; i < locationData.Length; i++)
		{
			LocationData data = locationData[i];
			if (data != null && !string.IsNullOrEmpty(data.sceneName) && SceneManager.GetSceneByName(data.sceneName).isLoaded)
			{
				return false;
			}
		}
		return true;
	}
}
