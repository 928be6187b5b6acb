/*
 * Runs a train boss fight as a per-frame state machine. Awake places the object and switches off
 * the enemy-drop script on each of the three cars. Start lays the rails and the waypoints and
 * enters the arrival state. Update eases the train to the far waypoint, shows a taunt balloon,
 * then enables one car's drops at a time. Each car state moves the train to its waypoint and waits
 * for that car's object to be destroyed before enabling the next. After the last car is gone, the
 * boss object destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vectrosity;
using System.Security;
using CurveExtended;

public class BossScript_Locomotive:StageScript{

	/// <summary>
	/// State codes compared against bossState; the arrival state is -1, so it sits before the intro
	/// value of zero.
	/// </summary>
	private int state_firstLand =-1;
	private int state_intro = 0;
	private int state_car1 =1;
	private int state_car2 =2;
	private int state_car3 =3;
	private int state_bossDestroyed =4;



	private int bossState=0;
	Vector3 carpos1;
	Vector3 carpos2;
	Vector3 carpos3;
	Vector3 carpos4;

	public GameObject car1;
	public GameObject car2;
	public GameObject car3;
	public GameObject train;


	public GameObject railSample;
	public GameObject railParent;


	public Vector3 camPosIntro;
	public Vector3 camPos1;
	public Vector3 camPos2;
	public Vector3 camPos3;

	public string bossText;
	GameObject bossBaloon;


	// Use this for initialization
	void Awake () {

		// Drop scripts stay disabled here so that no car spawns enemies before its own state
		// enables it in Update.
		transform.position =  new Vector3(163,-2.46f,19.36f);

		car1.GetComponent<BossTrain_EnemyDrop>().enabled=false;
		car2.GetComponent<BossTrain_EnemyDrop>().enabled=false;
		car3.GetComponent<BossTrain_EnemyDrop>().enabled=false;
	}


	public override void Start () {

		// Copies the rail sample 180 times, each 2.3 units further along negative x; the first
		// copy lands on the sample itself and the last lands 411.7 units away.
		for(int i=0;i<180;i++){

			Vector3 v3 = railSample.transform.position;
			v3.x-=2.3f*i;

			GameObject go = GameObject.Instantiate(railSample,v3,Quaternion.identity);
			go.transform.parent = railParent.transform;
		}
		carpos1 = new Vector3(83.48f,-3f,17.1f);
		carpos2 = new Vector3(31.1f,carpos1.y,carpos1.z);
		carpos3 = new Vector3(8.48f,carpos1.y,carpos1.z);
		carpos4 = new Vector3(204.8f,carpos1.y,carpos1.z);

		bossState = state_firstLand;
	}

	public override void Update ()
    {
        base.Update();
		if(bossState==state_firstLand){
			// Lerp with 0.5 × deltaTime closes a fixed fraction of the remaining gap each frame
			// (about 0.8% at 60 fps), so the train slows as it nears and never lands exactly;
			// hence the 7-unit distance test.
			train.transform.position = Vector3.Lerp(train.transform.position,carpos3,0.5f*Time.deltaTime);
			if(Vector3.Distance(train.transform.position,carpos3)<7){
				bossBaloon = MainGame.callNewBalloon("evilTrainBoss","I am gravely\ndisappointed.\nLet slip the\ndogs of war!",false,new Vector3(-100,-200,0));
				bossState = state_intro;
			}
		}
		else if(bossState==state_intro){
			// The intro ends only once the balloon object has been destroyed, which Unity's
			// equality reports as null.
			if(bossBaloon==null){
				bossState = state_car1;
				car1.GetComponent<BossTrain_EnemyDrop>().enabled=true;
			}
		}
		else if(bossState==state_car1){
			train.transform.position = Vector3.Lerp(train.transform.position,carpos1,0.5f*Time.deltaTime);
			// Each car check relies on the same destroyed-equals-null rule, so a state advances
			// once that car's GameObject is destroyed.
			if(car1==null){
				bossState =state_car2;
				car2.GetComponent<BossTrain_EnemyDrop>().enabled=true;
			}
		}
		else if(bossState==state_car2){
			train.transform.position = Vector3.Lerp(train.transform.position,carpos2,0.5f*Time.deltaTime);
			if(car2==null){
				bossState =state_car3;
				car3.GetComponent<BossTrain_EnemyDrop>().enabled=true;
			}
		}
		else if(bossState==state_car3){
			train.transform.position = Vector3.Lerp(train.transform.position,carpos3,0.5f*Time.deltaTime);
			if(car3==null){
				bossState = state_bossDestroyed;
			}
		}
		else if(bossState==state_bossDestroyed){
			Destroy(gameObject);
		}
	}
}
