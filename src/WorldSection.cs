// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class WorldSection : MonoBehaviour
{
    public static WorldSection currentSection;
    public Camera cameraMapRef;
    public WorldLocationData_GUESS[] locationData;
    public bool allLoaded;

    public Location getCurrentLocation() { return default(Location); }
    public Location getLocation(string a0) { return default(Location); }
    public bool allLocationsAreUnloaded() { return default(bool); }
    public bool allLocationsAwaken() { return default(bool); }
    public bool posIsOnCleanPos(Vector3 a0) { return default(bool); }
    public string getStartingSceneName() { return default(string); }
    public void PostLoad() { }
    public void hideMapMask() { }
    public void initDistributionSystem(bool a0) { }
    public void showMapMask() { }
    public void unload() { }
    public void updateList() { }
}
