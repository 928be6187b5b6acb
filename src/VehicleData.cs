using UnityEngine;

/// <summary>
/// Saved state of one of the player's vehicles. Positions are kept as plain floats so the
/// binary formatter can write them.
/// </summary>
[System.Serializable]
public class VehicleData
{
	public string name;
	public string originalLocation;
	public string currentLocation;
	public string currentWorldSection;

	public float posX, posY, posZ;
	public float rotX, rotY, rotZ, rotW = 1;

	public void getData(MapPlayerVehicle vehicle)
	{
		name = vehicle.name;
		originalLocation = vehicle.originalLocation;

		Vector3 p = vehicle.transform.position;
		posX = p.x;
		posY = p.y;
		posZ = p.z;

		Quaternion r = vehicle.transform.rotation;
		rotX = r.x;
		rotY = r.y;
		rotZ = r.z;
		rotW = r.w;
	}

	public bool isTheSameAs(MapPlayerVehicle vehicle)
	{
		if (vehicle == null)
		{
			return false;
		}
		return name == vehicle.name && originalLocation == vehicle.originalLocation;
	}

	public void reposition(GameObject vehicle)
	{
		vehicle.transform.position = new Vector3(posX, posY, posZ);
		vehicle.transform.rotation = new Quaternion(rotX, rotY, rotZ, rotW);
	}
}
