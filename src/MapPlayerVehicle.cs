// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MapPlayerVehicle : Vehicle
{
    public static MapPlayerVehicle currentVehicle;
    public static bool worldMode;
    public Boid[] baseBoids;
    public PlayerBase playerBase;
    public Sprite[] mapIcon;
    public string originalLocation;

    public static Quaternion getRoadCombatRotation() { return default(Quaternion); }
    public static Vector3 getRoadCombatDir() { return default(Vector3); }
    public static bool onWorldMode() { return default(bool); }
    public static bool roadCombatReady() { return default(bool); }
    public static void bumpedIntoRunnable() { }
    public static void initializeMainVehicle(MapPlayerVehicle a0) { }
    public List<RoadPatrol> currentAttackers() { return default(List<RoadPatrol>); }
    public GameObject geTurret(int a0) { return default(GameObject); }
    public bool isParking() { return default(bool); }
    public bool onRoadCombat() { return default(bool); }
    public float getNearestBoidDis(Vector3 a0) { return default(float); }
    public float getSpeed() { return default(float); }
    public int getNumTurrets() { return default(int); }
    public void addAttacker(RoadPatrol a0) { }
    public void disableCombatMode() { }
    public void removeAttacker(RoadPatrol a0) { }
    public void setKilled() { }
}
