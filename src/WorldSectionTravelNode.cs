using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A way out of a world section: driving the player's vehicle into it (a trigger) loads the section
/// worldSectionToTravelName, where the vehicle comes out at the node named arrivalNodeName.
/// </summary>
public class WorldSectionTravelNode : MonoBehaviour
{
	public static List<WorldSectionTravelNode> travelNodes = new List<WorldSectionTravelNode>();

	public string worldSectionToTravelName;
	public string arrivalNodeName;

	MapPlayerVehicle arrivedVehicle;

	void Awake()
	{
		travelNodes.Add(this);
	}

	void OnDestroy()
	{
		travelNodes.Remove(this);
	}

	void OnTriggerEnter(Collider other)
	{
		MapPlayerVehicle vehicle = other.GetComponentInParent<MapPlayerVehicle>();
		if (vehicle == null || vehicle != MapPlayerVehicle.currentVehicle || !MapPlayerVehicle.worldMode || vehicle == arrivedVehicle)
		{
			return;
		}
		if (string.IsNullOrEmpty(worldSectionToTravelName))
		{
			return;
		}
		arrivedVehicle = vehicle;
		vehicle.transform.SetParent(null);
		DD_WorldManager.travelToSection(worldSectionToTravelName, arrivalNodeName, vehicle);
	}

	void OnTriggerExit(Collider other)
	{
		if (arrivedVehicle != null && other.GetComponentInParent<MapPlayerVehicle>() == arrivedVehicle)
		{
			arrivedVehicle = null;
		}
	}

	/// <summary>
	/// The vehicle arrives in this node's section: it stands at the node, facing the node's way,
	/// and drives on in world mode (entering the node's trigger does not send it back).
	/// </summary>
	public void travelTo(MapPlayerVehicle vehicle)
	{
		arrivedVehicle = vehicle;
		vehicle.transform.position = transform.position;
		vehicle.transform.rotation = transform.rotation;
		Rigidbody rigid = vehicle.GetComponent<Rigidbody>();
		if (rigid != null)
		{
			rigid.velocity = Vector3.zero;
		}
		MapPlayerVehicle.worldMode = true;
	}
}
