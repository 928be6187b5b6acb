/*
 * Serializable saved state of one location, keyed by its name.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LocationSaveData
{
	public string name;
	public bool onLine;
	public bool visitedByPlayer;	

	public List<MissionData> missionData = new List<MissionData>();
}
