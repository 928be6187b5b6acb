using UnityEngine;

[System.Serializable]
public class InstalledTurretData {
	public string turretName;
	public Vec3 position;//local position on the vehicle (Vector3 does not serialize)
	public VehicleData vehicleData;
}
