// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VehicleData
{
    public string currentLocation;
    public string currentWorldSection;
    public string name;
    public string originalLocation;

    public VehicleData() { }

    public bool isTheSameAs(MapPlayerVehicle a0) { return default(bool); }
    public void getData(MapPlayerVehicle a0) { }
    public void reposition(GameObject a0) { }
}
