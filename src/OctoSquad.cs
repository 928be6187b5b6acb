// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class OctoSquad : MonoBehaviour
{
    public Waypoint[] waypoints;

    public Vector3 getWaypoint(int a0) { return default(Vector3); }
}
