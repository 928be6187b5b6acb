/*
 * A base mission stage step. Awake decides whether the stage has a timeout. Update counts counter
 * down constantly and runs timer down until the stage is done, then raises timerDone. init resets
 * the flags and reactivates the object, and the empty virtual hooks are left for subclasses.
 */
using UnityEngine;
 
public class StageScript : MonoBehaviour {

	internal float counter;
	public float timer;
	public bool isDone;

	internal bool finishWithTimer;
	internal bool timerDone;

	internal GameObject objRef;
	internal bool missionWasComplete;
	public virtual void Awake () {
		// Read only once, so a timer of zero or less means no timeout, and setting timer later
		// does not enable one.
		finishWithTimer = timer > 0;
	}
	
	public virtual void Start () {
		this.counter = 0;
	}

    public virtual void askToDeploy()
    {

    }
	
	public virtual void Update () {
		counter -= Time.deltaTime;

		if(!isDone && finishWithTimer){

			timer -= Time.deltaTime;
			if(timer <= 0 ){
				timerDone = true;
			}
		}
	}
	
    public virtual void init(GameObject obj)
    {
        objRef = obj;
        init();
    }

	public virtual void init(){
		this.isDone = false;
		this.gameObject.SetActive(true);
		timerDone = false;
		counter = 0;
	}
	
	public virtual void disable () {
		this.gameObject.SetActive(false);
	}
    
    public virtual void MissionComplete () {
	}

	public virtual void setMissionComplete(){
		this.missionWasComplete = true;
	}

	public virtual void resetAsCompleted () {
	}
}
