// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class WorldSectionTravelNode : MonoBehaviour
{
    public static List<WorldSectionTravelNode> travelNodes;
    public string worldSectionToTravelName;

    public void travelTo(MapPlayerVehicle a0) { }
}
