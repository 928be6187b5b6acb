// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MapLocation : MonoBehaviour
{
    public List<MapLocation> satelliteLocations;
    public Camera cam;
    public bool isBase;
    public float fixTimeLeft;
    public float power;
    public int index;
    public object locationCode;

    public int getPower() { return default(int); }
    public void getNeighbour(MapLocation a0) { }
    public void goToDir(Vector3 a0) { }
    public void plantOnTilemap(TilemapData a0) { }
    public void setCode(object a0) { }
    public void setRandomSatelliteLocation() { }
}
