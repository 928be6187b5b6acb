// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SS_LocationBase : StageScript
{
    public MissionList currentMission;
    public List<MapPlayerVehicle> vehicles;

    public void initGameAtThisLocation(Vector3 a0) { }
    public void setReinforcementPower(float a0) { }
    public void triggerDisableOperation() { }
}
