using UnityEngine;

//a spot where a commando sets up a bomb: after setupTime of work the bomb is placed and objectToWarn gets "bombHasBeenPlanted"
public class BombSetupPosition : MonoBehaviour {

	public float setupTime = 5;
	public GameObject bomb;
	public GameObject objectToWarn;

	private DutyCommando worker;
	private float timeLeft;
	private bool planted;

	public void init (DutyCommando dutyCommando) {
		if(planted){
			dutyCommando.finishWorking();
			return;
		}
		worker = dutyCommando;
		timeLeft = setupTime;
	}

	void CommandoWorkingOn (DutyCommando dutyCommando) {
		if(planted || dutyCommando != worker){
			return;
		}
		timeLeft -= Time.deltaTime;
		if(timeLeft <= 0){
			plantBomb();
		}
	}

	void unassignCommando (DutyCommando dutyCommando) {
		if(dutyCommando == worker){
			worker = null;
			timeLeft = setupTime;
		}
	}

	private void plantBomb () {
		planted = true;
		if(bomb != null){
			Instantiate(bomb, transform.position, transform.rotation);
		}
		if(objectToWarn != null){
			objectToWarn.SendMessage("bombHasBeenPlanted");
		}
		DutyCommando w = worker;
		worker = null;
		w.finishWorking();
	}
}
