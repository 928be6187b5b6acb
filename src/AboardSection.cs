using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A deck area of a vehicle (or of any tilemap) that soldiers board. path[0] is the entry point
/// outside, the last point is where the boarding ends on the deck; point2ref is where vehicles
/// come close to drop or attack the soldiers of this section.
/// </summary>
public class AboardSection : MonoBehaviour
{
	public GameObject[] path = new GameObject[0];
	public GameObject point2ref;
	public TilemapData tilemap;

	void Awake()
	{
		if (tilemap == null)
		{
			tilemap = GetComponentInParent<TilemapData>();
		}
	}

	public Vector3 getPos()
	{
		return transform.position;
	}

	/// <summary>
	/// The end of the boarding path on the deck side (onAboardSide) or on the outer side.
	/// </summary>
	public Vector3 getPathPos(bool onAboardSide)
	{
		if (path.Length == 0)
		{
			return transform.position;
		}
		if (onAboardSide)
		{
			return getLastPathPos();
		}
		return path[0].transform.position;
	}

	public Vector3 getLastPathPos()
	{
		if (path.Length == 0)
		{
			return transform.position;
		}
		return path[path.Length - 1].transform.position;
	}

	/// <summary>
	/// Puts the boarding waypoints in front of a path (paths are walked from the last tile to the first):
	/// the entry point is walked first and the deck end last.
	/// </summary>
	public void addToPath(List<Tiledata> tilePath)
	{
		for (int i = 0; i < path.Length; i++)
		{
			Tiledata td = new Tiledata(0, 0);
			td.tilemapRef = tilemap;
			td.vector3 = tilemap.transform.InverseTransformPoint(path[i].transform.position);
			td.assignAboardSection(this);
			tilePath.Insert(0, td);
		}
	}

	public void aboardThis(DutyCommando soldier)
	{
		aboardThis(soldier, true);
	}

	/// <summary>
	/// The soldier joins this section's tilemap and climbs the boarding path, jumping to its entry
	/// point first when jump is set (it comes from outside: a transport, the water, the road).
	/// </summary>
	public void aboardThis(DutyCommando soldier, bool jump)
	{
		if (soldier == null || !soldier.isAlive || tilemap == null)
		{
			return;
		}
		tilemap.plantSoldierOnBoid(soldier);
		soldier.boid.working = true;

		List<Tiledata> boardingPath = new List<Tiledata>();
		addToPath(boardingPath);
		if (boardingPath.Count == 0)
		{
			return;
		}
		if (jump)
		{
			soldier.jumpToPath(boardingPath);
		}
		else
		{
			soldier.goToPath(boardingPath);
		}
	}
}
