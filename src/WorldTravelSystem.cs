// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class WorldTravelSystem : MonoBehaviour
{
    public static void AddPatrol(RoadPatrol a0) { }
    public static void enterLocation(Location a0) { }
    public static void recalculatePowerNodes() { }
    public static void resetGameOverLock() { }
}
