using UnityEngine;

/// <summary>
/// A patrol squad: its members (Enemy_BasePatrol) march along its waypoints in turn.
/// </summary>
public class OctoSquad : MonoBehaviour {

	/// <summary>The patrol route; when left empty, the Waypoints under the squad, in order.</summary>
	public Waypoint[] waypoints = new Waypoint[0];

	void Awake() {
		if (waypoints == null || waypoints.Length == 0) {
			waypoints = GetComponentsInChildren<Waypoint>();
		}
	}

	internal Vector3 getWaypoint(int index) {
		return waypoints[index % waypoints.Length].transform.position;
	}
}
