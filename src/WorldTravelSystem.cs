using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's travel across the world: the location the player is at, the road patrols of the
/// world, the power network, and the lock that lets a game over happen once per loaded game.
/// </summary>
public class WorldTravelSystem : MonoBehaviour
{
	static List<RoadPatrol> patrols = new List<RoadPatrol>();
	static Location enteredLocation;
	static bool gameOverLock;

	public static void AddPatrol(RoadPatrol patrol)
	{
		if (!patrols.Contains(patrol))
		{
			patrols.Add(patrol);
		}
	}

	internal static List<RoadPatrol> getPatrols()
	{
		patrols.RemoveAll(p => p == null);
		return patrols;
	}

	/// <summary>
	/// The player arrives at a location: the one it was at is left, the new one entered, and the
	/// player's vehicle stops driving the world (the vehicle parked there becomes the player's when
	/// the player has none yet).
	/// </summary>
	public static void enterLocation(Location location)
	{
		if (enteredLocation != null && enteredLocation != location)
		{
			enteredLocation.exitLocation();
		}
		enteredLocation = location;
		location.enterThisLocation();
		location.getLocationStageScript().init();
		MapPlayerVehicle.worldMode = false;

		if (GameData.instance == null)
		{
			return;
		}
		if (MapPlayerVehicle.currentVehicle == null)
		{
			for (int i = 0; i < GameData.instance.currentVehicles.Count; i++)
			{
				MapPlayerVehicle vehicle = GameData.instance.currentVehicles[i];
				if (vehicle != null && vehicle.originalLocation == location.name)
				{
					MapPlayerVehicle.initializeMainVehicle(vehicle);
					break;
				}
			}
		}
		if (MapPlayerVehicle.currentVehicle != null && WorldSection.currentSection != null)
		{
			GameData.instance.updateVehicleToData(MapPlayerVehicle.currentVehicle, location);
		}
	}

	/// <summary>
	/// The player drives away from the location it was at.
	/// </summary>
	internal static void leaveLocation()
	{
		if (enteredLocation != null)
		{
			enteredLocation.exitLocation();
		}
		enteredLocation = null;
	}

	public static void recalculatePowerNodes()
	{
		if (WorldSection.currentSection != null)
		{
			WorldSection.currentSection.initDistributionSystem(false);
		}
	}

	/// <summary>
	/// True the first time it is asked after a game was loaded: the caller runs the game over.
	/// </summary>
	internal static bool lockGameOver()
	{
		if (gameOverLock)
		{
			return false;
		}
		gameOverLock = true;
		return true;
	}

	public static void resetGameOverLock()
	{
		gameOverLock = false;
	}
}
