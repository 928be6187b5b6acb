using UnityEngine;

//a stage object that a commando works on (lock-pick, install, talk...) for maxTime seconds until it is activated
public class MissionTarget : MonoBehaviour {

	public GameObject timer;
	public float maxTime = 5;
	public float timeLeft;
	public MissionTarget targetToActivate;
	public bool activated;
	[HideInInspector]
	public DutyCommando assignedWorker;

	public virtual void Awake () {
		timeLeft = maxTime;
	}

	public virtual void init (DutyCommando dutyCommando) {
		assignedWorker = dutyCommando;
	}

	//called each frame the assigned commando works on it: the subclass counts its work down
	public virtual void CommandoWorkingOn () {
	}

	public virtual void activate () {
		activated = true;
		timeLeft = 0;
	}

	//activated without the work, as the saved game had it
	public virtual void hardActivate () {
		activated = true;
		timeLeft = 0;
	}

	public virtual void unassignCommando () {
		assignedWorker = null;
		reset();
	}

	//the work left undone is lost
	public virtual void reset () {
		if(!activated){
			timeLeft = maxTime;
			if(timer != null){
				timer.SetActive(false);
			}
		}
	}
}
