// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WorldData
{
    public List<LocationSaveData> locationData;
    public string name;

    public WorldData() { }
}
