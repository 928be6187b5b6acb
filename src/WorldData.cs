/*
 * A serializable save record holding a world's name and its per-location save data.
 */
using System.Collections.Generic;

[System.Serializable]
public class WorldData
{
	public string name;
	public List<LocationSaveData> locationData = new List<LocationSaveData>();
}
