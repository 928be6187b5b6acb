/*
 * Holds a strategy-map location's power, repair countdown and a timed slide; a base sums its
 * satellites' power, and the object copies the assigned camera's rotation each frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An enemy base or one of its satellites on the strategy map.
/// </summary>
public class MapLocation : MonoBehaviour
{
	public bool isBase;
	public float basePower = 1;
	public float power;
	public float fixTimeLeft;
	public string locationCode;
	public string[] satelliteCodes = new string[] { "Outpost", "Depot", "Radar" };
	public List<MapLocation> satelliteLocations = new List<MapLocation>();

	public float satelliteDistance = 4f;
	public float moveSpeed = 2f;

	internal int index;
	internal Camera cam;

	Vector3 moveDirection;
	float distanceLeft;

	void Awake()
	{
		power = basePower;
	}

	void Update()
	{
		if (fixTimeLeft > 0)
		{
			// The repair timer stops at zero; while it is above zero, getPower counts this
			// location's own power as zero.
			fixTimeLeft -= Time.deltaTime;
			if (fixTimeLeft < 0)
			{
				fixTimeLeft = 0;
			}
		}

		if (distanceLeft > 0)
		{
			// Moves at most moveSpeed per second and never past distanceLeft; a slide of 4 at
			// speed 2 lasts two seconds.
			float step = Mathf.Min(distanceLeft, moveSpeed * Time.deltaTime);
			transform.position += moveDirection * step;
			distanceLeft -= step;
		}

		if (cam != null)
		{
			transform.rotation = cam.transform.rotation;
		}
	}

	internal int getPower()
	{
		float p = fixTimeLeft > 0 ? 0 : basePower;
		if (isBase)
		{
			for (int i = 0; i < satelliteLocations.Count; i++)
			{
				if (satelliteLocations[i] != null)
				{
					// Satellites add their rounded power: a base of 1 with two satellites of 1.4
					// reports 1 + 1 + 1 = 3.
					p += satelliteLocations[i].getPower();
				}
			}
		}
		power = p;
		return Mathf.RoundToInt(power);
	}

	internal void getNeighbour(MapLocation neighbour)
	{
		if (neighbour != null && neighbour != this && !satelliteLocations.Contains(neighbour))
		{
			satelliteLocations.Add(neighbour);
		}
	}

	/// <summary>
	/// Sends the location away from where it stands, along dir, for satelliteDistance units.
	/// </summary>
	internal void goToDir(Vector3 dir)
	{
		// Zeroing the height keeps the slide level; a zero or vertical dir gives no motion while
		// the distance still runs out.
		dir.y = 0;
		moveDirection = dir.normalized;
		distanceLeft = satelliteDistance;
	}

	internal void plantOnTilemap(TilemapData tilemap)
	{
		TilemapBoid boid = GetComponent<TilemapBoid>();
		if (boid != null)
		{
			tilemap.addElementToBoid(boid);
		}
	}

	internal void setCode(string code)
	{
		locationCode = code;
	}

	internal void setRandomSatelliteLocation()
	{
		isBase = false;
		if (satelliteCodes.Length > 0)
		{
			// An empty satelliteCodes leaves the code unchanged.
			setCode(satelliteCodes[Random.Range(0, satelliteCodes.Length)]);
		}
	}
}
