// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class InstalledTurretData
{
    public Vector3 position;
    public VehicleData vehicleData;
    public string turretName;
}
