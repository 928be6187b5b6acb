// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MapLocationSaveData
{
    public List<MapLocationSaveData> linkedMaps;
    public Vector3 pos;
    public bool isBase;
    public float fixTimeLeft;
    public object locationCode;

    public MapLocationSaveData() { }
}
