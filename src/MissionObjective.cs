// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MissionObjective : MonoBehaviour
{
    public enum ObjectiveType { ID_MISSION_DESTROY, ID_MISSION_DISABLE_ALARM, ID_MISSION_ESCAPE_TRUCK, ID_MISSION_LOOT, ID_MISSION_RESCUE_ALLY, ID_NO_MISSION }

    public MissionObjective.ObjectiveType objectiveType;

    public bool isComplete() { return default(bool); }
    public void flagAsComplete() { }
    public void getLocationRef(Location a0) { }
    public void setAsCompleteByGameFile() { }
    public void showMissionIcon(bool a0) { }
    public void signOnMissionList(MissionList a0) { }
}
