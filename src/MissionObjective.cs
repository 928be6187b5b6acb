using UnityEngine;

//an objective of a location's MissionList: a target to destroy, an alarm to disable, a locker to loot, an ally to rescue...
public class MissionObjective : MonoBehaviour {

	public enum ObjectiveType { ID_MISSION_DESTROY, ID_MISSION_DISABLE_ALARM, ID_MISSION_LOOT, ID_MISSION_RESCUE_ALLY, ID_MISSION_ESCAPE_TRUCK, ID_NO_MISSION }

	public ObjectiveType objectiveType;

	private bool complete;
	private MissionList missionList;
	private Location location;
	private bool iconShown;

	public bool isComplete () {
		return complete;
	}

	public void signOnMissionList (MissionList missionList) {
		this.missionList = missionList;
		if(objectiveType == ObjectiveType.ID_MISSION_DESTROY){
			BaseDuty target = GetComponent<BaseDuty>();
			if(target != null){
				target.setDestructionTarget(this);
			}
		}
	}

	public void getLocationRef (Location location) {
		this.location = location;
	}

	public void flagAsComplete () {
		if(complete){
			return;
		}
		complete = true;
		showMissionIcon(false);

		MissionList list = missionList;
		if(list == null && location != null){
			list = location.getMissionList();
		}
		if(list != null){
			list.updateMissionStatus();
		}
	}

	//the saved game has this objective done: a destroyed target is gone, other targets are left activated
	public void setAsCompleteByGameFile () {
		complete = true;
		if(objectiveType == ObjectiveType.ID_MISSION_DESTROY){
			Destroy(gameObject);
			return;
		}
		MissionTarget target = GetComponent<MissionTarget>();
		if(target != null){
			target.hardActivate();
		}
	}

	public void showMissionIcon (bool show) {
		if(show && !complete){
			ScreenOp screenOp = GetComponent<ScreenOp>();
			if(screenOp == null){
				screenOp = gameObject.AddComponent<ScreenOp>();
			}
			screenOp.kind = ScreenOp.Kind.mission;
			screenOp.showIcon(true);
			iconShown = true;
		}else if(iconShown){
			ScreenOp screenOp = GetComponent<ScreenOp>();
			if(screenOp != null){
				screenOp.showIcon(false);
				screenOp.destroyIcon();
			}
			iconShown = false;
		}
	}
}
