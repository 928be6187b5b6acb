using UnityEngine;

//a point of a patrol route: squads march to its position
public class Waypoint : MonoBehaviour {
}
